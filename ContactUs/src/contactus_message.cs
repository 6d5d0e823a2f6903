/*
 * Shows any text the session holds under "msg" in the label, such as the mail body the submit
 * handler stores before redirecting.
 */
namespace ContactUs{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using cylaria.Core;
	
	public class contactus_message : System.Web.UI.UserControl
	{
	    protected System.Web.UI.WebControls.Label lblInfo;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if (Session["msg"] != null) lblInfo.Text = Session["msg"].ToString();	
		}
}
}
