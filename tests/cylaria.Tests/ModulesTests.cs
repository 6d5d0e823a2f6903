/*
 * Installs the ContactUs and downloads modules through the admin pages and drives them as visitors
 * and members over HTTP. The contact test checks each validation message and solves the captcha
 * image in up to three tries. It then reads the two mails the form sends from the mail folder and
 * decodes their body. The downloads test uploads files and adds older rows straight into the
 * table. It then checks paging, who may edit or delete, the download handler and its counter, and
 * that deleting removes both the row and the stored file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using cylaria.Core;
using Xunit;

namespace cylaria.Tests
{
	/// <summary>
	/// The ContactUs and downloads modules, through HTTP.
	/// </summary>
	public class ModulesTests
	{
		private readonly Site admin = new Site();

		public ModulesTests()
		{
			Site.EnsureSetup();
			admin.SignIn("admin", "secret");
		}

		private static object Scalar(string sql, params DataParameter[] p)
		{
			return DataFactory.ExecuteScalar(sql, p);
		}

		/// <summary>
		/// Builds the contact form fields; mobile and phone are fixed so the mail body can be
		/// checked for them.
		/// </summary>
		private static Dictionary<string, string> Contact(string name, string email, string subject, string message, string code)
		{
			return new Dictionary<string, string> { { "txtName", name }, { "txtMobile", "0901" }, { "txtPhone", "0282" },
				{ "txtEmail", email }, { "txtSubject", subject }, { "txtMessage", message }, { "txtCodeConfirm", code } };
		}

		[Fact]
		public void ContactFormMailsTheOwnerAndTheSender()
		{
			admin.Install("ContactUs", "contactus.xml");
			// Removes an earlier Contact window so the id lookup below finds just one.
			DataFactory.Execute("DELETE FROM SYS_Window WHERE Title = 'Contact'");
			string actionID = Scalar("SELECT a.ID FROM SYS_Action a INNER JOIN SYS_Domain d ON a.DomainID = d.ID WHERE d.Keyword = 'contactus' AND a.Keyword = 'submit'").ToString();
			admin.Submit(admin.Get("/desktop/Home.aspx"), new Dictionary<string, string> {
				{ "txtTitle", "Contact" }, { "ddlAction", actionID }, { "ddlPanel", "RightPanel" } }, "btnAdd");
			int window = Convert.ToInt32(Scalar("SELECT ID FROM SYS_Window WHERE Title = 'Contact'"));
			// Stores the owner's address in the window's mailto setting.
			admin.Post("/admin.aspx?domain=module&action=setting&ID=" + window, new Dictionary<string, string> { { "txtMailTo", "owner@example.com" } }, "btnSave");
			Assert.Equal("/desktop/Home.aspx", admin.Url);
			Assert.Equal("owner@example.com", Scalar("SELECT SettingValue FROM SYS_Setting WHERE WindowID = @ID AND SettingName = 'mailto'", new DataParameter("@ID", window)));

			Site visitor = new Site();
			Assert.Contains("src=\"/captcha.aspx\"", visitor.Get("/"));
			// Loads the captcha image once for this visitor before the wrong-code posts.
			visitor.Send(new HttpRequestMessage(HttpMethod.Get, Site.Root + "/captcha.aspx"));
			// Each post lacks one field or has a wrong code, and must show its own message.
			Assert.Contains("Ban khong duoc bo trang tieu de", visitor.Post("/", Contact("Ann", "ann@example.com", " ", "Hi", "x"), "btnSubmit"));
			Assert.Contains("Ban khong duoc bo trang noi dung", visitor.Post("/", Contact("Ann", "ann@example.com", "Hello", "", "x"), "btnSubmit"));
			Assert.Contains("Email khong hop le", visitor.Post("/", Contact("Ann", "ann@", "Hello", "Hi", "x"), "btnSubmit"));
			Assert.Contains("Ban khong duoc bo trang ten", visitor.Post("/", Contact("", "ann@example.com", "Hello", "Hi", "x"), "btnSubmit"));
			Assert.Contains("Ban phai go dung ma tren hinh", visitor.Post("/", Contact("Ann", "ann@example.com", "Hello", "Hi", "x"), "btnSubmit"));

			// A new visitor that never loaded the image and sends no code gets the wrong-code
			// message too.
			Assert.Contains("Ban phai go dung ma tren hinh", new Site().Post("/", Contact("Ann", "ann@example.com", "Hello", "Hi", ""), "btnSubmit"));

			// Set one second back so mails written in the same second still pass the >= filter
			// below.
			DateTime before = DateTime.Now.AddSeconds(-1);
			Site reader = new Site();
			string code = "", sent = "";
			// One code in some tens is misread; a new image is read then.
			for (int i = 0; i < 3 && reader.Url != "/admin.aspx?domain=contactus&action=message"; i++)
				sent = reader.Post("/", Contact("Ann <Lee>", "ann@example.com", "Question", "Line one\nLine [b]two[/b]", code = reader.ReadCaptcha()), "btnSubmit");
			Assert.Equal("/admin.aspx?domain=contactus&action=message", reader.Url);
			// The code that just worked is rejected when sent again.
			Assert.Contains("Ban phai go dung ma tren hinh", reader.Post("/", Contact("Ann", "ann@example.com", "Again", "Hi", code), "btnSubmit"));
			// The confirmation page encodes the name and renders the message's line break and
			// BBCode.
			Assert.Contains("Ann &lt;Lee&gt;", sent);
			Assert.Contains("Line one<br>Line <b>two</b>", sent);
			// Keeps only mails written since the submit that carry the test's subject: one to the
			// owner and one to the sender.
			string[] mails = Directory.GetFiles("/tmp/cylaria-mail").Where(f => File.GetLastWriteTime(f) >= before)
				.Select(f => File.ReadAllText(f)).Where(m => m.Contains("Subject: Question")).ToArray();
			Assert.Equal(2, mails.Length);
			Assert.Single(mails, m => m.Contains("To: owner@example.com"));
			string mail = mails.Single(m => m.Contains("To: ann@example.com"));
			// The body follows the first blank line and is base64 of UTF-8 text.
			string body = Encoding.UTF8.GetString(Convert.FromBase64String(mail.Substring(mail.IndexOf("\r\n\r\n") + 4).Trim()));
			Assert.Contains("<b>Mobile:</b> 0901", body);
			Assert.Contains("<b>Phone:</b> 0282", body);
			Assert.Contains("<b>E-mail:</b> ann@example.com", body);
		}

		/// <summary>
		/// Loads the upload form, attaches the file, then submits it with a description.
		/// </summary>
		private static string Upload(Site site, string fileName, byte[] content, string description)
		{
			string page = site.Get("/admin.aspx?domain=downloads&action=upload");
			site.Choose("file", fileName, content);
			return site.Submit(page, new Dictionary<string, string> { { "txtDescription", description } }, "btnSave");
		}

		[Fact]
		public void MembersShareFiles()
		{
			admin.Install("downloads", "downloads.xml");
			DataFactory.Execute("DELETE FROM Downloads");
			Site.EnsureUser("owner", false, DateTime.Now);
			Site owner = new Site();
			owner.SignIn("owner", "pw");

			// A .exe file and an empty file name are both refused.
			Assert.Contains("he thong chi cho phep upload", Upload(owner, "tool.exe", new byte[] { 1 }, "a program"));
			Assert.Contains("Ban phai chon file de upload", Upload(owner, "", new byte[0], "nothing"));
			byte[] zip = Encoding.ASCII.GetBytes("PK fake zip content");
			// The full Windows path is stored as the bare file name.
			Upload(owner, @"C:\docs\report.zip", zip, "The report");
			string id = Scalar("SELECT ID FROM Downloads WHERE Filename = 'report.zip'").ToString();
			Assert.Equal("owner", Scalar("SELECT Username FROM Downloads WHERE ID = @ID", new DataParameter("@ID", id)));
			// Ten older rows by admin, with old i dated i days ago.
			for (int i = 1; i <= 10; i++)
				DataFactory.Execute("INSERT INTO Downloads (ID, Filename, Description, Username, PostedDate, Downloads) VALUES (@ID, @F, '', 'admin', @D, 0)",
					new DataParameter[] { new DataParameter("@ID", "old" + i), new DataParameter("@F", "old" + i + ".zip"), new DataParameter("@D", DateTime.Now.AddDays(-i)) });

			string list = owner.Get("/admin.aspx?domain=downloads&action=list");
			// report.zip plus ten old files make 11 rows, newest first: page 1 holds report.zip
			// and old1 to old9, and old10 falls on page 2.
			Assert.True(list.IndexOf("report.zip") < list.IndexOf("old1.zip"));
			Assert.DoesNotContain("old10.zip", list);
			Assert.Contains("<a href=\"/admin.aspx?domain=downloads&action=list&ID=2\">2</a>", list);
			Assert.Contains("old10.zip", owner.Get("/admin.aspx?domain=downloads&action=list&ID=2"));
			// The owner gets an edit link only for their own file, while admin gets one for every
			// file.
			Assert.Contains("action=edit&amp;ID=" + id + "\">Edit</a>", list);
			Assert.DoesNotContain("action=edit&amp;ID=old1\"", list);
			Assert.Contains("action=edit&amp;ID=old1\"", admin.Get("/admin.aspx?domain=downloads&action=list"));

			string edit = owner.Get("/admin.aspx?domain=downloads&action=edit&ID=" + id);
			// The owner's edit page has no delete button.
			Assert.DoesNotContain("btnDelete", edit);
			owner.Submit(edit, new Dictionary<string, string> { { "txtDescription", "The final report" } }, "btnSave");
			Assert.Equal("The final report", Scalar("SELECT Description FROM Downloads WHERE ID = @ID", new DataParameter("@ID", id)));
			// Saving the edit form of admin's file as the owner leaves its description empty.
			owner.Submit(owner.Get("/admin.aspx?domain=downloads&action=edit&ID=old1"), new Dictionary<string, string> { { "txtDescription", "Mine now" } }, "btnSave");
			Assert.Equal("", Scalar("SELECT Description FROM Downloads WHERE ID = 'old1'"));

			HttpResponseMessage file = owner.Send(new HttpRequestMessage(HttpMethod.Get, Site.Root + "/downloads.ashx?id=" + id));
			// The handler returns the uploaded bytes with the file name in Content-Disposition and
			// raises the counter from 0 to 1.
			Assert.Equal(zip, file.Content.ReadAsByteArrayAsync().Result);
			Assert.Contains("Filename=\"report.zip\"", file.Content.Headers.GetValues("Content-Disposition").Single());
			Assert.Equal(1, Convert.ToInt32(Scalar("SELECT Downloads FROM Downloads WHERE ID = @ID", new DataParameter("@ID", id))));
			// An anonymous request gets a sign-in message instead of the file.
			Assert.Contains("Please sign in to download files.", new Site().Get("/downloads.ashx?id=" + id));

			admin.Submit(admin.Get("/admin.aspx?domain=downloads&action=edit&ID=" + id), new Dictionary<string, string>(), "btnDelete");
			Assert.Null(Scalar("SELECT ID FROM Downloads WHERE ID = @ID", new DataParameter("@ID", id)));
			// Deleting also removes the stored file, whose name starts with the id.
			Assert.Empty(Directory.GetFiles(Path.Combine(Site.Folder, "downloads"), id + "*"));
		}
	}
}
