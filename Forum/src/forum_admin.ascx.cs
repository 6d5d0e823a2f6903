/*
 * Renders the forum admin page. A visitor who is not an admin is redirected to the home URL. On
 * the first request, the module's "forumdesk" setting is passed to engine_xml.AdminXML, and the
 * resulting XML is transformed through forum_admin.xsl into xmlTransformer. The new-category link
 * is pointed at the category edit screen. Any exception is written to the response HTML-encoded
 * instead of propagating.
 */
namespace Forum
{
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Xml;

    using cylaria.Core;

    /// <summary>
    ///		Summary description for forum_admin.
    /// </summary>
    public class forum_admin : System.Web.UI.UserControl
    {
        protected HyperLink lnkCatNew;
        protected System.Web.UI.WebControls.Xml xmlTransformer;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                // The single-argument Redirect ends the request, so none of the setup below runs
                // for a visitor who is not an admin.
                if (!cylaria.Authentication.Authenticate.IsAdmin) Response.Redirect( UrlProvider.HomeUrl );
                if (!this.Page.IsPostBack)
                {
                    string modID = PortalUtils.CurrentModuleID;
                    ModSettingController m = new ModSettingController();
                    string forumdesk = m.Load(modID, "forumdesk");

                    lnkCatNew.NavigateUrl = UrlProvider.AdminUrl("fr_category", "edit");

                    engine_xml eng = new engine_xml();
                    // AdminXML receives only the stored forumdesk value, so what the admin list
                    // shows depends on that module setting.
                    XmlDocument xmlData = eng.AdminXML(forumdesk);

                    //bind ra xml
                    string templatePath = this.ResolveUrl("~/desktops/forum/template/forum_admin.xsl");
                    CommonFunction.XMLTransform(xmlTransformer, templatePath, xmlData);                    
                }
            }
            catch (Exception ex)
            {
                Response.Write(HttpUtility.HtmlEncode(ex.Message));
            }
        }
    }
}
