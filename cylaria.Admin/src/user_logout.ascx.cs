/*
 * Signs the current user out of forms authentication as soon as the control loads, then redirects
 * to the home page.
 */
using System;
using System.Web.Security;
using cylaria.Core;

namespace cylaria.Admin
{
	public class user_logout : System.Web.UI.UserControl
	{
		override protected void OnInit(EventArgs e)
		{
			this.Load += new EventHandler(user_logout_Load);
			base.OnInit(e);
		}

		private void user_logout_Load(object sender, EventArgs e)
		{
			FormsAuthentication.SignOut();
			Response.Redirect(UrlProvider.HomeUrl);
		}
	}
}
