/*
 * Lets a signed-in user edit full name, e-mail and password, and sends anyone else to the login
 * page. The boxes are filled only on the first request, so a postback keeps the edits for saving.
 */
using System;
using System.Web.UI.WebControls;
using cylaria.Core;
using cylaria.Authentication;

namespace cylaria.Admin
{
	/// <summary>
	/// The signed-in user's own details: full name, e-mail and password.
	/// </summary>
	public class user_private : System.Web.UI.UserControl
	{
		protected Label lblUserName;
		protected TextBox txtFullName;
		protected TextBox txtEmail;
		protected TextBox txtPassword;
		protected TextBox txtConfirm;
		protected Label lblMessage;
		protected Button btnSave;

		override protected void OnInit(EventArgs e)
		{
			this.Load += new EventHandler(user_private_Load);
			btnSave.Click += new EventHandler(btnSave_Click);
			base.OnInit(e);
		}

		private void user_private_Load(object sender, EventArgs e)
		{
			User user = Authenticate.CurrentUser;
			if (user == null)
			{
				Response.Redirect(UrlProvider.AdminUrl("user", "login"));
				return;
			}
			if (!Page.IsPostBack)
			{
				lblUserName.Text = user.UserName;
				txtFullName.Text = user.Fullname;
				txtEmail.Text = user.Email;
			}
		}

		private void btnSave_Click(object sender, EventArgs e)
		{
			User user = Authenticate.CurrentUser;
			// On a mismatch nothing is saved; only the message is shown.
			if (txtPassword.Text != txtConfirm.Text)
				lblMessage.Text = "The password and its confirmation differ";
			else
			{
				user.Fullname = txtFullName.Text.Trim();
				user.Email = txtEmail.Text.Trim();
				// An empty password box leaves the stored hash as it is; otherwise the new
				// password is hashed before Update writes it.
				if (txtPassword.Text != "") user.Password = Authenticate.HashPassword(txtPassword.Text);
				new UserDB().Update(user);
				lblMessage.Text = "Saved";
			}
			lblMessage.Visible = true;
		}
	}
}
