/*
 * Drives the portal over HTTP through Site and checks the database through DataFactory alongside
 * the returned pages. The setup test starts from an emptied database, so it removes whatever
 * earlier tests installed. It checks that setup.aspx rejects bad input without creating tables,
 * installs the portal and its home desktop, and then sends visitors home. The other tests check
 * that the visitor log counts one row per IP for two separate sessions, and that login.aspx and
 * logout.aspx answer with redirects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using cylaria.Core;
using Xunit;

namespace cylaria.Tests
{
	/// <summary>
	/// setup.aspx, the home desktop, the visitor log, login.aspx and logout.aspx, through HTTP.
	/// </summary>
	public class PortalSetupTests
	{
		private static Dictionary<string, string> SetupForm(string admin, string password, string confirm)
		{
			return new Dictionary<string, string> {
				{ "txtTitle", "Test Portal" }, { "txtDescription", "The \"portal\" of the tests" }, { "txtUserAdmin", admin },
				{ "txtPassword", password }, { "txtConfirm", confirm }, { "txtFullName", "Admin" }, { "txtEmail", "admin@localhost" } };
		}

		/// <summary>
		/// A null scalar means no USR_Users object exists, which shows that a rejected form left
		/// the database uninstalled.
		/// </summary>
		private static bool UsersTableExists()
		{
			return DataFactory.ExecuteScalar("select name from dbo.sysobjects where id = object_id(N'[USR_Users]')") != null;
		}

		[Fact]
		public void SetupInstallsThePortalAndItsHomeDesktop()
		{
			Site.ResetDatabase();
			Site site = new Site();
			// A confirmation that differs from the password must fail before any table is created.
			Assert.Contains("Password is not math!", site.Post("/setup.aspx", SetupForm("admin", "secret", "other"), "btnSetup"));
			Assert.False(UsersTableExists());
			// An admin name containing a space is rejected in the same way.
			Assert.Contains("User Admin is not valided!", site.Post("/setup.aspx", SetupForm("the admin", "secret", "secret"), "btnSetup"));
			Assert.False(UsersTableExists());

			string home = site.Post("/setup.aspx", SetupForm("admin", "secret", "secret"), "btnSetup");
			Assert.Equal("/default.aspx", site.Url);
			Assert.Equal(1, Convert.ToInt32(DataFactory.ExecuteScalar("SELECT COUNT(UserName) FROM USR_Users WHERE UserName = 'admin' AND IsSuperAdmin = 1")));
			Assert.Equal("Test Portal", DataFactory.ExecuteScalar("SELECT Title FROM SYS_Site WHERE SiteName = '127.0.0.1'"));
			Assert.Matches("<title>\\s*Test Portal\\s*</title>", home);
			Assert.Contains("<meta name=\"description\" content=\"The &quot;portal&quot; of the tests\">", home);
			// The check is cut to the text from _CenterPanel up to its first closing cell, so the
			// message has to be in the centre panel.
			string center = home.Substring(home.IndexOf("_CenterPanel"));
			Assert.Contains("Your portal is installed.", center.Substring(0, center.IndexOf("</td>")));

			// Installed: setup.aspx now sends visitors home.
			site.Get("/setup.aspx");
			Assert.Equal("/default.aspx", site.Url);
			Assert.Contains("Your portal is installed.", site.Get("/desktop/Home.aspx"));
		}

		[Fact]
		public void VisitsAreLoggedOnceADay()
		{
			Site.EnsureSetup();
			// Clearing the log first means the count below reflects only these two requests, made
			// from two sessions that share no cookies.
			DataFactory.Execute("DELETE FROM SYS_ClientLog");
			new Site().Get("/");
			new Site().Get("/desktop/Home.aspx");
			Assert.Equal(1, Convert.ToInt32(DataFactory.ExecuteScalar("SELECT COUNT(IP) FROM SYS_ClientLog WHERE IP = '127.0.0.1'")));
		}

		[Fact]
		public void LoginAndLogoutPagesRedirect()
		{
			// Redirects are not followed, so the 302 status and its Location header can be read.
			Site site = new Site(false);
			HttpResponseMessage login = site.Send(new HttpRequestMessage(HttpMethod.Get, Site.Root + "/login.aspx"));
			Assert.Equal(HttpStatusCode.Found, login.StatusCode);
			Assert.Equal("/admin.aspx?domain=user&action=login", login.Headers.Location.OriginalString);

			HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, Site.Root + "/logout.aspx");
			// Site.Send fills in the Referrer only when it is null, so this one is kept. Logout
			// sends the visitor back to it and empties the .CYLARIA cookie.
			request.Headers.Referrer = new Uri(Site.Root + "/desktop/Home.aspx?from=test");
			HttpResponseMessage logout = site.Send(request);
			Assert.Equal("/desktop/Home.aspx?from=test", logout.Headers.Location.OriginalString);
			Assert.Contains(logout.Headers.GetValues("Set-Cookie"), c => c.StartsWith(".CYLARIA=;"));
		}
	}
}
