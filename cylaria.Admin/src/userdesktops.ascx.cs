/*
 * Loads the user control named by the action query value, login by default, into the placeholder;
 * a missing control file or any other load error writes its message into the response.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace cylaria.Admin
{
	/// <summary>
	/// admin.aspx?domain=user: loads user_&lt;action&gt;.ascx (login, register, logout, private, list).
	/// </summary>
	public class userdesktops : System.Web.UI.UserControl
	{
		protected PlaceHolder placePortlet;

		override protected void OnInit(EventArgs e)
		{
			this.Load += new EventHandler(userdesktops_Load);
			base.OnInit(e);
		}

		private void userdesktops_Load(object sender, System.EventArgs e)
		{
			try
			{
				string action = "login";
				if (Request["action"] != null) action = Request["action"];
				UserControl ctrl = (UserControl)this.LoadControl("user_" + action + ".ascx");
				placePortlet.Controls.Add(ctrl);
			}
			catch (Exception ex)
			{
				Response.Write(ex.Message);
			}
		}
	}
}
