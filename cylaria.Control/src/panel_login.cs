/*
 * User control that, on the first request only, points its register and login links at the user
 * domain's register and login admin URLs.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using cylaria.Core;

namespace cylaria.Control
{
    public class panel_login : UserControl
    {
        protected override void OnInit(EventArgs e)
        {
            this.Load += new EventHandler(panel_login_Load);
            base.OnInit(e);
        }
        protected HyperLink lnkRegister;
        protected HyperLink lnkLogin;
        private void panel_login_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                lnkRegister.NavigateUrl = cylaria.Core.UrlProvider.AdminUrl("user", "register");
                lnkLogin.NavigateUrl = cylaria.Core.UrlProvider.AdminUrl("user", "login");
            }
        }
    }
}
