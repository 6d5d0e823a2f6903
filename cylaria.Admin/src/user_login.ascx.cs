/*
 * Checks the typed name and password and, when they match, sets a non-persistent
 * forms-authentication cookie and redirects. The return address is the referring page's path and
 * query, kept in view state from the first request, and only when the referrer is on the same
 * host.
 */
using System;
using System.Web.Security;
using System.Web.UI.WebControls;
using cylaria.Core;
using cylaria.Authentication;

namespace cylaria.Admin
{
	/// <summary>
	/// Signs a user in and returns to the page the user came from.
	/// </summary>
	public class user_login : System.Web.UI.UserControl
	{
		protected TextBox txtUserName;
		protected TextBox txtPassword;
		protected Label lblMessage;
		protected Button btnLogin;

		override protected void OnInit(EventArgs e)
		{
			this.Load += new EventHandler(user_login_Load);
			btnLogin.Click += new EventHandler(btnLogin_Click);
			base.OnInit(e);
		}

		private void user_login_Load(object sender, EventArgs e)
		{
			if (!Page.IsPostBack && Request.UrlReferrer != null && Request.UrlReferrer.Host == Request.Url.Host)
				ViewState["ReturnUrl"] = Request.UrlReferrer.PathAndQuery;
		}

		private void btnLogin_Click(object sender, EventArgs e)
		{
			string userName = txtUserName.Text.Trim();
			if (!new UserDB().CheckLogin(userName, txtPassword.Text))
			{
				lblMessage.Text = "Wrong user name or password";
				lblMessage.Visible = true;
				return;
			}
			FormsAuthentication.SetAuthCookie(userName, false);
			string url = (string)ViewState["ReturnUrl"];
			// With no saved referrer, or one that was itself a user page such as register, the
			// user goes to the home page instead.
			if (url == null || url.IndexOf("domain=user", StringComparison.OrdinalIgnoreCase) >= 0) url = UrlProvider.HomeUrl;
			Response.Redirect(url);
		}
	}
}
