/*
 * Signs the user out of forms authentication on load. It then redirects to the referring page's
 * path and query, or to the site root when there is no referrer.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Security;

namespace cylaria.Control
{
	/// <summary>
	/// Summary description for vsLogout.
	/// </summary>
	public class vsLogout : System.Web.UI.Page
	{
		override protected void OnInit(EventArgs e)
		{
			this.Load += new System.EventHandler(this.vsLogout_Load);
			base.OnInit(e);
		}

		private void vsLogout_Load(object sender, System.EventArgs e)
		{
			FormsAuthentication.SignOut();
			// Only PathAndQuery is used, so the redirect goes to that path on the current host.
			if (Request.UrlReferrer!=null) Response.Redirect(Request.UrlReferrer.PathAndQuery);
			else Response.Redirect("/");
		}
	}
}
