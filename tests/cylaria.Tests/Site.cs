using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Web;
using cylaria.Core;

namespace cylaria.Tests
{
	/// <summary>
	/// A browser for the tests: the site that tests/run.sh starts on a copy of web/, with its
	/// cookies; it posts forms back with their hidden fields.
	/// </summary>
	public class Site
	{
		public const string Root = "http://127.0.0.1:8091";
		private readonly HttpClient client;
		public string Url = "";

		public Site(bool followRedirects = true)
		{
			HttpClientHandler handler = new HttpClientHandler();
			handler.CookieContainer = new CookieContainer();
			handler.AllowAutoRedirect = followRedirects;
			client = new HttpClient(handler);
			client.Timeout = TimeSpan.FromMinutes(3);
		}

		public HttpResponseMessage Send(HttpRequestMessage request)
		{
			HttpResponseMessage response = client.SendAsync(request).Result;
			Url = response.RequestMessage.RequestUri.PathAndQuery;
			return response;
		}

		public string Get(string path)
		{
			return Send(new HttpRequestMessage(HttpMethod.Get, Root + path)).Content.ReadAsStringAsync().Result;
		}

		/// <summary>
		/// Opens the page, fills the fields (by the end of their names) and clicks the button.
		/// </summary>
		public string Post(string path, Dictionary<string, string> fields, string button)
		{
			string html = Get(path);
			Dictionary<string, string> form = new Dictionary<string, string>();
			foreach (Match m in Regex.Matches(html, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
				form[m.Groups[1].Value] = HttpUtility.HtmlDecode(m.Groups[2].Value);
			foreach (KeyValuePair<string, string> field in fields)
				form[FieldName(html, field.Key)] = field.Value;
			form[FieldName(html, button)] = "submit";
			HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, Root + Url);
			request.Content = new FormUrlEncodedContent(form);
			return Send(request).Content.ReadAsStringAsync().Result;
		}

		private static string FieldName(string html, string id)
		{
			Match m = Regex.Match(html, "name=\"([^\"]*\\$)?" + Regex.Escape(id) + "\"");
			if (!m.Success) throw new ArgumentException("no field " + id + " in the page");
			return m.Value.Substring(6, m.Value.Length - 7);
		}

		/// <summary>
		/// Empties the database that the site and the data tests share.
		/// </summary>
		public static void ResetDatabase()
		{
			SchemaFixture.LoadAppSettings();
			DataFactory.Execute("DO $$ DECLARE t record; BEGIN FOR t IN SELECT tablename FROM pg_tables WHERE schemaname = 'public' LOOP "
				+ "EXECUTE 'DROP TABLE ' || quote_ident(t.tablename) || ' CASCADE'; END LOOP; END $$");
		}

		/// <summary>
		/// Installs the portal through setup.aspx unless it is installed (on an emptied database): admin "admin", password "secret".
		/// </summary>
		public static void EnsureSetup()
		{
			SchemaFixture.LoadAppSettings();
			if (DataFactory.ExecuteScalar("SELECT UserName FROM dbo.sysobjects o, USR_Users u WHERE o.name = 'USR_Users' AND u.UserName = 'admin'") != null) return;
			ResetDatabase();
			new Site().Post("/setup.aspx", new Dictionary<string, string> {
				{ "txtTitle", "Test Portal" }, { "txtDescription", "The portal of the tests" }, { "txtUserAdmin", "admin" },
				{ "txtPassword", "secret" }, { "txtConfirm", "secret" }, { "txtFullName", "Admin" }, { "txtEmail", "admin@localhost" } }, "btnSetup");
		}
	}
}
