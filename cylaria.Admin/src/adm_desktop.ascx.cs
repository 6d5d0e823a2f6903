/*
 * Admin host control that sends non-admins to the home URL. It then loads a child user control
 * into placePortlet whose file name is "adm_" plus the "action" request value, defaulting to
 * adm_functions.ascx.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using cylaria.Core;
using cylaria.Authentication;

namespace cylaria.Admin
{
	public class admindesktop : System.Web.UI.UserControl
	{
		protected PlaceHolder placePortlet;

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			this.Load += new EventHandler(admindesktop_Load);
			base.OnInit(e);
		}

		#endregion

		private void admindesktop_Load(object sender, System.EventArgs e)
		{
			try
			{
				if (!Authenticate.IsAdmin) Response.Redirect(UrlProvider.HomeUrl);
				string dir = "adm";
				string action = "functions";
				// For example, action=cache loads adm_cache.ascx. A failure while loading is
				// written to the response as its message.
				if (Request["action"] != null) action = Request["action"];
				UserControl ctrl = (UserControl)this.LoadControl(dir + "_" + action + ".ascx");
				placePortlet.Controls.Add(ctrl);
			}
			catch (Exception ex)
			{
				Response.Write(ex.Message);
			}
		}
	}
}
