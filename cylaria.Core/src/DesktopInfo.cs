/*
 * Holds one desktop's fields as get/set properties; ID and OrderIndex start at 0 and IsHome starts
 * false.
 */
namespace cylaria.Core
{
	/// <summary>
	/// One row of SYS_Desktop; strings start empty, never null.
	/// </summary>
	public class DesktopInfo
	{
		/// <summary>
		/// DesktopController.Insert never sends this value; Converting fills it from the row.
		/// </summary>
		private int _ID = 0;
		private string _SiteName = "";
		private string _DesktopName = "";
		private string _Title = "";
		private string _Description = "";
		private string _DesktopPath = "";
		/// <summary>
		/// PortalUtils chooses a site's home desktop by sorting the site's IsHome desktops by
		/// OrderIndex.
		/// </summary>
		private bool _IsHome = false;
		/// <summary>
		/// Sets the order in which a site's desktops are listed, for example by
		/// PortalUtils.FillDesktops.
		/// </summary>
		private int _OrderIndex = 0;

		public int ID
		{
			get { return _ID; }
			set { _ID = value; }
		}

		public string SiteName
		{
			get { return _SiteName; }
			set { _SiteName = value; }
		}

		public string DesktopName
		{
			get { return _DesktopName; }
			set { _DesktopName = value; }
		}

		public string Title
		{
			get { return _Title; }
			set { _Title = value; }
		}

		public string Description
		{
			get { return _Description; }
			set { _Description = value; }
		}

		public string DesktopPath
		{
			get { return _DesktopPath; }
			set { _DesktopPath = value; }
		}

		public bool IsHome
		{
			get { return _IsHome; }
			set { _IsHome = value; }
		}

		public int OrderIndex
		{
			get { return _OrderIndex; }
			set { _OrderIndex = value; }
		}
	}
}
