/*
 * Holds one site's fields as string get/set properties.
 */
namespace cylaria.Core
{
	/// <summary>
	/// One row of SYS_Site; strings start empty, never null.
	/// </summary>
	public class SiteInfo
	{
		private string _SiteName = "";
		private string _Title = "";
		private string _Description = "";
		/// <summary>
		/// When this is empty, PortalUtils.CurrentSkinPath falls back to the "default" skin folder.
		/// </summary>
		private string _Skin = "";
		/// <summary>
		/// PortalUtils.SiteName matches the request host against either the SiteName or the Nick
		/// column.
		/// </summary>
		private string _Nick = "";
		private string _Transfer = "";

		public string SiteName
		{
			get { return _SiteName; }
			set { _SiteName = value; }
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

		public string Skin
		{
			get { return _Skin; }
			set { _Skin = value; }
		}

		public string Nick
		{
			get { return _Nick; }
			set { _Nick = value; }
		}

		public string Transfer
		{
			get { return _Transfer; }
			set { _Transfer = value; }
		}
	}
}
