/*
 * Drives the forum's admin pages over HTTP, as the signed-in admin and as ordinary members, and
 * checks each result in the returned HTML and directly in the database through DataFactory. The
 * constructor runs before every test. It makes sure the forum and eleven users exist and signs the
 * shared admin Site in, so each test can also open its own Sites for other users. Tests that
 * create rows first delete any left by an earlier run, so they can be rerun against the same
 * database. The RSS and sitemap tests parse the responses as XML and compare them with row counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Xml;
using cylaria.Core;
using Xunit;

namespace cylaria.Tests
{
	/// <summary>
	/// The forum's categories and boards admin, members, avatars, RSS and sitemap, through HTTP.
	/// </summary>
	public class ForumAdminTests
	{
		/// <summary>
		/// Signed in by the constructor; xUnit builds a new instance for each test, so each test
		/// gets a fresh admin session.
		/// </summary>
		private readonly Site admin = new Site();

		public ForumAdminTests()
		{
			Site.EnsureForum();
			// Creates users user1 to user11. Only user1 gets true as the second argument, and user
			// i gets a time i minutes before now, so user3 is three minutes back.
			for (int i = 1; i <= 11; i++)
				Site.EnsureUser("user" + i, i == 1, DateTime.Now.AddMinutes(-i));
			admin.SignIn("admin", "secret");
		}

		private static DataParameter P(string name, object value)
		{
			return new DataParameter(name, value);
		}

		private static object Scalar(string sql, params DataParameter[] p)
		{
			return DataFactory.ExecuteScalar(sql, p);
		}

		/// <summary>
		/// Opens a new session for one of the users made by the constructor, all of which use the
		/// password "pw".
		/// </summary>
		private static Site SignedIn(string user)
		{
			Site site = new Site();
			site.SignIn(user, "pw");
			return site;
		}

		[Fact]
		public void AdminPageListsCategoriesAndBoards()
		{
			string page = admin.Get("/admin.aspx?domain=fr_forum&action=admin");
			Assert.Contains("<td colspan=\"2\">Introduce</td>", page);
			Assert.Contains("<a href=\"/admin.aspx?domain=fr_category&amp;action=edit&amp;ID=Introduce\">Edit category</a>", page);
			Assert.Contains("<a href=\"/desktop/Forum/VSPForum.aspx\">Announcements</a>", page);
			Assert.Contains("<a href=\"/admin.aspx?domain=fr_forum&amp;action=edit&amp;ID=VSPForum\">Edit board</a>", page);
			// An ordinary member asking for the same admin page is expected to end up on the home
			// page instead.
			Site user = SignedIn("user2");
			user.Get("/admin.aspx?domain=fr_forum&action=admin");
			Assert.Equal("/default.aspx", user.Url);
		}

		/// <summary>
		/// Posts the category form with the save button and no ID in the URL, so it is always the
		/// form for a new category.
		/// </summary>
		private string EditCategory(string id, string name, string order)
		{
			return admin.Post("/admin.aspx?domain=fr_category&action=edit", new Dictionary<string, string> {
				{ "txtCatID", id }, { "txtCatName", name }, { "txtOrderIndex", order } }, "btnSave");
		}

		[Fact]
		public void CategoryIsCreatedRenamedAndDeleted()
		{
			// Removes a News category left by an earlier run so the create below starts from
			// nothing.
			DataFactory.Execute("DELETE FROM FORUM_Category WHERE CategoryID = 'News'");
			// A blank id, an id that already exists and a non-numeric order each return an error
			// message instead of saving.
			Assert.Contains("Bạn phải nhập mã nhóm diễn dàn", EditCategory(" ", "News", "2"));
			Assert.Contains("Đã tồn tại mã nhóm diễn dàn bạn hãy chọn mã khác", EditCategory("Introduce", "Again", "2"));
			Assert.Contains("Bạn phải nhập sô", EditCategory("News", "News", "two"));
			// None of the three rejected posts may have written the row.
			Assert.Null(Scalar("SELECT CategoryID FROM FORUM_Category WHERE CategoryID = 'News'"));
			EditCategory("News", "Site news", "2");
			// Refetches whatever page the save left the session on and expects the listing to show
			// the new name.
			Assert.Contains("<td colspan=\"2\">Site news</td>", admin.Get(admin.Url));

			// With ID=News in the URL the form edits the existing row, and only the name field is
			// sent.
			admin.Post("/admin.aspx?domain=fr_category&action=edit&ID=News", new Dictionary<string, string> { { "txtCatName", "World news" } }, "btnSave");
			Assert.Equal("World news", Scalar("SELECT CategoryName FROM FORUM_Category WHERE CategoryID = 'News'"));
			admin.Post("/admin.aspx?domain=fr_category&action=edit&ID=News", new Dictionary<string, string>(), "btnDelete");
			Assert.Null(Scalar("SELECT CategoryID FROM FORUM_Category WHERE CategoryID = 'News'"));
		}

		/// <summary>
		/// Posts the new-board form under the Introduce category with a fixed name and description;
		/// only the id and the order vary.
		/// </summary>
		private string NewBoard(string id, string order)
		{
			return admin.Post("/admin.aspx?domain=fr_forum&action=new&ID=Introduce", new Dictionary<string, string> {
				{ "txtForumID", id }, { "txtName", "Help desk" }, { "txtDescription", "Ask here" }, { "txtOrderIndex", order } }, "btnSave");
		}

		[Fact]
		public void BoardIsCreatedEditedMovedAndDeleted()
		{
			DataFactory.Execute("DELETE FROM FORUM_Forum WHERE ForumID = 'Help'");
			DataFactory.Execute("DELETE FROM FORUM_Category WHERE CategoryID = 'Other'");
			// A second category to move the board into later.
			DataFactory.Execute("INSERT INTO FORUM_Category (CategoryID, CategoryName, Description, ParentID, OrderIndex) VALUES ('Other', 'Other', '', '', 9)");
			// An id with a space, an existing id and a non-numeric order each come back with an
			// error and leave no row.
			Assert.Contains("ForumID is not valided", NewBoard("Help me", "1"));
			Assert.Contains("ForumID is exist", NewBoard("VSPForum", "1"));
			Assert.Contains("You have to enter a number", NewBoard("Help", "x"));
			// The category id R&D is sent URL-encoded and must appear HTML-encoded in the form's
			// category label.
			Assert.Contains("_lblCatID\">R&amp;D</span>", admin.Get("/admin.aspx?domain=fr_forum&action=new&ID=R%26D"));
			Assert.Null(Scalar("SELECT ForumID FROM FORUM_Forum WHERE ForumID = 'Help'"));
			NewBoard("Help", "3");
			// A valid save ends on the board listing.
			Assert.Equal("/admin.aspx?domain=fr_forum&action=admin", admin.Url);
			Assert.Equal("Introduce", Scalar("SELECT CategoryID FROM FORUM_Forum WHERE ForumID = 'Help' AND ForumName = 'Help desk' AND OrderIndex = 3"));

			string edit = "/admin.aspx?domain=fr_forum&action=edit&ID=Help";
			// A non-numeric order on edit stays on the form rather than returning to the listing,
			// and the stored order keeps its value of 3.
			Assert.DoesNotContain("<td>Help desk</td>", admin.Post(edit, new Dictionary<string, string> { { "txtOrderIndex", "z" } }, "btnSave"));
			Assert.Equal(3, Convert.ToInt32(Scalar("SELECT OrderIndex FROM FORUM_Forum WHERE ForumID = 'Help'")));
			// ddlCat moves the board to the Other category in the same save as the rename and the
			// new order.
			admin.Post(edit, new Dictionary<string, string> { { "txtName", "Support" }, { "ddlCat", "Other" }, { "txtOrderIndex", "4" } }, "btnSave");
			Assert.Equal("Other", Scalar("SELECT CategoryID FROM FORUM_Forum WHERE ForumID = 'Help' AND ForumName = 'Support' AND OrderIndex = 4"));
			admin.Post(edit, new Dictionary<string, string>(), "btnDelete");
			Assert.Null(Scalar("SELECT ForumID FROM FORUM_Forum WHERE ForumID = 'Help'"));
		}

		[Fact]
		public void MemberListShowsMembersTwoToARow()
		{
			// Gives user2 a forum member row with 7 posts and a slogan so its card can be checked
			// below.
			DataFactory.Execute("DELETE FROM FORUM_Member WHERE UserName = 'user2'");
			DataFactory.Execute("INSERT INTO FORUM_Member (UserName, Posts, Slogan, ImageUrl, Sign, Url) VALUES ('user2', 7, 'Always here', '', '', '')");
			// Counts every user account, not only the forum member rows.
			int users = Convert.ToInt32(Scalar("SELECT COUNT(UserName) FROM USR_Users"));
			string list = new Site().Get("/admin.aspx?domain=fr_member&action=list");
			Assert.Contains("<b>" + users + "</b> members", list);
			// Cuts the page down to the members table so the counts below ignore links elsewhere
			// on the page.
			string table = list.Substring(list.IndexOf("<table class=\"members\">"));
			table = table.Substring(0, table.IndexOf("</table>"));
			// Five rows and ten info links mean the first page holds ten members, two to a row.
			Assert.Equal(5, Regex.Matches(table, "<tr>").Count);
			Assert.Equal(10, Regex.Matches(table, "action=info").Count);
			Assert.Contains("user2</a> (user2)<br>Posts: 7<br>Always here", table);
			// An anonymous visitor sees no edit links, while user1, created with the true flag,
			// does.
			Assert.DoesNotContain("action=edit", table);
			// user1 to user11 plus admin make more than ten users, so a link to page 2 must exist,
			// and page 2 links back to page 1.
			Assert.Contains("<a href=\"/admin.aspx?domain=fr_member&action=list&ID=2\">2</a>", list);
			Assert.Contains("action=list&ID=1\">1</a>", new Site().Get("/admin.aspx?domain=fr_member&action=list&ID=2"));
			Assert.Contains("action=edit&amp;ID=user2", SignedIn("user1").Get("/admin.aspx?domain=fr_member&action=list"));
		}

		[Fact]
		public void MemberInfoCreatesTheForumRow()
		{
			// Deleting user3's forum row shows that opening the info page creates it again.
			DataFactory.Execute("DELETE FROM FORUM_Member WHERE UserName = 'user3'");
			string info = new Site().Get("/admin.aspx?domain=fr_member&action=info&ID=user3");
			Assert.Contains(">user3@example.com</a>", info);
			// With no image stored, the default no-image picture is shown.
			Assert.Contains("src=\"/images/noimage.gif\"", info);
			Assert.NotNull(Scalar("SELECT UserName FROM FORUM_Member WHERE UserName = 'user3'"));
			Assert.DoesNotContain("action=edit", info);
			// A member viewing their own info page gets an edit link that an anonymous visitor
			// does not.
			Assert.Contains("action=edit&amp;ID=user3", SignedIn("user3").Get("/admin.aspx?domain=fr_member&action=info&ID=user3"));
		}

		[Fact]
		public void MembersEditProfilesWithAvatars()
		{
			// The avatar picker lists each avatar image with a select link and its file name.
			string avatars = new Site().Get("/desktops/forum/avatar.aspx");
			Assert.Contains("javascript:doSelect('/images/avatars/avatar1.gif');", avatars);
			Assert.Contains(">avatar3.gif</td>", avatars);

			Site user = SignedIn("user4");
			string profile = user.Get("/admin.aspx?domain=fr_member&action=profile");
			// The profile page HTML-encodes the popup link, so the page is decoded before
			// matching.
			Assert.Contains("javascript:popup2('/desktops/forum/avatar.aspx', 500, 400);", System.Web.HttpUtility.HtmlDecode(profile));
			user.Submit(profile, new Dictionary<string, string> { { "txtSlogan", "Hi all" }, { "txtImageUrl", "/images/avatars/avatar2.gif" }, { "txtSign", "user four" } }, "btnSave");
			Assert.Equal("/images/avatars/avatar2.gif", Scalar("SELECT ImageUrl FROM FORUM_Member WHERE UserName = 'user4' AND Slogan = 'Hi all' AND Sign = 'user four'"));

			Site other = SignedIn("user5");
			// user5 posting to user4's edit page must leave user4's slogan unchanged.
			other.Post("/admin.aspx?domain=fr_member&action=edit&ID=user4", new Dictionary<string, string> { { "txtSlogan", "Hacked" } }, "btnSave");
			Assert.Equal("Hi all", Scalar("SELECT Slogan FROM FORUM_Member WHERE UserName = 'user4'"));

			// user1, the flagged user, may load and save another member's profile.
			Site staff = SignedIn("user1");
			string edit = staff.Get("/admin.aspx?domain=fr_member&action=edit&ID=user4");
			Assert.Contains("value=\"Hi all\"", edit);
			staff.Submit(edit, new Dictionary<string, string> { { "txtSlogan", "Moderated" } }, "btnSave");
			Assert.Equal("Moderated", Scalar("SELECT Slogan FROM FORUM_Member WHERE UserName = 'user4'"));
		}

		/// <summary>
		/// Fetches the path with a raw request so the Content-Type header can be checked, then
		/// parses the body; a body that is not well-formed XML makes LoadXml throw and fails the
		/// test.
		/// </summary>
		private static XmlDocument Xml(string path)
		{
			HttpResponseMessage response = new Site().Send(new HttpRequestMessage(HttpMethod.Get, Site.Root + path));
			Assert.Equal("text/xml", response.Content.Headers.ContentType.MediaType);
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(response.Content.ReadAsStringAsync().Result);
			return doc;
		}

		private static void AssertRss(XmlDocument rss, string title)
		{
			// Checks the RSS 2.0 shape: the version attribute and the channel's title, link and
			// description.
			Assert.Equal("2.0", rss.DocumentElement.GetAttribute("version"));
			Assert.NotNull(rss.SelectSingleNode("/rss/channel/title"));
			Assert.NotNull(rss.SelectSingleNode("/rss/channel/link"));
			Assert.NotNull(rss.SelectSingleNode("/rss/channel/description"));
			// title is spliced into an XPath string literal, so it must not contain a single
			// quote.
			XmlNode item = rss.SelectSingleNode("/rss/channel/item[contains(title, '" + title + "')]");
			Assert.NotNull(item);
			// Item links are absolute URLs on the test host.
			Assert.StartsWith("http://127.0.0.1/desktop/", item.SelectSingleNode("link").InnerText);
			Assert.NotNull(item.SelectSingleNode("pubDate"));
		}

		[Fact]
		public void RssListsTopicsAndPosts()
		{
			AssertRss(Xml("/rss.aspx"), "Welcome to VSP Forum");
			AssertRss(Xml("/rss.aspx?fid=VSPForum"), "Welcome to VSP Forum");
			// tid selects one topic, whose items are its posts; they are matched on the poster
			// name admin.
			XmlDocument posts = Xml("/rss.aspx?tid=1");
			AssertRss(posts, "admin");
			// SelectSingleNode returns the first item, which must hold the opening post's text.
			Assert.Contains("Have fun!", posts.SelectSingleNode("/rss/channel/item/description").InnerText);
		}

		[Fact]
		public void SitemapListsEveryTopicAndBoard()
		{
			XmlDocument map = Xml("/sitemap.aspx");
			// Sitemap elements are in the sitemaps.org namespace, so XPath needs a prefix bound to
			// it.
			XmlNamespaceManager ns = new XmlNamespaceManager(map.NameTable);
			ns.AddNamespace("s", "http://www.sitemaps.org/schemas/sitemap/0.9");
			List<string> urls = map.SelectNodes("/s:urlset/s:url/s:loc", ns).Cast<XmlNode>().Select(n => n.InnerText).ToList();
			// Expects one loc per topic plus one per board, so 5 topics and 3 boards give 8;
			// categories and other pages add none.
			Assert.Equal(Convert.ToInt32(Scalar("SELECT COUNT(TopicID) FROM FORUM_Topic")) + Convert.ToInt32(Scalar("SELECT COUNT(ForumID) FROM FORUM_Forum")), urls.Count);
			Assert.Contains("http://127.0.0.1/desktop/Topic/1.aspx", urls);
			Assert.Contains("http://127.0.0.1/desktop/Forum/VSPForum.aspx", urls);
		}
	}
}
