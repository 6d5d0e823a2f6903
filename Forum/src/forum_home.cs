/*
 * Renders the forum home page. On first load it points the admin link at the forum admin page and
 * shows it only to administrators. It then builds the home XML from the module's forumdesk and
 * topicdesk settings and transforms it with forum_home.xsl from the skin's template folder. When
 * forumdesk is empty, nothing is rendered and a note asking the administrator to set it is written
 * instead. Exceptions are written to the response.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using cylaria.Core;
using cylaria.Authentication;
using System.Xml;

namespace Forum
{
    public class forum_home : Window
    {
        protected HyperLink lnkAdmin;
        protected Xml xmlTransformer;
        
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                try
                {
                    lnkAdmin.NavigateUrl = UrlProvider.AdminUrl("fr_forum", "admin");
                    lnkAdmin.Visible = Authenticate.IsAdmin;
                    
                    string forumdesk = GetModuleSetting("forumdesk");
                    string topicdesk = GetModuleSetting("topicdesk");
                   
                    engine_xml eng = new engine_xml();
                    if (forumdesk != "")
                    {
                        System.Xml.XmlDocument doc = eng.HomeXML(forumdesk, topicdesk);
                        // The skin is read from the module settings for Utils.ModuleID, so the
                        // template folder follows the chosen skin.
                        string skin = ModSettingController.GetModuleSetting("skin", Utils.ModuleID);
                        string xsl = engine_xml.get_template_folder(skin) + "forum_home.xsl";
                       
                        CommonFunction.XMLTransform(xmlTransformer, xsl, doc);
                    }
                    else
                    {
                        Response.Write("Admin phai dat lai thong so 'forumdesk'");
                    }
                }
                catch (Exception er)
                {
                    Response.Write(er.Message);
                }
            }
        }

    }
}
