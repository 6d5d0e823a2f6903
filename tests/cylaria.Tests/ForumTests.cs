/*
 * Exercises the forum's public pages over HTTP: installing the site, paging boards and topics,
 * posting, replying, quoting, moderating, searching and the admin settings. The constructor makes
 * sure the forum exists with one plain member and two staff users. Most tests build their own
 * board with Board, which writes boards, topics and replies straight into the database. They then
 * read pages anonymously or through signed-in Sites and check the HTML, the URL each request ends
 * on and the stored rows. Topic and LastReply turn names back into ids by taking the highest
 * matching id, so the most recent row wins when a name repeats.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using cylaria.Core;
using Xunit;

namespace cylaria.Tests
{
	/// <summary>
	/// The forum's install, boards, topics, replies and search, through HTTP.
	/// </summary>
	public class ForumTests
	{
		public ForumTests()
		{
			Site.EnsureForum();
			// staff1 and staff2 get true as the second argument, and member1 gets false.
			foreach (string user in new string[] { "member1", "staff1", "staff2" })
				Site.EnsureUser(user, user.StartsWith("staff"), DateTime.Now);
		}

		private static DataParameter P(string name, object value)
		{
			return new DataParameter(name, value);
		}

		private static object Scalar(string sql, params DataParameter[] p)
		{
			return DataFactory.ExecuteScalar(sql, p);
		}

		private static Site SignedIn(string user)
		{
			Site site = new Site();
			// The admin account has its own password; every user made by EnsureUser uses "pw".
			site.SignIn(user, user == "admin" ? "secret" : "pw");
			return site;
		}

		/// <summary>
		/// A new board of the Introduce category, with topics "name 1".. each holding replies.
		/// </summary>
		private static void Board(string forumID, int topics, int replies)
		{
			// Deletes replies, then topics, then the board, children before parents, so a rerun
			// replaces the board cleanly.
			DataFactory.Execute("DELETE FROM FORUM_Reply WHERE TopicID IN (SELECT TopicID FROM FORUM_Topic WHERE ForumID = @F)", P("@F", forumID));
			DataFactory.Execute("DELETE FROM FORUM_Topic WHERE ForumID = @F", P("@F", forumID));
			DataFactory.Execute("DELETE FROM FORUM_Forum WHERE ForumID = @F", P("@F", forumID));
			// The board row starts with all totals at 0 even though topics and replies are
			// inserted below, so counters checked later count only what the pages add.
			DataFactory.Execute("INSERT INTO FORUM_Forum (ForumID, ForumName, CategoryID, Description, OrderIndex, TotalTopic, TotalView, TotalReply) VALUES (@F, @F, 'Introduce', '', 5, 0, 0, 0)", P("@F", forumID));
			for (int t = 1; t <= topics; t++)
			{
				// Topic t is dated t - topics - 1 hours from now: with 12 topics, topic 1 is 12
				// hours old and topic 12 is one hour old.
				DateTime when = DateTime.Now.AddHours(t - topics - 1);
				// TotalReply is preset to the number of replies inserted for the topic below.
				DataFactory.Execute("INSERT INTO FORUM_Topic (ForumID, TopicName, TotalView, TotalReply, AlwayTop, Locked, Creator, PostedDate, ModifyUser, ModifyDate) VALUES (@F, @N, 0, @R, 0, 0, 'admin', @D, 'admin', @D)",
					new DataParameter[] { P("@F", forumID), P("@N", forumID + " " + t), P("@R", replies), P("@D", when) });
				int id = Topic(forumID + " " + t);
				// Reply r is dated r minutes after its topic, so the replies run oldest first in
				// number order.
				for (int r = 1; r <= replies; r++)
					DataFactory.Execute("INSERT INTO FORUM_Reply (TopicID, Content, UserName, PostedDate, ModifyUser, ModifyDate) VALUES (@T, @C, 'admin', @D, 'admin', @D)",
						new DataParameter[] { P("@T", id), P("@C", forumID + " post " + r), P("@D", when.AddMinutes(r)) });
			}
		}

		private static int Topic(string name)
		{
			// MAX picks the newest topic with that name when earlier runs or tests left
			// duplicates.
			return Convert.ToInt32(Scalar("SELECT MAX(TopicID) FROM FORUM_Topic WHERE TopicName = @N", P("@N", name)));
		}

		private static int LastReply(int topic)
		{
			return Convert.ToInt32(Scalar("SELECT MAX(ReplyID) FROM FORUM_Reply WHERE TopicID = @T", P("@T", topic)));
		}

		[Fact]
		public void ForumInstallBuildsTheForumSite()
		{
			// Runs the install and returns the home page it leads to.
			string home = Site.InstallForum();
			Assert.Contains("database=cylaria_test;", File.ReadAllText(Path.Combine(Site.Folder, "web.config")));
			Assert.Equal("forum", Scalar("SELECT Skin FROM SYS_Site WHERE SiteName = '127.0.0.1'"));
			// The test expects the install to create 4 desktops, 9 windows, 3 modules and one
			// super admin named admin.
			Assert.Equal(4, Convert.ToInt32(Scalar("SELECT COUNT(ID) FROM SYS_Desktop")));
			Assert.Equal(9, Convert.ToInt32(Scalar("SELECT COUNT(ID) FROM SYS_Window")));
			Assert.Equal(3, Convert.ToInt32(Scalar("SELECT COUNT(ModuleID) FROM SYS_Module")));
			Assert.Equal(1, Convert.ToInt32(Scalar("SELECT COUNT(UserName) FROM USR_Users WHERE UserName = 'admin' AND IsSuperAdmin = 1")));
			Assert.Contains("/skins/forum/desktop/desktop.css", home);
			Assert.Contains("<td colspan=\"4\">Introduce</td>", home);
			Assert.Contains("<a href=\"/desktop/Forum/VSPForum.aspx\">Announcements</a>", home);
			// Topic links carry the id and the title, with its spaces turned into underscores.
			Assert.Contains("<a href=\"/desktop/Topic/1_Welcome_to_VSP_Forum.aspx\">Welcome to VSP Forum</a>", home);

			// Installed: the form changes nothing.
			new Site().Post("/ForumInstall.aspx", new Dictionary<string, string> { { "txtHost", "127.0.0.1,1433" },
				{ "txtDB", "other" }, { "txtUser", "sa" }, { "txtPassword", "test" }, { "txtAdminPwd", "other" } }, "btnInstall");
			// web.config still names the test database after the second install form.
			Assert.Contains("database=cylaria_test;", File.ReadAllText(Path.Combine(Site.Folder, "web.config")));
		}

		[Fact]
		public void BoardListsPinnedTopicsFirstInPages()
		{
			Board("PagedBoard", 12, 1);
			// Pins the oldest topic.
			DataFactory.Execute("UPDATE FORUM_Topic SET AlwayTop = 1 WHERE TopicName = 'PagedBoard 1'");
			string board = new Site().Get("/desktop/Forum/PagedBoard.aspx");
			Assert.Matches("\\[Pinned\\] <a href=\"/desktop/Topic/\\d+_PagedBoard_1.aspx\">PagedBoard 1</a>", board);
			// The pinned topic must come before the newest topic.
			Assert.True(board.IndexOf(">PagedBoard 1<") < board.IndexOf(">PagedBoard 12<"));
			// Topic 2 is the oldest unpinned topic and is expected only on page 2, whose link and
			// content are checked next.
			Assert.DoesNotContain(">PagedBoard 2<", board);
			Assert.Contains("<a href=\"/desktop/Forum/PagedBoard/2.aspx\">2</a>", board);
			Assert.Contains(">PagedBoard 2<", new Site().Get("/desktop/Forum/PagedBoard/2.aspx"));
			// The board jump list indents board names under their category with dots.
			Assert.Contains("<option value=\"/desktop/Forum/VSPForum.aspx\">.....Announcements</option>", board);
		}

		[Fact]
		public void MemberStartsATopic()
		{
			Board("NewBoard", 1, 0);
			// Posted in the hour before the clocks went back: dated after the new topic.
			DataFactory.Execute("UPDATE FORUM_Topic SET PostedDate = @D WHERE ForumID = 'NewBoard'", P("@D", DateTime.Now.AddMinutes(30)));
			Site member = SignedIn("member1");
			string page = member.Get("/admin.aspx?domain=fr_topic&action=new&ID=NewBoard");
			// A blank title and an empty body each return an error instead of posting.
			Assert.Contains("Ban phai nhap ten chu de!", member.Submit(page, new Dictionary<string, string> { { "txtTopicName", " " }, { "txtContent", "text" } }, "btnSave"));
			Assert.Contains("Noi dung bai viet khong duoc bo trang!", member.Post("/admin.aspx?domain=fr_topic&action=new&ID=NewBoard",
				new Dictionary<string, string> { { "txtTopicName", "Title" }, { "txtContent", "" } }, "btnSave"));
			// The title and body carry markup to check how each is stored and shown.
			string topic = member.Post("/admin.aspx?domain=fr_topic&action=new&ID=NewBoard",
				new Dictionary<string, string> { { "txtTopicName", "My <i>first</i>" }, { "txtContent", "Hello <script>x</script> [b]you[/b]" } }, "btnSave");
			// The title is stored HTML-encoded, so the lookup uses the encoded form.
			int id = Topic("My &lt;i&gt;first&lt;/i&gt;");
			// After posting, the member lands on the new topic's page, whose URL has the id but no
			// title part.
			Assert.Equal("/desktop/Topic/" + id + ".aspx", member.Url);
			// The script tag in the body is encoded, while the BBCode bold becomes a real tag.
			Assert.Contains("Hello &lt;script&gt;x&lt;/script&gt; <b>you</b>", topic);
			Assert.Contains(">My &lt;i&gt;first&lt;/i&gt;</a>", new Site().Get("/desktop/Forum/NewBoard.aspx"));
			// TotalTopic was 0 after Board, so 1 shows the page added exactly one topic.
			Assert.Equal(1, Convert.ToInt32(Scalar("SELECT TotalTopic FROM FORUM_Forum WHERE ForumID = 'NewBoard'")));
		}

		[Fact]
		public void TopicPagesViewsAndQuickReply()
		{
			Board("ReplyBoard", 1, 11);
			int id = Topic("ReplyBoard 1");
			string url = "/desktop/Topic/" + id + "_ReplyBoard_1.aspx";
			// With 11 replies, post 10 is on the first page and post 11 is only on page 2.
			string first = new Site().Get(url);
			Assert.Contains("ReplyBoard post 10", first);
			Assert.DoesNotContain("ReplyBoard post 11", first);
			Assert.Contains("<a href=\"/desktop/Topic/" + id + "_ReplyBoard_1/2.aspx\">2</a>", first);
			// An anonymous visitor gets no reply button.
			Assert.DoesNotContain("btnReply", first);
			Assert.Contains("ReplyBoard post 11", new Site().Get("/desktop/Topic/" + id + "_ReplyBoard_1/2.aspx"));
			// The two anonymous page views above raise TotalView from 0 to 2.
			Assert.Equal(2, Convert.ToInt32(Scalar("SELECT TotalView FROM FORUM_Topic WHERE TopicID = @T", P("@T", id))));

			Site member = SignedIn("member1");
			// The quick reply lands on the last page, page 2, addressed by id only.
			string last = member.Submit(member.Get(url), new Dictionary<string, string> { { "txtContent", "A quick reply" } }, "btnReply");
			Assert.Equal("/desktop/Topic/" + id + "/2.aspx", member.Url);
			Assert.Contains("A quick reply", last);
			// The 11 replies preset by Board plus the new one give 12, while the board's own reply
			// counter rises from 0 to 1.
			Assert.Equal(12, Convert.ToInt32(Scalar("SELECT TotalReply FROM FORUM_Topic WHERE TopicID = @T", P("@T", id))));
			Assert.Equal(1, Convert.ToInt32(Scalar("SELECT TotalReply FROM FORUM_Forum WHERE ForumID = 'ReplyBoard'")));
			// Whitespace is collapsed so the board row can be matched on one line, with 12 as its
			// reply count cell.
			Assert.Matches(">ReplyBoard 1</a>.*?</td> ?<td>12</td>", Regex.Replace(new Site().Get("/desktop/Forum/ReplyBoard.aspx"), "\\s+", " "));

			// Locking the topic hides the reply button even from a signed-in member.
			DataFactory.Execute("UPDATE FORUM_Topic SET Locked = 1 WHERE TopicID = @T", P("@T", id));
			Assert.DoesNotContain("btnReply", member.Get(url));
		}

		[Fact]
		public void SignatureFollowsEveryPost()
		{
			Board("SignBoard", 0, 0);
			// Gives member1 a forum row with a signature.
			DataFactory.Execute("DELETE FROM FORUM_Member WHERE UserName = 'member1'");
			DataFactory.Execute("INSERT INTO FORUM_Member (UserName, Posts, Slogan, ImageUrl, Sign, Url) VALUES ('member1', 0, '', '', 'Signed, member one', '')");
			Site member = SignedIn("member1");
			member.Post("/admin.aspx?domain=fr_topic&action=new&ID=SignBoard", new Dictionary<string, string> { { "txtTopicName", "Signed" }, { "txtContent", "Opening post" } }, "btnSave");
			// member.Url is the new topic's page, fetched again so its reply form can be
			// submitted.
			string topic = member.Submit(member.Get(member.Url), new Dictionary<string, string> { { "txtContent", "Second post" } }, "btnReply");
			// The signature follows each post after a "---" line, both on the opening post and on
			// the reply.
			Assert.Contains("Opening post<br>---<br>Signed, member one", topic);
			Assert.Contains("Second post<br>---<br>Signed, member one", topic);
		}

		[Fact]
		public void StaffPostsUnderAnotherStaffName()
		{
			Board("StaffBoard", 1, 1);
			int id = Topic("StaffBoard 1");
			Site staff = SignedIn("staff1");
			string page = staff.Get("/desktop/Topic/" + id + ".aspx");
			// Staff see a list of staff names to post under.
			Assert.Contains("<option value=\"staff2\">staff2</option>", page);
			staff.Submit(page, new Dictionary<string, string> { { "txtContent", "From the team" }, { "ddlStaff", "staff2" } }, "btnReply");
			// The topic's newest reply is stored under the chosen name, not under staff1.
			Assert.Equal("staff2", Scalar("SELECT UserName FROM FORUM_Reply WHERE ReplyID = @R", P("@R", LastReply(id))));
		}

		[Fact]
		public void RepliesAreEditedDeletedAndReassigned()
		{
			Board("EditBoard", 1, 1);
			int id = Topic("EditBoard 1");
			string url = "/desktop/Topic/" + id + ".aspx";
			Site member = SignedIn("member1");
			member.Submit(member.Get(url), new Dictionary<string, string> { { "txtContent", "First version" } }, "btnReply");
			int reply = LastReply(id);
			// Loads the topic first so the edit starts from it; the save is expected to return
			// there.
			member.Get(url);
			member.Post("/admin.aspx?domain=fr_reply&action=edit&ID=" + reply, new Dictionary<string, string> { { "txtContent", "Second version" } }, "btnReply");
			Assert.Equal(url, member.Url);
			Assert.Equal("Second version", Scalar("SELECT Content FROM FORUM_Reply WHERE ReplyID = @R", P("@R", reply)));

			Site staff = SignedIn("staff1");
			staff.Get(url);
			// Staff reassign the reply with their own button, and only the author field is sent.
			staff.Post("/admin.aspx?domain=fr_reply&action=edit&ID=" + reply, new Dictionary<string, string> { { "ddlStaff", "staff2" } }, "btnChangeUser");
			Assert.Equal("staff2", Scalar("SELECT UserName FROM FORUM_Reply WHERE ReplyID = @R", P("@R", reply)));

			// A second reply from member1, made to be deleted.
			member.Submit(member.Get(url), new Dictionary<string, string> { { "txtContent", "To be deleted" } }, "btnReply");
			int mine = LastReply(id);
			member.Get(url);
			member.Post("/admin.aspx?domain=fr_reply&action=edit&ID=" + mine, new Dictionary<string, string>(), "btnDelete");
			// Deleting returns to the topic page and removes the row.
			Assert.Equal("/desktop/Topic/" + id + ".aspx", member.Url);
			Assert.Null(Scalar("SELECT ReplyID FROM FORUM_Reply WHERE ReplyID = @R", P("@R", mine)));

			// Opened with no page before it.
			staff.Url = "";
			// Even so, the edit form loads with the reply's current content.
			Assert.Contains("Second version", staff.Get("/admin.aspx?domain=fr_reply&action=edit&ID=" + reply));
		}

		[Fact]
		public void QuotedReplyIsPosted()
		{
			Board("QuoteBoard", 1, 1);
			int id = Topic("QuoteBoard 1");
			int quoted = LastReply(id);
			Site member = SignedIn("member1");
			string topic = member.Get("/desktop/Topic/" + id + ".aspx");
			// Each reply carries a quote link with its id.
			Assert.Contains("domain=fr_reply&amp;action=quote&amp;ID=" + quoted, topic);
			string quote = member.Get("/admin.aspx?domain=fr_reply&action=quote&ID=" + quoted);
			// The quote form is prefilled with the reply wrapped in quote tags, with the closing
			// tag on a new line.
			Assert.Contains("[quote]QuoteBoard post 1\r\n[/quote]", System.Web.HttpUtility.HtmlDecode(quote));
			// The quote is sent on one line and rendered as a quote block followed by the new
			// text.
			topic = member.Submit(quote, new Dictionary<string, string> { { "txtContent", "[quote]QuoteBoard post 1[/quote]I agree" } }, "btnSend");
			Assert.Contains("<div class=\"quote\">QuoteBoard post 1</div>I agree", topic);

			// Opened with no page before it.
			member.Url = "";
			Assert.Contains("[quote]QuoteBoard post 1\r\n[/quote]", System.Web.HttpUtility.HtmlDecode(member.Get("/admin.aspx?domain=fr_reply&action=quote&ID=" + quoted)));
		}

		[Fact]
		public void ModeratorManagesTopics()
		{
			Board("ModBoard", 2, 1);
			Board("OtherBoard", 0, 0);
			int id = Topic("ModBoard 1");
			string edit = "/admin.aspx?domain=fr_topic&action=edit&ID=" + id;
			Site member = SignedIn("member1");
			// A plain member asking for the topic editor is expected to end up on the home page.
			member.Get(edit);
			Assert.Equal("/default.aspx", member.Url);

			Site staff = SignedIn("staff1");
			// Staff open the board first, and the save below is expected to return to it.
			staff.Get("/desktop/Forum/ModBoard.aspx");
			// One save renames the topic, moves it to OtherBoard, pins it and locks it.
			staff.Post(edit, new Dictionary<string, string> { { "txtTopicName", "Renamed" }, { "ddlForum", "OtherBoard" }, { "chkAlwayTop", "on" }, { "chkLocked", "on" } }, "btnSave");
			Assert.Equal("/desktop/Forum/ModBoard.aspx", staff.Url);
			Assert.Equal("OtherBoard", Scalar("SELECT ForumID FROM FORUM_Topic WHERE TopicID = @T AND TopicName = 'Renamed' AND AlwayTop = 1 AND Locked = 1", P("@T", id)));

			// Deleting the topic also removes its replies.
			staff.Post(edit, new Dictionary<string, string>(), "btnDelete");
			Assert.Null(Scalar("SELECT TopicID FROM FORUM_Topic WHERE TopicID = @T", P("@T", id)));
			Assert.Null(Scalar("SELECT ReplyID FROM FORUM_Reply WHERE TopicID = @T", P("@T", id)));
		}

		[Fact]
		public void SearchFindsAWordInAnyCase()
		{
			Board("SearchBoard", 1, 0);
			int id = Topic("SearchBoard 1");
			// 21 replies hold the word in mixed case; reply r is r minutes old, so reply 21 is the
			// oldest.
			for (int r = 1; r <= 21; r++)
				DataFactory.Execute("INSERT INTO FORUM_Reply (TopicID, Content, UserName, PostedDate, ModifyUser, ModifyDate) VALUES (@T, @C, 'admin', @D, 'admin', @D)",
					new DataParameter[] { P("@T", id), P("@C", "A NeedleWord here " + r), P("@D", DateTime.Now.AddMinutes(-r)) });
			Site visitor = new Site();
			// Searches from the home page's form with the word in lowercase.
			string results = visitor.Submit(visitor.Get("/"), new Dictionary<string, string> { { "txtWhat", "needleword" } }, "btnSearch");
			Assert.Equal("/desktop/Search.aspx?w=needleword", visitor.Url);
			// 20 of the 21 matches fit on page 1, so a link to page 2 must exist.
			Assert.Equal(20, Regex.Matches(results, "A NeedleWord here").Count);
			Assert.Contains("<a href=\"/desktop/Search.aspx?pg=2&w=needleword\">2</a>", results);
			// Page 2 holds the oldest match, reply 21, even with the word in capitals, so matching
			// ignores case.
			Assert.Contains("A NeedleWord here 21", visitor.Get("/desktop/Search.aspx?pg=2&w=NEEDLEWORD"));
		}

		[Fact]
		public void BreadcrumbAndLatestTopicsLinkTheForum()
		{
			Board("CrumbBoard", 1, 1);
			int id = Topic("CrumbBoard 1");
			string topic = new Site().Get("/desktop/Topic/" + id + "_CrumbBoard_1.aspx");
			// Cuts out the breadcrumb block up to its first closing div.
			string crumb = topic.Substring(topic.IndexOf("class=\"breadcrumb\""));
			crumb = crumb.Substring(0, crumb.IndexOf("</div>"));
			Assert.Contains("href=\"/desktop/Home.aspx\"", crumb);
			Assert.Contains("href=\"/desktop/Forum/CrumbBoard.aspx\"", crumb);
			Assert.Contains("CrumbBoard 1", crumb);
			// The page title is the topic name followed by the host.
			Assert.Matches("<title>\\s*CrumbBoard 1 :: 127.0.0.1\\s*</title>", topic);
			// Only the text after the Latest topics heading is searched for the topic link.
			Assert.Contains("<a href=\"/desktop/Topic/" + id + "_CrumbBoard_1.aspx\">CrumbBoard 1</a>", topic.Substring(topic.IndexOf("Latest topics")));

			Site admin = SignedIn("admin");
			// Finds the id of the forum's latest-topics action so it can be added as a window.
			string actionID = Scalar("SELECT a.ID FROM SYS_Action a INNER JOIN SYS_Domain d ON a.DomainID = d.ID WHERE d.Keyword = 'fr_forum' AND a.Keyword = 'lastest'").ToString();
			// Removes a window left by an earlier run so only one is added.
			DataFactory.Execute("DELETE FROM SYS_Window WHERE Title = 'Latest'");
			string home = admin.Submit(admin.Get("/desktop/Home.aspx"), new Dictionary<string, string> { { "txtTitle", "Latest" }, { "ddlAction", actionID }, { "ddlPanel", "RightPanel" } }, "btnAdd");
			// The new window in the right panel lists the topic.
			Assert.Contains("<a href=\"/desktop/Topic/" + id + "_CrumbBoard_1.aspx\">CrumbBoard 1</a>", home.Substring(home.IndexOf("_RightPanel")));
		}

		[Fact]
		public void AdminSavesForumSettings()
		{
			Site admin = SignedIn("admin");
			// The home window is the one whose action has a settings page.
			int window = Convert.ToInt32(Scalar("SELECT w.ID FROM SYS_Window w INNER JOIN SYS_Action a ON w.ActionID = a.ID WHERE a.Keyword = 'home' AND a.SettingPath <> ''"));
			string setting = "/admin.aspx?domain=module&action=setting&ID=" + window;
			string page = admin.Get(setting);
			// Topic is selected by default as the link target, and a default skin can be chosen.
			Assert.Contains("<option selected=\"selected\" value=\"Topic\">Topic</option>", page);
			Assert.Contains("<option value=\"default\">default</option>", page);
			// Choosing Search makes the topic links on the home page point under /desktop/Search/.
			admin.Submit(page, new Dictionary<string, string> { { "ddlTopic", "Search" }, { "ddlSkin", "default" } }, "btnSave");
			Assert.Equal("/desktop/Home.aspx", admin.Url);
			// The skin is stored as a forum module setting.
			Assert.Equal("default", Scalar("SELECT SettingValue FROM SYS_ModSetting WHERE ModuleID = 'Forum' AND SettingKey = 'skin'"));
			Assert.Contains("href=\"/desktop/Search/1_Welcome_to_VSP_Forum.aspx\"", new Site().Get("/"));
			// Restores Topic and an empty skin so later tests see the default links.
			admin.Post(setting, new Dictionary<string, string> { { "ddlTopic", "Topic" }, { "ddlSkin", "" } }, "btnSave");
			Assert.Contains("href=\"/desktop/Topic/1_Welcome_to_VSP_Forum.aspx\"", new Site().Get("/"));
		}
	}
}
