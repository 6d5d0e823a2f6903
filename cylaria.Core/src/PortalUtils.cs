using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;

namespace cylaria.Core
{
	/// <summary>
	/// What the current request is about: its host, site, desktop and skin. Values read from the
	/// database are kept for the request in HttpContext.Items.
	/// </summary>
	public class PortalUtils
	{
		private static IDictionary Items
		{
			get { return HttpContext.Current.Items; }
		}

		public static string HostName
		{
			get { return HttpContext.Current.Request.Url.Host; }
		}

		/// <summary>
		/// The site whose SiteName or Nick is the host name; the host name when there is none.
		/// </summary>
		public static string SiteName
		{
			get
			{
				if (Items["PortalUtils.SiteName"] == null)
				{
					string sql = "SELECT SiteName FROM SYS_Site WHERE (SiteName = @Host) OR (Nick = @Host)";
					object obj = DataFactory.ExecuteScalar(sql, new DataParameter("@Host", HostName));
					Items["PortalUtils.SiteName"] = (obj == null || obj == DBNull.Value) ? HostName : obj.ToString();
				}
				return Items["PortalUtils.SiteName"].ToString();
			}
		}

		private static string HomepageDesktopNameCacheKey(string site)
		{
			return "HomeDesktop_" + site;
		}

		public static void RemoveHomepageDesktopNameCache(string site)
		{
			DataCache.RemoveCache(HomepageDesktopNameCacheKey(site));
		}

		private static string HomepageDesktopName(string site)
		{
			string key = HomepageDesktopNameCacheKey(site);
			object cached = DataCache.GetCache(key);
			if (cached != null) return cached.ToString();
			string sql = "SELECT DesktopName FROM SYS_Desktop WHERE (SiteName = @SiteName) AND (IsHome = 1) ORDER BY OrderIndex";
			object obj = DataFactory.ExecuteScalar(sql, new DataParameter("@SiteName", site));
			if (obj == null || obj == DBNull.Value) return null;
			DataCache.SetCache(key, obj.ToString());
			return obj.ToString();
		}

		/// <summary>
		/// The desktop named by "desktop" in the query string, else the site's home desktop; null
		/// when the site has none.
		/// </summary>
		public static DesktopInfo CurrentDesktop
		{
			get
			{
				if (!Items.Contains("PortalUtils.CurrentDesktop"))
				{
					string site = SiteName;
					string name = HttpContext.Current.Request.QueryString["desktop"];
					if (name == null || name == "") name = HomepageDesktopName(site);
					DesktopInfo desk = null;
					if (name != null)
					{
						DataParameter[] p = new DataParameter[2];
						p[0] = new DataParameter("@SiteName", site);
						p[1] = new DataParameter("@DesktopName", name);
						DataTable dt = DataFactory.SelectTable("SELECT * FROM SYS_Desktop WHERE (SiteName = @SiteName) AND (DesktopName = @DesktopName)", p);
						if (dt.Rows.Count > 0) desk = new DesktopController().Converting(dt.Rows[0]);
					}
					Items["PortalUtils.CurrentDesktop"] = desk;
				}
				return (DesktopInfo)Items["PortalUtils.CurrentDesktop"];
			}
		}

		public static int CurrentDesktopID
		{
			get { return CurrentDesktop == null ? 0 : CurrentDesktop.ID; }
		}

		public static string CurrentDesktopName
		{
			get { return CurrentDesktop == null ? "" : CurrentDesktop.DesktopName; }
		}

		/// <summary>
		/// The module of the domain named by "domain" in the query string.
		/// </summary>
		public static string CurrentModuleID
		{
			get
			{
				string sql = "SELECT ModuleID FROM SYS_Domain WHERE (Keyword = @Keyword)";
				object obj = DataFactory.ExecuteScalar(sql, new DataParameter("@Keyword", HttpContext.Current.Request.QueryString["domain"] ?? ""));
				return (obj == null || obj == DBNull.Value) ? "" : obj.ToString();
			}
		}

		public static string CurrentSkinPath
		{
			get
			{
				if (Items["PortalUtils.CurrentSkinPath"] == null)
				{
					SiteInfo site = new SiteController().Load(SiteName);
					string skin = (site == null || site.Skin == "") ? "default" : site.Skin;
					Items["PortalUtils.CurrentSkinPath"] = UrlProvider.RootFolder + "/skins/" + skin + "/desktop/";
				}
				return Items["PortalUtils.CurrentSkinPath"].ToString();
			}
		}

		/// <summary>
		/// Host name to the address its visitors are sent to, for the sites that have one.
		/// </summary>
		public static Hashtable TransferName
		{
			get
			{
				Hashtable list = new Hashtable();
				DataTable dt = DataFactory.SelectTable("SELECT SiteName, Transfer FROM SYS_Site WHERE (Transfer <> '')");
				foreach (DataRow row in dt.Rows) list[row["SiteName"].ToString()] = row["Transfer"].ToString();
				return list;
			}
		}

		public static string PortletListCacheKey(int deskID, string panel)
		{
			return "Portlets_" + deskID.ToString() + "_" + panel;
		}

		/// <summary>
		/// The panels of the desktop shown by this request (set by vsdesktop).
		/// </summary>
		public static ArrayList Panels
		{
			get { return (ArrayList)Items["PortalUtils.Panels"] ?? new ArrayList(); }
			set { Items["PortalUtils.Panels"] = value; }
		}

		public static string GetDesktopNameByWindowID(int windowID)
		{
			string sql = "SELECT d.DesktopName FROM SYS_Window w INNER JOIN SYS_Desktop d ON w.DesktopID = d.ID WHERE (w.ID = @WindowID)";
			object obj = DataFactory.ExecuteScalar(sql, new DataParameter("@WindowID", windowID));
			return (obj == null || obj == DBNull.Value) ? "" : obj.ToString();
		}

		public static string GetModuleIDByWindowID(int windowID)
		{
			string sql = "SELECT d.ModuleID FROM SYS_Window w INNER JOIN SYS_Action a ON w.ActionID = a.ID INNER JOIN SYS_Domain d ON a.DomainID = d.ID WHERE (w.ID = @WindowID)";
			object obj = DataFactory.ExecuteScalar(sql, new DataParameter("@WindowID", windowID));
			return (obj == null || obj == DBNull.Value) ? "" : obj.ToString();
		}

		/// <summary>
		/// Fills the list with the names of the site's desktops.
		/// </summary>
		public static void FillDesktops(DropDownList list)
		{
			string sql = "SELECT DesktopName FROM SYS_Desktop WHERE (SiteName = @SiteName) ORDER BY OrderIndex";
			DataTable dt = DataFactory.SelectTable(sql, new DataParameter("@SiteName", SiteName));
			foreach (DataRow row in dt.Rows) list.Items.Add(row["DesktopName"].ToString());
		}
	}
}
