using System.Web;

namespace cylaria.Core
{
	/// <summary>
	/// The URLs of the portal: desktops are /desktop/name[/id[/page]].aspx (see UrlRewriter),
	/// admin pages are admin.aspx?domain=..&amp;action=..[&amp;ID=..].
	/// </summary>
	public class UrlProvider
	{
		/// <summary>
		/// The application path without its trailing "/", "" when the site is at the root.
		/// </summary>
		public static string RootFolder
		{
			get { return (HttpRuntime.AppDomainAppVirtualPath ?? "").TrimEnd('/'); }
		}

		public static string HomeUrl
		{
			get { return RootFolder + "/default.aspx"; }
		}

		public static string DesktopUrl(string name)
		{
			return RootFolder + "/desktop/" + name + ".aspx";
		}

		public static string DesktopUrl(string name, string id)
		{
			return RootFolder + "/desktop/" + name + "/" + id + ".aspx";
		}

		public static string DesktopUrl(string name, string id, string page)
		{
			return RootFolder + "/desktop/" + name + "/" + id + "/" + page + ".aspx";
		}

		public static string AdminUrl(string domain, string action)
		{
			return RootFolder + "/admin.aspx?domain=" + domain + "&action=" + action;
		}

		public static string AdminUrl(string domain, string action, string id)
		{
			return AdminUrl(domain, action) + "&ID=" + id;
		}
	}
}
