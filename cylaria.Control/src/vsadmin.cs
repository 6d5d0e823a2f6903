/*
 * Admin page that loads an editing control chosen by the domain and action query values. On the
 * first request it adds the default stylesheet and scripts to the metadata placeholder and
 * subscribes to CommonFunction.HtmlHeadAdd. On every request it adds the skin's header, footer and
 * desktop.css. It then loads the admin control into phAdminPanel. Errors are written into the
 * page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using cylaria.Core;
using cylaria.Authentication;
namespace cylaria.Control
{
    /// <summary>
    /// vsadmin -> load edit setting windows
    /// </summary>
    public class vsadmin : vsPage
    {
        protected PlaceHolder phAdminPanel;
        protected PlaceHolder phMetaData;
        protected PlaceHolder phHeader;
        protected PlaceHolder phFooter;
        protected override void OnInit(EventArgs e)
        {
            this.Load += new EventHandler(vsadmin_Load);
            base.OnInit(e);
        }

        /// <summary>
        /// Looks up the action's ControlPath by the domain keyword and the action query value;
        /// without a match it returns an empty string.
        /// </summary>
        private string GetAdminPath(string domain)
        {
            string action = Request.QueryString["action"];
            string sql = "SELECT     a.ControlPath " +
                " FROM         SYS_Domain d INNER JOIN " +
                " SYS_Action a ON d.ID = a.DomainID " +
                " WHERE     (d.Keyword = @Domain) AND (a.Keyword = @Action)";
            DataParameter[] p = new DataParameter[2];
            p[0] = new DataParameter("@Domain", domain);
            p[1] = new DataParameter("@Action", action);
            object obj = DataFactory.ExecuteScalar(sql, p);
            if (obj != null)
                return obj.ToString();
            return "";

        }
        private string getPath(string domain)
        {
            string path = "";
            // Matching ignores case and surrounding spaces, so " Site " loads the same desktop
            // control as desktop.
            switch (domain.ToLower().Trim())
            {
                case "desktop":
                case "site":
                    path = UrlProvider.RootFolder + "/portal/desktop/desktop.ascx";
                    break;
                case "module":
                    path = UrlProvider.RootFolder + "/portal/module/moduledesktop.ascx";
                    break;
                case "user":
                    path = UrlProvider.RootFolder + "/portal/users/userdesktops.ascx";
                    break;
                case "admin":
                    path = UrlProvider.RootFolder + "/portal/admin/admindesktop.ascx";
                    break;
                default:
                    path = GetAdminPath(domain);
                    // Database paths are stored relative to the application, so RootFolder is
                    // prefixed only when one was found.
                    if (path != "")  path = UrlProvider.RootFolder + path;
                    break;
            }
            return path;
        }
        private void AdminArea()
        {
            // Without a domain query value, or with a domain that resolves to no path, the admin
            // panel stays empty.
            string domain = Request.QueryString["domain"];
            if (domain != null)
            {
                string path = getPath(domain);
                if (path != "")
                {
                    UserControl uc = (UserControl)LoadControl(path);
                    phAdminPanel.Controls.Add(uc);
                }
            }
        }
        /// <summary>
        /// Header and footer controls are optional; each is loaded only when its .ascx file exists
        /// in the current skin folder.
        /// </summary>
        private void AddHeaderFooter()
        {
            //get current skin
            string skin = PortalUtils.CurrentSkinPath;
            //load header
            string header = skin + "theheader.ascx";
            if (System.IO.File.Exists(Server.MapPath(header)))
            {
                UserControl ad = (UserControl)LoadControl(header);
                phHeader.Controls.Add(ad);
            }
            string footer = skin + "thefooter.ascx";
            if (System.IO.File.Exists(Server.MapPath(footer)))
            {
                UserControl ad = (UserControl)LoadControl(footer);
                phFooter.Controls.Add(ad);
            }

            //add style
            string style = skin + "desktop.css";
            // Unlike the default tags, the skin stylesheet is added on postbacks as well.
            AddTag("<link href=\"" + style + "\" rel=\"stylesheet\">");

        }
        private void vsadmin_Load(object sender, EventArgs e)
        {
            try
            {
                // The default tags and the event subscription are added only on the first request.
                if (!Page.IsPostBack)
                {
                    CommonFunction.HtmlHeadAdd += new EventHandler(CommonFunction_HtmlHeadAdd);

                    //add default css js
                    AddTag("<link href=\"" + UrlProvider.RootFolder + "/default.css\" rel=\"stylesheet\">");
                    AddTag("<script src=\"" + UrlProvider.RootFolder + "/js/commonlib.js\"></script>");
                    AddTag("<script src=\"" + UrlProvider.RootFolder + "/js/unikeyjs/vietuni8.js\"></script>");


                }

                AddHeaderFooter();
                AdminArea();

            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }
        }
        private void AddTag(string tag)
        {
            phMetaData.Controls.Add(new LiteralControl("\r\n" + tag));
        }
        /// <summary>
        /// When HtmlHeadAdd is raised, default.css is added to the metadata placeholder again.
        /// </summary>
        private void CommonFunction_HtmlHeadAdd(object sender, EventArgs e)
        {
            AddTag("<link href=\"" + UrlProvider.RootFolder + "/default.css\" rel=\"stylesheet\">");
        }
    }
}
