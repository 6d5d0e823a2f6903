/*
 * Carries one SYS_Action row between ActionController and its callers: the domain, the keyword,
 * the control and settings paths, and the view flag, which matters because panel_admin lists only
 * actions whose IsView column is 1.
 */
namespace cylaria.Core
{
	/// <summary>
	/// One row of SYS_Action; strings start empty, never null.
	/// </summary>
	public class ActionInfo
	{
		private int _ID = 0;
		private int _DomainID = 0;
		private string _Keyword = "";
		private string _ControlPath = "";
		private string _SettingPath = "";
		private bool _IsView = false;

		public int ID
		{
			get { return _ID; }
			set { _ID = value; }
		}

		public int DomainID
		{
			get { return _DomainID; }
			set { _DomainID = value; }
		}

		public string Keyword
		{
			get { return _Keyword; }
			set { _Keyword = value; }
		}

		public string ControlPath
		{
			get { return _ControlPath; }
			set { _ControlPath = value; }
		}

		public string SettingPath
		{
			get { return _SettingPath; }
			set { _SettingPath = value; }
		}

		public bool IsView
		{
			get { return _IsView; }
			set { _IsView = value; }
		}
	}
}
