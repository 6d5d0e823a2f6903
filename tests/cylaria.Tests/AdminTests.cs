/*
 * Drives the portal's admin pages over HTTP as a signed-in admin and checks each change both in
 * the returned HTML and in the tables. A test usually seeds rows through DataFactory, loads a page
 * with Get, and posts its form with Submit, naming the fields and the button pressed. It then
 * reads rows back with Scalar. Panel cuts one desktop panel out of a page so asserts can tell
 * panels apart. Tests that move a window or fill the cache put things back, since the tests work
 * on the same database and portal cache.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.Http;
using cylaria.Core;
using Xunit;

namespace cylaria.Tests
{
	/// <summary>
	/// The admin panel of a desktop and the admin pages, through HTTP.
	/// </summary>
	public class AdminTests
	{
		/// <summary>
		/// xUnit builds a new AdminTests for each test, so each test signs in afresh on this
		/// client.
		/// </summary>
		private readonly Site admin = new Site();

		public AdminTests()
		{
			Site.EnsureSetup();
			admin.SignIn("admin", "secret");
		}

		private static object Scalar(string sql, params DataParameter[] p)
		{
			return DataFactory.ExecuteScalar(sql, p);
		}

		/// <summary>
		/// Cuts from the first id ending in _ plus the panel name and a quote, such as _LeftPanel",
		/// to the next cell whose id starts with ctl00_, or to &lt;/form&gt; for the last panel. A
		/// panel absent from the page makes IndexOf give -1 and Substring throw.
		/// </summary>
		private static string Panel(string html, string panel)
		{
			string part = html.Substring(html.IndexOf("_" + panel + "\""));
			int next = part.IndexOf("<td id=\"ctl00_");
			return part.Substring(0, next < 0 ? part.IndexOf("</form>") : next);
		}

		[Fact]
		public void AdminAddsAFramedWindow()
		{
			// Kept as text because it is posted as the action drop-down's value.
			string actionID = Scalar("SELECT ID FROM SYS_Action WHERE Keyword = 'DocumentHtml'").ToString();
			// A framed window without its frame is left out; the windows after it still show.
			DataFactory.Execute("INSERT INTO SYS_Window (DesktopID, ActionID, Title, PanelSide, OrderIndex, UseFrame, FramePath) VALUES (1, @A, 'No frame', 'RightPanel', -1, 1, '')", new DataParameter("@A", Convert.ToInt32(actionID)));
			string home = admin.Submit(admin.Get("/desktop/Home.aspx"), new Dictionary<string, string> {
				{ "txtTitle", "Framed notes" }, { "ddlAction", actionID }, { "ddlPanel", "RightPanel" }, { "chkFrame", "on" } }, "btnAdd");
			string right = Panel(home, "RightPanel");
			Assert.Contains("Framed notes", right);
			Assert.Contains("javascript:_hideGroup(", right);
			Assert.Contains("javascript:_showGroup(", right);
			// No frame path is posted, yet the new framed row holds frame.ascx.
			Assert.Equal("frame.ascx", Scalar("SELECT FramePath FROM SYS_Window WHERE Title = 'Framed notes' AND UseFrame = 1"));
			DataFactory.Execute("DELETE FROM SYS_Window WHERE Title = 'No frame'");
		}

		[Fact]
		public void DragLayoutMovesAWindowToAnotherPanel()
		{
			// The lowest window ID, which starts in CenterPanel as the drag page assert checks.
			int window = Convert.ToInt32(Scalar("SELECT MIN(ID) FROM SYS_Window"));
			string drag = admin.Get("/desktop/Home.aspx?mode=drag");
			Assert.Contains("CreateDragContainer(", drag);
			Assert.Contains("getElementById('ctl01_hidDrag')", drag);
			Assert.Contains("id=\"ctl01_hidDrag\"", drag);
			Assert.DoesNotContain("btnAdd", drag);
			Assert.Contains("id=\"dragdrop_module_" + window + "\"", Panel(drag, "CenterPanel"));

			// The other LeftPanel windows of desktop 1 in order, as element ids joined by commas.
			string others = string.Join(",", DataFactory.SelectTable("SELECT ID FROM SYS_Window WHERE DesktopID = 1 AND ID <> " + window + " AND PanelSide = 'LeftPanel' ORDER BY OrderIndex")
				.Rows.Cast<System.Data.DataRow>().Select(r => "dragdrop_module_" + r["ID"]));
			// hidDrag holds panel id, colon, module ids and a semicolon for each panel. With
			// window 1 and others 4 and 5 it reads
			// ctl00_LeftPanel:dragdrop_module_1,dragdrop_module_4,dragdrop_module_5;ctl00_CenterPanel:;
			// and the empty check avoids a stray comma.
			string home = admin.Submit(drag, new Dictionary<string, string> {
				{ "hidDrag", "ctl00_LeftPanel:dragdrop_module_" + window + (others == "" ? "" : "," + others) + ";ctl00_CenterPanel:;" } }, "btnSaveLayout");
			Assert.Equal("/desktop/Home.aspx", admin.Url);
			Assert.Contains("lblContent", Panel(home, "LeftPanel"));
			Assert.DoesNotContain("lblContent", Panel(home, "CenterPanel"));
			// Puts the window back by SQL, then clears the cache through the functions page so
			// pages are built again from the restored row.
			DataFactory.Execute("UPDATE SYS_Window SET PanelSide = 'CenterPanel' WHERE ID = @ID", new DataParameter("@ID", window));
			admin.Submit(admin.Get("/admin.aspx?domain=admin&action=functions"), new Dictionary<string, string>(), "btnClearCache");
		}

		[Fact]
		public void FunctionsPageClearsTheCache()
		{
			// The test relies on this anonymous home visit to fill the Portlets_1_CenterPanel
			// entry.
			new Site().Get("/");
			Assert.Contains("Portlets_1_CenterPanel", admin.Get("/admin.aspx?domain=admin&action=cache"));
			string functions = admin.Submit(admin.Get("/admin.aspx?domain=admin&action=functions"), new Dictionary<string, string>(), "btnClearCache");
			Assert.Contains("alert('Xoa cache thanh cong')", functions);
			Assert.Contains("href=\"/admin.aspx?domain=admin&amp;action=sql\"", functions);
			Assert.DoesNotContain("Portlets_1_CenterPanel", admin.Get("/admin.aspx?domain=admin&action=cache"));
		}

		[Fact]
		public void CachePageListsAndRemovesKeys()
		{
			new Site().Get("/");
			string cache = admin.Get("/admin.aspx?domain=admin&action=cache");
			Assert.Contains("<option value=\"Portlets_1_CenterPanel\">", cache);
			Assert.Contains("<option value=\"HomeDesktop_127.0.0.1\">", cache);
			// Removing the key picked in lstKey drops only that entry; the other key stays listed.
			cache = admin.Submit(cache, new Dictionary<string, string> { { "lstKey", "Portlets_1_CenterPanel" } }, "btnRemoveCache");
			Assert.DoesNotContain("Portlets_1_CenterPanel", cache);
			Assert.Contains("HomeDesktop_127.0.0.1", cache);
		}

		/// <summary>
		/// Whole days from the base date in the code, the number the calendar control posts back
		/// for a chosen day: a day ten days after the base gives 10.
		/// </summary>
		private static int CalendarDay(DateTime day)
		{
			return (day - new DateTime(2000, 1, 1)).Days;
		}

		[Fact]
		public void LogCountsVisitorsAndRegistrationsPerDay()
		{
			DateTime today = DateTime.Today;
			// Empties the visit log and this test's users so yesterday counts exactly two visitors
			// and one registration.
			DataFactory.Execute("DELETE FROM SYS_ClientLog");
			DataFactory.Execute("DELETE FROM USR_Users WHERE UserName LIKE 'logged%'");
			foreach (string ip in new string[] { "10.1.1.1", "10.1.1.2" })
				DataFactory.Execute("INSERT INTO SYS_ClientLog (LogDate, IP) VALUES (@D, @IP)", new DataParameter[] { new DataParameter("@D", today.AddDays(-1).AddHours(9)), new DataParameter("@IP", ip) });
			DataFactory.Execute("INSERT INTO USR_Users (UserName, Password, RegistedDate) VALUES ('logged1', '', @D)", new DataParameter("@D", today.AddDays(-1).AddHours(10)));

			string log = admin.Get("/admin.aspx?domain=admin&action=log");
			// No button is pressed: the postback targets the cldFrom calendar with the day number
			// as argument, picking yesterday as the start. cldTo gets tomorrow the same way.
			log = admin.Submit(log, new Dictionary<string, string>(), null, "cldFrom", CalendarDay(today.AddDays(-1)).ToString());
			log = admin.Submit(log, new Dictionary<string, string>(), null, "cldTo", CalendarDay(today.AddDays(1)).ToString());
			log = admin.Submit(log, new Dictionary<string, string>(), "btnRun");
			// A result row is the day as dd-MM, then visitors, then registrations. Tomorrow's row
			// of zeros shows that the range includes its end day.
			Assert.Contains("<td>" + today.AddDays(-1).ToString("dd-MM") + "</td><td>2</td><td>1</td>", log);
			// Read rather than fixed, since the table may already hold users registered today.
			int registeredToday = Convert.ToInt32(Scalar("SELECT COUNT(UserName) FROM USR_Users WHERE RegistedDate >= @D", new DataParameter("@D", today)));
			Assert.Contains("<td>" + today.ToString("dd-MM") + "</td><td>0</td><td>" + registeredToday + "</td>", log);
			Assert.Contains("<td>" + today.AddDays(1).ToString("dd-MM") + "</td><td>0</td><td>0</td>", log);
		}

		[Fact]
		public void MigrationMovesRowsToAnotherSite()
		{
			DataFactory.Execute("DELETE FROM SYS_Desktop WHERE SiteName IN ('old.example', 'new.example')");
			DataFactory.Execute("INSERT INTO SYS_Desktop (SiteName, DesktopName, IsHome, OrderIndex) VALUES ('old.example', 'A', 0, 1)");
			DataFactory.Execute("INSERT INTO SYS_Desktop (SiteName, DesktopName, IsHome, OrderIndex) VALUES ('old.example', 'B', 0, 2)");
			string page = admin.Get("/admin.aspx?domain=admin&action=migration");
			Assert.Contains("<option value=\"sys_desktop\">", page);
			// Moving sys_desktop from the old site name to the new one rewrites SiteName on every
			// matching row.
			admin.Submit(page, new Dictionary<string, string> { { "ddlTable", "sys_desktop" }, { "txtFromSite", "old.example" }, { "txtToSite", "new.example" } }, "btnRun");
			Assert.Equal(2, Convert.ToInt32(Scalar("SELECT COUNT(ID) FROM SYS_Desktop WHERE SiteName = 'new.example'")));
			Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(ID) FROM SYS_Desktop WHERE SiteName = 'old.example'")));
		}

		[Fact]
		public void SendEmailLeavesAMessageInThePickupFolder()
		{
			// One second back, so a file written within the same second still counts as new.
			DateTime before = DateTime.Now.AddSeconds(-1);
			admin.Post("/admin.aspx?domain=admin&action=sendemail", new Dictionary<string, string> {
				{ "txtTo", "someone@example.com" }, { "txtSubject", "Portal news" }, { "txtContent", "Hello [b]all[/b]" } }, "btnSend");
			// Single fails if no new file or several new files carry this subject.
			string mail = Directory.GetFiles("/tmp/cylaria-mail").Where(f => File.GetLastWriteTime(f) >= before)
				.Select(f => File.ReadAllText(f)).Single(m => m.Contains("Subject: Portal news"));
			Assert.Contains("To: someone@example.com", mail);
			// The body follows the first blank line after the headers and is base64 UTF-8; the [b]
			// markup arrives as an HTML b element.
			string body = mail.Substring(mail.IndexOf("\r\n\r\n") + 4).Trim();
			Assert.Equal("Hello <b>all</b>", System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(body)));
		}

		[Fact]
		public void SqlPageRunsStatementsAndShowsTables()
		{
			string sql = admin.Post("/admin.aspx?domain=admin&action=sql", new Dictionary<string, string> { { "txtQuery", "SELECT SiteName, Title FROM SYS_Site WHERE SiteName = '127.0.0.1'" } }, "btnRun");
			Assert.Contains("<td>Test Portal</td>", sql);
			// The label shows the rows returned or changed. The no-op UPDATE below touches every
			// site, so the label must then equal the site count.
			Assert.Contains("_lblMessage\">1</span>", sql);
			int sites = Convert.ToInt32(Scalar("SELECT COUNT(SiteName) FROM SYS_Site"));
			sql = admin.Submit(sql, new Dictionary<string, string> { { "txtQuery", "UPDATE SYS_Site SET Nick = Nick" } }, "btnRun");
			Assert.Contains("_lblMessage\">" + sites + "</span>", sql);
			Assert.Contains("<td>sys_window</td>", admin.Submit(sql, new Dictionary<string, string>(), "btnTree"));
			sql = admin.Submit(sql, new Dictionary<string, string> { { "ddlTablename", "sys_clientlog" } }, "btnTable");
			Assert.Contains("<td>logdate</td>", sql);
			Assert.Contains("<td>ip</td>", sql);
		}

		[Fact]
		public void DesktopListLinksTheSiteDesktops()
		{
			Assert.Contains("<a href=\"/desktop/Home.aspx\">Home - Test Portal</a>", admin.Get("/admin.aspx?domain=desktop&action=list"));
		}

		/// <summary>
		/// Deletes any site of this name first so reruns start clean. The window's desktop is found
		/// as the highest desktop ID, which holds only while tests run one at a time.
		/// </summary>
		private static void AddSite(string name)
		{
			SiteController sc = new SiteController();
			sc.Delete(name);
			SiteInfo site = new SiteInfo();
			site.SiteName = name;
			site.Title = name;
			sc.Insert(site);
			DesktopInfo desk = new DesktopInfo();
			desk.SiteName = name;
			desk.DesktopName = "Home";
			new DesktopController().Insert(desk);
			WindowInfo win = new WindowInfo();
			win.DesktopID = Convert.ToInt32(Scalar("SELECT MAX(ID) FROM SYS_Desktop"));
			win.PanelSide = "CenterPanel";
			new WindowController().Insert(win);
		}

		private static int WindowsOf(string site)
		{
			return Convert.ToInt32(Scalar("SELECT COUNT(w.ID) FROM SYS_Window w INNER JOIN SYS_Desktop d ON w.DesktopID = d.ID WHERE d.SiteName = @S", new DataParameter("@S", site)));
		}

		[Fact]
		public void SiteIsEditedAndDeleted()
		{
			AddSite("other.example");
			AddSite("gone.example");
			string list = admin.Get("/admin.aspx?domain=desktop&action=sitelist");
			Assert.Contains("gone.example - gone.example", list);
			string edit = admin.Get("/admin.aspx?domain=desktop&action=sitelist&ID=gone.example");
			admin.Submit(edit, new Dictionary<string, string> { { "txtTitle", "Gone soon" }, { "txtSkin", "forum" } }, "btnSave");
			Assert.Equal("Gone soon", Scalar("SELECT Title FROM SYS_Site WHERE SiteName = 'gone.example'"));
			Assert.Equal("forum", Scalar("SELECT Skin FROM SYS_Site WHERE SiteName = 'gone.example'"));

			// Deleting a site removes its desktops and their windows but leaves the other site's
			// window.
			admin.Submit(admin.Get("/admin.aspx?domain=desktop&action=sitelist&ID=gone.example"), new Dictionary<string, string>(), "btnDelete");
			Assert.Null(Scalar("SELECT Title FROM SYS_Site WHERE SiteName = 'gone.example'"));
			Assert.Null(Scalar("SELECT ID FROM SYS_Desktop WHERE SiteName = 'gone.example'"));
			Assert.Equal(0, WindowsOf("gone.example"));
			Assert.Equal(1, WindowsOf("other.example"));
		}

		[Fact]
		public void ModuleIsInstalledFromItsDefinition()
		{
			// Removes any ContactUs install, actions first, then domains, then the module, so its
			// definition shows as not installed.
			DataFactory.Execute("DELETE FROM SYS_Action WHERE DomainID IN (SELECT ID FROM SYS_Domain WHERE ModuleID = 'ContactUs')");
			DataFactory.Execute("DELETE FROM SYS_Domain WHERE ModuleID = 'ContactUs'");
			DataFactory.Execute("DELETE FROM SYS_Module WHERE ModuleID = 'ContactUs'");
			string modules = admin.Get("/admin.aspx?domain=module&action=list");
			Assert.Contains("DocumentHtml - DocumentHtml", modules);
			Assert.Contains("<option value=\"contactus.xml\">ContactUs</option>", modules);
			// Installing moves contactus.xml from the offered definitions to the module list and
			// creates the actions it defines.
			modules = admin.Submit(modules, new Dictionary<string, string> { { "ddlDefinition", "contactus.xml" } }, "btnInstall");
			Assert.Contains("ContactUs - A contact form", modules);
			Assert.DoesNotContain("contactus.xml", modules);
			Assert.Equal("/desktops/contactus/contactus_setting.ascx", Scalar("SELECT a.SettingPath FROM SYS_Action a INNER JOIN SYS_Domain d ON a.DomainID = d.ID WHERE d.Keyword = 'contactus' AND a.Keyword = 'submit' AND a.IsView = 1"));
			Assert.NotNull(Scalar("SELECT a.ID FROM SYS_Action a INNER JOIN SYS_Domain d ON a.DomainID = d.ID WHERE d.ModuleID = 'ContactUs' AND a.Keyword = 'message'"));
		}

		/// <summary>
		/// Solid-colour image of the given size as JPEG bytes, used both as a file on disk and as
		/// an upload.
		/// </summary>
		private static byte[] Jpeg(int width, int height)
		{
			using (Bitmap image = new Bitmap(width, height))
			using (MemoryStream stream = new MemoryStream())
			{
				Graphics.FromImage(image).Clear(Color.SteelBlue);
				image.Save(stream, ImageFormat.Jpeg);
				return stream.ToArray();
			}
		}

		private static Bitmap Image(HttpResponseMessage response)
		{
			Assert.Equal("image/jpeg", response.Content.Headers.ContentType.MediaType);
			return new Bitmap(new MemoryStream(response.Content.ReadAsByteArrayAsync().Result));
		}

		[Fact]
		public void PhotoAndCaptchaPagesDrawJpegs()
		{
			// A 200 by 100 photo served at width 50 keeps its 2:1 ratio: 100 * 50 / 200 = 25 high.
			File.WriteAllBytes(Path.Combine(Site.Folder, "upload/phototest.jpg"), Jpeg(200, 100));
			Bitmap photo = Image(admin.Send(new HttpRequestMessage(HttpMethod.Get, Site.Root + "/photo.aspx/phototest/50")));
			Assert.Equal(50, photo.Width);
			Assert.Equal(25, photo.Height);

			// Fetched by a fresh client, so its response starts a new ASP.NET session with a
			// cookie.
			HttpResponseMessage captcha = new Site().Send(new HttpRequestMessage(HttpMethod.Get, Site.Root + "/captcha.aspx"));
			Assert.Equal(140, Image(captcha).Width);
			Assert.Contains(captcha.Headers.GetValues("Set-Cookie"), c => c.StartsWith("ASP.NET_SessionId="));
		}

		[Fact]
		public void GalleryUploadsAndListsImages()
		{
			string galery = admin.Get("/portal/Galery/ImageGalery.aspx");
			admin.Choose("fileImage", "holiday.jpg", Jpeg(40, 30));
			galery = admin.Submit(galery, new Dictionary<string, string>(), "btnUpload");
			// The newest JPEG is taken as the upload. Its name is 32 hex characters, so the name
			// holiday.jpg is not kept, and the opener gets a photo.aspx URL without the extension.
			string newest = new DirectoryInfo(Path.Combine(Site.Folder, "upload")).GetFiles("*.jpg").OrderBy(f => f.LastWriteTime).Last().Name;
			Assert.Matches("^[0-9a-f]{32}\\.jpg$", newest);
			Assert.Contains("window.opener.SetImage('/photo.aspx/" + newest.Substring(0, 32) + "')", galery);

			// A visitor who is not signed in is sent to the home page.
			Site visitor = new Site();
			visitor.Get("/portal/Galery/ImageGalery.aspx");
			Assert.Equal("/default.aspx", visitor.Url);
		}

		[Fact]
		public void NonAdminIsSentAwayFromAdminPages()
		{
			Site visitor = new Site();
			// Each page sends a visitor without the admin sign-in to the home page and shows no
			// btnRun.
			foreach (string page in new string[] { "domain=admin&action=sql", "domain=admin&action=functions", "domain=desktop&action=sitelist", "domain=module&action=list" })
			{
				string html = visitor.Get("/admin.aspx?" + page);
				Assert.Equal("/default.aspx", visitor.Url);
				Assert.DoesNotContain("btnRun", html);
			}
		}
	}
}
