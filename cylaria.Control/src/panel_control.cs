/*
 * On the first (non-postback) request, shows the logout panel when the current thread principal is
 * authenticated and the login panel otherwise. On postback the visibility is left unchanged.
 */
using System;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using cylaria.Core;

namespace cylaria.Control
{
	/// <summary>
	///		Summary description for panel_control.
	/// </summary>
	public class panel_control : System.Web.UI.UserControl
	{
		protected cylaria.Control.panel_login vslogin;
		protected cylaria.Control.panel_logout vslogout;

		override protected void OnInit(EventArgs e)
		{
			this.Load += new System.EventHandler(this.panel_control_Load);
			base.OnInit(e);
		}

		private void panel_control_Load(object sender, System.EventArgs e)
		{
			if (!Page.IsPostBack)
			{
				if (Thread.CurrentPrincipal.Identity.IsAuthenticated)
				{
					vslogin.Visible = false;
					vslogout.Visible = true;
					return;
				}
				vslogin.Visible = true;
				vslogout.Visible = false;
			}
		}
	}
}
