using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace cylaria.Core
{
	/// <summary>
	/// A module window on a desktop; vsdesktop or Frame sets where it stands before it loads.
	/// </summary>
	public class Window : WindowSetting
	{
		private int _ActionID = 0;
		private string _Panel = "";
		private string _ControlPath = "";
		private string _DesktopID = "";
		private string _Domain = "";
		private string _Action = "";
		private string _Title = "";

		public int ActionID
		{
			get { return _ActionID; }
			set { _ActionID = value; }
		}

		public string Panel
		{
			get { return _Panel; }
			set { _Panel = value; }
		}

		public string ControlPath
		{
			get { return _ControlPath; }
			set { _ControlPath = value; }
		}

		public string DesktopID
		{
			get { return _DesktopID; }
			set { _DesktopID = value; }
		}

		public string Domain
		{
			get { return _Domain; }
			set { _Domain = value; }
		}

		public string Action
		{
			get { return _Action; }
			set { _Action = value; }
		}

		public string Title
		{
			get { return _Title; }
			set { _Title = value; }
		}

		/// <summary>
		/// Sets Domain to the keyword of the action's domain.
		/// </summary>
		public void GetDomainKeyword(int actionID)
		{
			string sql = "SELECT d.Keyword FROM SYS_Action a INNER JOIN SYS_Domain d ON a.DomainID = d.ID WHERE (a.ID = @ActionID)";
			object obj = DataFactory.ExecuteScalar(sql, new DataParameter("@ActionID", actionID));
			if (obj != null && obj != DBNull.Value) Domain = obj.ToString();
		}

		/// <summary>
		/// The admin page that edits this window's settings.
		/// </summary>
		public string SettingUrl
		{
			get { return UrlProvider.AdminUrl("module", "setting", WindowID.ToString()); }
		}

		/// <summary>
		/// Adds a link to the settings page when the window's action has one.
		/// </summary>
		public void ShowAdminMenu()
		{
			object obj = DataFactory.ExecuteScalar("SELECT SettingPath FROM SYS_Action WHERE (ID = @ID)", new DataParameter("@ID", ActionID));
			if (obj == null || obj == DBNull.Value || obj.ToString() == "") return;
			HyperLink lnk = new HyperLink();
			lnk.Text = "[setting]";
			lnk.CssClass = "window_setting";
			lnk.NavigateUrl = SettingUrl;
			Controls.AddAt(0, lnk);
		}
	}
}
