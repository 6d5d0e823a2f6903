/*
 * An HTTP module that hooks BeginRequest and rewrites desktop-style paths to default.aspx, turning
 * the path segments into query parameters. Rewrite does the string work and returns null for any
 * path it leaves alone.
 */
using System;
using System.Web;

namespace cylaria.Core
{
	/// <summary>
	/// Registered in web.config: serves /desktop/name[/id[/page]].aspx?q from
	/// default.aspx?desktop=name&amp;ID=id&amp;catID=page&amp;q.
	/// </summary>
	public class UrlRewriter : IHttpModule
	{
		public void Init(HttpApplication app)
		{
			app.BeginRequest += new EventHandler(app_BeginRequest);
		}

		public void Dispose()
		{
		}

		private void app_BeginRequest(object sender, EventArgs e)
		{
			HttpContext context = ((HttpApplication)sender).Context;
			string query = Rewrite(context.Request.Path, context.Request.Url.Query.TrimStart('?'));
			if (query != null) context.RewritePath("~/default.aspx", "", query);
		}

		/// <summary>
		/// The query string of default.aspx for a desktop path, null for any other path.
		/// </summary>
		public static string Rewrite(string path, string query)
		{
			string prefix = UrlProvider.RootFolder + "/desktop/";
			if (!path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)
				|| !path.EndsWith(".aspx", StringComparison.OrdinalIgnoreCase)) return null;
			// Cuts the prefix and the five characters of ".aspx" before splitting, so
			// /desktop/news/12/3.aspx becomes news, 12 and 3, and then desktop=news&ID=12&catID=3.
			string[] parts = path.Substring(prefix.Length, path.Length - prefix.Length - 5).Split('/');
			// A path with more than three segments, or with an empty first segment such as
			// /desktop/.aspx, is not rewritten.
			if (parts.Length > 3 || parts[0] == "") return null;
			string[] names = { "desktop", "ID", "catID" };
			string result = "";
			for (int i = 0; i < parts.Length; i++)
				result += (i > 0 ? "&" : "") + names[i] + "=" + HttpUtility.UrlEncode(parts[i]);
			// The request's own query string is appended after the parameters taken from the path.
			if (query != "") result += "&" + query;
			return result;
		}
	}
}
