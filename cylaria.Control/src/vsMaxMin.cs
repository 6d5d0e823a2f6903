/*
 * A user control holding two anchors that hide or show a content element. The parent calls
 * ShowMaxMin with that element's client ID, which wires the anchors to client-side functions.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace cylaria.Control
{
	/// <summary>
	/// Summary description for vsMaxMin.
	/// </summary>
	public class vsMaxMin : System.Web.UI.UserControl
	{
		protected System.Web.UI.HtmlControls.HtmlAnchor Body_s;
		protected System.Web.UI.HtmlControls.HtmlAnchor Body_h;

		override protected void OnInit(EventArgs e)
		{
			this.Load += new System.EventHandler(this.vsMaxMin_Load);
			base.OnInit(e);
		}

		private void vsMaxMin_Load(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Sets each anchor's href to a javascript: call, _hideGroup or _showGroup, passing the
		/// body's client ID and both anchors' client IDs. bodyClientID is placed between single
		/// quotes as is, so it must not contain a quote.
		/// </summary>
		public void ShowMaxMin(string bodyClientID)
		{
			Body_h.HRef = "javascript:_hideGroup('" + bodyClientID + "', '" + Body_s.ClientID + "', '" + Body_h.ClientID + "');";
			Body_s.HRef = "javascript:_showGroup('" + bodyClientID + "', '" + Body_s.ClientID + "', '" + Body_h.ClientID + "');";
		}
	}
}
