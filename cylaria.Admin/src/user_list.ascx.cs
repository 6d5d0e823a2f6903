/*
 * Shows every user in the data grid, ordered by user name, and sends anyone who is not an admin to
 * the home page before the grid is bound.
 */
using System;
using System.Web.UI.WebControls;
using cylaria.Core;
using cylaria.Authentication;

namespace cylaria.Admin
{
	/// <summary>
	/// The users of the portal, for admins.
	/// </summary>
	public class user_list : System.Web.UI.UserControl
	{
		protected DataGrid dgUsers;

		override protected void OnInit(EventArgs e)
		{
			this.Load += new EventHandler(user_list_Load);
			base.OnInit(e);
		}

		private void user_list_Load(object sender, EventArgs e)
		{
			if (!Authenticate.IsAdmin)
			{
				Response.Redirect(UrlProvider.HomeUrl);
				return;
			}
			dgUsers.DataSource = new UserDB().LoadTable();
			dgUsers.DataBind();
		}
	}
}
