/*
 * Edits the "mailto" setting: the first load fills the text box from the stored value, and Save
 * trims and stores the text, then reuses the cancel handler to redirect to the desktop URL.
 */
namespace ContactUs{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using cylaria.Core;
	
	public class contactus_setting : cylaria.Core.WindowSetting
	{
	    protected System.Web.UI.WebControls.TextBox txtMailTo;
	    protected System.Web.UI.WebControls.Button btnSave;
	    protected System.Web.UI.WebControls.Button btnCancel;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
		  try
		  {
			// Only on first load, so a postback doesn't overwrite the typed value before Save
			// reads it.
			if (!Page.IsPostBack )
			{
				string mailto=GetSetting("mailto");
				txtMailTo.Text=mailto;
			}
		  }
		  catch(Exception ex){
		    Response.Write(ex.Message);
		  }
		}

		protected void btnSave_Click(object sender, EventArgs e)
		{
		try
		{
			SaveSetting("mailto",txtMailTo.Text.Trim());
			btnCancel_Click(null,new EventArgs());	
		}
		catch(Exception ex)
		{
			Response.Write(ex.Message);
		}	  
		}

		protected void btnCancel_Click(object sender, EventArgs e)
		{
			string url=WindowDesktopUrl();
			Response.Redirect(url);	
		}

}
}
