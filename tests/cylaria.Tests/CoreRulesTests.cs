/*
 * Checks the helpers of cylaria.Core and the pager that need no database: URL building and
 * rewriting, page links, key validation, folding Vietnamese to ASCII, file name parts, prefix
 * removal from DataCache and LIKE escaping. Each test calls the static helper and compares its
 * output.
 */
using System.Web;
using cylaria.Core;
using vs.Paging;
using Xunit;

namespace cylaria.Tests
{
	/// <summary>
	/// The rules of the Core helpers that need no database.
	/// </summary>
	public class CoreRulesTests
	{
		[Fact]
		public void DesktopAndAdminUrls()
		{
			Assert.Equal("/default.aspx", UrlProvider.HomeUrl);
			Assert.Equal("/desktop/Home.aspx", UrlProvider.DesktopUrl("Home"));
			Assert.Equal("/desktop/Forum/VSPForum.aspx", UrlProvider.DesktopUrl("Forum", "VSPForum"));
			Assert.Equal("/desktop/Topic/12/@@page.aspx", UrlProvider.DesktopUrl("Topic", "12", "@@page"));
			Assert.Equal("/admin.aspx?domain=user&action=login", UrlProvider.AdminUrl("user", "login"));
			Assert.Equal("/admin.aspx?domain=fr_member&action=info&ID=bob", UrlProvider.AdminUrl("fr_member", "info", "bob"));
		}

		[Fact]
		public void DesktopUrlsAreRewrittenToDefaultPage()
		{
			// Segments after /desktop/, matched in any case, become desktop, ID and catID in that
			// order, form-encoded (space as +, & as %26), followed by the original query. Other
			// paths, /Desktops/ and more than three segments give null.
			Assert.Equal("desktop=Home", UrlRewriter.Rewrite("/desktop/Home.aspx", ""));
			Assert.Equal("desktop=Topic&ID=12_Hello&catID=3&w=x", UrlRewriter.Rewrite("/Desktop/Topic/12_Hello/3.aspx", "w=x"));
			Assert.Equal("desktop=My+Desk&ID=a%26b", UrlRewriter.Rewrite("/desktop/My Desk/a&b.aspx", ""));
			Assert.Null(UrlRewriter.Rewrite("/default.aspx", ""));
			Assert.Null(UrlRewriter.Rewrite("/Desktops/DocumentHtml/DocumentHtml.ascx", ""));
			Assert.Null(UrlRewriter.Rewrite("/desktop/a/b/c/d.aspx", ""));
		}

		[Fact]
		public void PagingLinksAllButTheCurrentPage()
		{
			vsPaging pager = new vsPaging();
			// The current page index is zero-based, so 1 shows page 2 in bold and links the
			// others. ListPage links every page, putting the number where @@page stands.
			Assert.Equal("<a href=\"/p/1.aspx\">1</a> <b>2</b> <a href=\"/p/3.aspx\">3</a>", Render(pager, 3, 1, "/p/@@page.aspx"));
			Assert.Equal("<a href=\"?pg=1\">1</a> <a href=\"?pg=2\">2</a>", pager.ListPage(2, "?pg=@@page"));
		}

		private static string Render(vsPaging pager, int count, int current, string format)
		{
			pager.showing(count, current, format);
			System.IO.StringWriter sw = new System.IO.StringWriter();
			pager.RenderControl(new System.Web.UI.HtmlTextWriter(sw));
			return sw.ToString();
		}

		[Fact]
		public void KeysAreLettersDigitsDashAndUnderscore()
		{
			// Letters, digits, dash and underscore only; empty text and letters with diacritics
			// fail.
			Assert.True(CommonFunction.validate_key("admin_01-x"));
			Assert.False(CommonFunction.validate_key("two words"));
			Assert.False(CommonFunction.validate_key(""));
			Assert.False(CommonFunction.validate_key("tên"));
		}

		[Fact]
		public void VietnameseTextToAscii()
		{
			// Drops the diacritics, turns đ and Đ into d and D, and keeps the case.
			Assert.Equal("Dien dan Viet Nam", CommonFunction.ascii("Diễn đàn Việt Nam"));
			Assert.Equal("DUONG uong", CommonFunction.ascii("ĐƯỜNG ướng"));
		}

		[Fact]
		public void FileNamesFromWindowsAndLinuxPaths()
		{
			// The name after the last separator comes back even for forward slashes when a
			// backslash is passed. The extension is the text after the last dot, empty when there
			// is none.
			Assert.Equal("report.zip", ImageLib.GetFileName(@"C:\Users\me\report.zip", '\\'));
			Assert.Equal("report.zip", ImageLib.GetFileName("/home/me/report.zip", '\\'));
			Assert.Equal("report.zip", ImageLib.GetFileName("report.zip", '\\'));
			Assert.Equal("zip", ImageLib.GetExtension("a.tar.zip"));
			Assert.Equal("", ImageLib.GetExtension("README"));
		}

		[Fact]
		public void ResetPrefixRemovesOnlyThosekeys()
		{
			DataCache.SetCache("replylist_1_0", "a");
			DataCache.SetCache("replylist_2_0", "b");
			DataCache.SetCache("topiclist_1", "c");
			// A key set with a null value is not listed afterwards.
			DataCache.SetCache("nothing", null);
			DataCache.ResetPrefix("replylist");
			Assert.Null(DataCache.GetCache("replylist_1_0"));
			Assert.Null(DataCache.GetCache("replylist_2_0"));
			Assert.Equal("c", DataCache.GetCache("topiclist_1"));
			Assert.DoesNotContain("nothing", DataCache.CacheKeyList().ToArray());
		}

		[Fact]
		public void LikeTextIsEscaped()
		{
			// % and _ are wrapped in brackets, [ becomes [[] and a quote is doubled, so LIKE reads
			// them as text.
			Assert.Equal("50[%] o''clock a[[]b[_]", DataFactory.NormalizeLikeString("50% o'clock a[b_"));
		}
	}
}
