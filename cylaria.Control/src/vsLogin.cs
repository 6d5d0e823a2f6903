/*
 * Page that sends every request, first load or postback alike, straight on to the user domain's
 * login admin URL.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace cylaria.Control
{
    public class vsLogin : Page
    {
        protected override void OnInit(EventArgs e)
        {
            this.Load += new EventHandler(vsLogin_Load);
            base.OnInit(e);
        }
        private void vsLogin_Load(object sender, EventArgs e)
        {
            string login = cylaria.Core.UrlProvider.AdminUrl("user", "login");
            Response.Redirect(login);
        }
    }
}
