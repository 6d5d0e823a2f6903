/*
 * Validates the form, then inserts a new user with a hashed password and the current time, clears
 * the image code from the session and signs the user in. Validating returns the first failing
 * message or an empty string, and the click handler saves only on the empty string.
 */
using System;
using System.Web.Security;
using System.Web.UI.WebControls;
using cylaria.Core;
using cylaria.Authentication;

namespace cylaria.Admin
{
	/// <summary>
	/// Creates a user, checked against the code of ImageCodeConfirm.aspx, and signs it in.
	/// </summary>
	public class user_register : System.Web.UI.UserControl
	{
		protected TextBox txtUserName;
		protected TextBox txtPassword;
		protected TextBox txtConfirm;
		protected TextBox txtFullName;
		protected TextBox txtEmail;
		protected TextBox txtCode;
		protected Label lblMessage;
		protected Button btnRegister;

		override protected void OnInit(EventArgs e)
		{
			btnRegister.Click += new EventHandler(btnRegister_Click);
			base.OnInit(e);
		}

		private string Validating(UserDB db)
		{
			if (!CommonFunction.validate_key(txtUserName.Text.Trim()))
				return "The user name may hold only letters, digits, '-' and '_'";
			if (txtPassword.Text == "" || txtPassword.Text != txtConfirm.Text)
				return "The password and its confirmation differ";
			// The typed code is compared upper-cased, and a missing session code fails, so the
			// image page must have been requested in this session first.
			if (Session["CODECONFIRM"] == null || txtCode.Text.Trim().ToUpper() != Session["CODECONFIRM"].ToString())
				return "The code does not match the image";
			if (db.Load(txtUserName.Text.Trim()) != null)
				return "This user name is taken";
			return "";
		}

		private void btnRegister_Click(object sender, EventArgs e)
		{
			UserDB db = new UserDB();
			string message = Validating(db);
			if (message != "")
			{
				lblMessage.Text = message;
				lblMessage.Visible = true;
				return;
			}
			User user = new User();
			user.UserName = txtUserName.Text.Trim();
			user.Password = Authenticate.HashPassword(txtPassword.Text);
			user.Fullname = txtFullName.Text.Trim();
			user.Email = txtEmail.Text.Trim();
			user.RegistedDate = CommonFunction.Now;
			db.Insert(user);
			// The code is removed so that it cannot register a second user.
			Session.Remove("CODECONFIRM");
			FormsAuthentication.SetAuthCookie(user.UserName, false);
			Response.Redirect(UrlProvider.HomeUrl);
		}
	}
}
