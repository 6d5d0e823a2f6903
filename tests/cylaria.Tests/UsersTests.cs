/*
 * Exercises signing in and out, registration with the image code, editing one's own details,
 * access to the user list, and an admin editing the welcome window, all over HTTP. xUnit builds a
 * new instance for each test, so the constructor runs before every test. It installs the portal
 * only when the site title is not "Test Portal", which leaves admin/secret available. Each Site
 * keeps its own cookies, so separate instances act as separate sessions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using cylaria.Core;
using Xunit;

namespace cylaria.Tests
{
	/// <summary>
	/// Signing in and out, registering, own details, the user list and window settings, through HTTP.
	/// </summary>
	public class UsersTests
	{
		public UsersTests()
		{
			Site.EnsureSetup();
		}

		[Fact]
		public void AdminSignsInAndOut()
		{
			Site site = new Site();
			Assert.Contains("Wrong user name or password", site.SignIn("admin", "wrong"));
			// Opening home first makes it the Referrer of the login page, which is why a
			// successful sign-in returns to /desktop/Home.aspx.
			site.Get("/desktop/Home.aspx");
			string home = site.SignIn("admin", "secret");
			Assert.Equal("/desktop/Home.aspx", site.Url);
			Assert.Contains(">admin</a>", home);
			Assert.Contains("href=\"/admin.aspx?domain=user&amp;action=private\"", home);
			Assert.Contains("Sign in", site.Get("/admin.aspx?domain=user&action=logout"));
			Assert.Equal("/default.aspx", site.Url);
		}

		/// <summary>
		/// The same password is used twice so that only the name or the code can make a
		/// registration fail.
		/// </summary>
		private static Dictionary<string, string> Registration(string name, string code)
		{
			return new Dictionary<string, string> { { "txtUserName", name }, { "txtPassword", "pw1" }, { "txtConfirm", "pw1" },
				{ "txtFullName", "Reg User" }, { "txtEmail", "reg@localhost" }, { "txtCode", code } };
		}

		[Fact]
		public void UserRegistersAndEditsOwnDetails()
		{
			// Removing the user lets the test register it again on every run.
			DataFactory.Execute("DELETE FROM USR_Users WHERE UserName = 'reguser'");
			Site site = new Site();
			site.Get("/admin.aspx?domain=user&action=register");
			for (int i = 0; i < 10; i++)
			{
				// One image a response: the code in the session is the one shown.
				byte[] jpeg = site.Send(new HttpRequestMessage(HttpMethod.Get, Site.Root + "/ImageCodeConfirm.aspx")).Content.ReadAsByteArrayAsync().Result;
				// Counts the JPEG start markers (FF D8 FF) in the response, so each response must
				// carry exactly one image.
				Assert.Equal(1, Enumerable.Range(0, jpeg.Length - 2).Count(k => jpeg[k] == 0xFF && jpeg[k + 1] == 0xD8 && jpeg[k + 2] == 0xFF));
			}
			// ReadImageCode fetches a fresh image, so the code held in the session is the one that
			// gets read.
			string code = site.ReadImageCode();
			// The wrong code is guaranteed to differ from the one read; for example, a read of
			// "0000" gives "1111".
			string wrong = code == "0000" ? "1111" : "0000";
			Assert.Contains("The code does not match the image", site.Post("/admin.aspx?domain=user&action=register", Registration("reguser", wrong), "btnRegister"));
			Assert.Contains("This user name is taken", site.Post("/admin.aspx?domain=user&action=register", Registration("admin", code), "btnRegister"));
			// The lowercased code is accepted, so the comparison ignores case. The user-name link
			// shows that the new user is signed in.
			Assert.Contains(">reguser</a>", site.Post("/admin.aspx?domain=user&action=register", Registration("reguser", code.ToLower()), "btnRegister"));
			Assert.Equal(DateTime.Today, Convert.ToDateTime(DataFactory.ExecuteScalar("SELECT RegistedDate FROM USR_Users WHERE UserName = 'reguser'")).Date);

			Assert.Contains("value=\"Reg User\"", site.Get("/admin.aspx?domain=user&action=private"));
			// The new password is checked by signing in from a fresh session with pw2.
			site.Post("/admin.aspx?domain=user&action=private", new Dictionary<string, string> {
				{ "txtFullName", "Renamed User" }, { "txtEmail", "new@localhost" }, { "txtPassword", "pw2" }, { "txtConfirm", "pw2" } }, "btnSave");
			Site again = new Site();
			Assert.Contains(">reguser</a>", again.SignIn("reguser", "pw2"));
			Assert.Contains("value=\"Renamed User\"", again.Get("/admin.aspx?domain=user&action=private"));

			// A non-admin is redirected away from the list and never sees the e-mail addresses,
			// while the admin below does.
			Assert.DoesNotContain("new@localhost", again.Get("/admin.aspx?domain=user&action=list"));
			Assert.Equal("/default.aspx", again.Url);
			Site admin = new Site();
			admin.SignIn("admin", "secret");
			Assert.Contains("new@localhost", admin.Get("/admin.aspx?domain=user&action=list"));
		}

		[Fact]
		public void AdminEditsTheWelcomeWindow()
		{
			Site admin = new Site();
			string home = admin.SignIn("admin", "secret");
			// The lowest window ID is taken as the welcome window, and its settings link must
			// appear on the admin's home page.
			int window = Convert.ToInt32(DataFactory.ExecuteScalar("SELECT MIN(ID) FROM SYS_Window"));
			string settingUrl = "/admin.aspx?domain=module&amp;action=setting&amp;ID=" + window;
			Assert.Contains(settingUrl, home);

			Site visitor = new Site();
			visitor.Get(settingUrl.Replace("&amp;", "&"));
			Assert.Equal("/default.aspx", visitor.Url);

			// After saving, the admin is returned home. A visitor sees the new content at once,
			// even though the cache time stored in DocumentHtml is 300.
			admin.Post(settingUrl.Replace("&amp;", "&"), new Dictionary<string, string> { { "ftbContent", "<p>Edited <b>welcome</b></p>" }, { "txtCacheTime", "300" } }, "btnSave");
			Assert.Equal("/desktop/Home.aspx", admin.Url);
			Assert.Contains("<p>Edited <b>welcome</b></p>", visitor.Get("/"));
			Assert.Equal(300, Convert.ToInt32(DataFactory.ExecuteScalar("SELECT CacheTime FROM DocumentHtml WHERE WindowID = @ID", new DataParameter("@ID", window))));
		}
	}
}
