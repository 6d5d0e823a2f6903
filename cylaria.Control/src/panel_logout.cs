/*
 * User control for signed-in visitors. On the first request it points one link at the logout URL.
 * It shows the current user name on a second link, which leads to the user's private page.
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
    public class panel_logout : UserControl
    {
        protected override void OnInit(EventArgs e)
        {
            this.Load += new EventHandler(panel_logout_Load);
            base.OnInit(e);
        }
        protected HyperLink lnkLogOut;
        protected HyperLink lnkPrivateInfo;
        /// <summary>
        /// For preventing block unaccessed contents
        /// </summary>
        private void panel_logout_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                try
                {
                    // For anonymous visitors both links are left exactly as the control's markup
                    // defines them.
                    if (Request.IsAuthenticated)
                    {

                        lnkLogOut.NavigateUrl = UrlProvider.AdminUrl("user", "logout");
                        lnkPrivateInfo.Text = Authenticate.CurrentUser.UserName;
                        lnkPrivateInfo.NavigateUrl = UrlProvider.AdminUrl("user", "private");
                    }
                }
                catch (Exception ex)
                {
                    // Errors while filling the links, such as reading the current user, are
                    // written into the page rather than thrown.
                    Response.Write(ex.Message);
                }
            }
        }
    }
}
