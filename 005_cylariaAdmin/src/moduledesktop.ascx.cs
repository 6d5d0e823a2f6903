using System;
using System.Web.UI.WebControls;
using cylaria.Core;

namespace cylaria.Admin
{
	/// <summary>
	/// admin.aspx?domain=module. setting: the settings control of window ID.
	/// </summary>
	public class moduledesktop : System.Web.UI.UserControl
	{
		protected PlaceHolder placePortlet;

		override protected void OnInit(EventArgs e)
		{
			this.Load += new EventHandler(moduledesktop_Load);
			base.OnInit(e);
		}

		private void moduledesktop_Load(object sender, EventArgs e)
		{
			try
			{
				if (Request["action"] == "setting") LoadSetting(Convert.ToInt32(Request["ID"]));
			}
			catch (Exception ex)
			{
				Response.Write(ex.Message);
			}
		}

		private void LoadSetting(int windowID)
		{
			string sql = "SELECT a.SettingPath FROM SYS_Window w INNER JOIN SYS_Action a ON w.ActionID = a.ID WHERE (w.ID = @ID)";
			object path = DataFactory.ExecuteScalar(sql, new DataParameter("@ID", windowID));
			if (path == null || path.ToString() == "") return;
			WindowSetting setting = (WindowSetting)LoadControl(UrlProvider.RootFolder + path.ToString());
			setting.WindowID = windowID;
			placePortlet.Controls.Add(setting);
		}
	}
}
