/*
 * On the first request, registers a script block that calls setTypingMode(1). The page must load a
 * script defining that function. The fixed type and key ("TypeMode") mean the block is registered
 * only once per page, even with several instances of this control.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace cylaria.Control
{
	/// <summary>
	///		Summary description for vsTyping.
	/// </summary>
	public class vsTyping : System.Web.UI.UserControl
	{
		override protected void OnInit(EventArgs e)
		{
			this.Load += new System.EventHandler(this.vsTyping_Load);
			base.OnInit(e);
		}

		private void vsTyping_Load(object sender, System.EventArgs e)
		{
			if (!Page.IsPostBack) 
			{
				this.Page.ClientScript.RegisterClientScriptBlock(typeof(string) , "TypeMode" , "<script>setTypingMode(1);</script>");
			}
		}
	}
}
