/*
 * Calls the forum's editor helper and text formatter directly, without HTTP. It checks the script
 * and button lists the editor inserts, and how ToHtmlContent turns BBCode, line breaks and smilies
 * into HTML.
 */
using cylaria.Core;
using Forum;
using Xunit;

namespace cylaria.Tests
{
	/// <summary>
	/// What the forum's editor buttons and smilies insert, and how a post shows it.
	/// </summary>
	public class ForumTextTests
	{
		[Fact]
		public void EditorButtonsAndSmiliesRenderInPosts()
		{
			SmileController sc = new SmileController();
			Assert.Contains("getElementById('txtContent')", sc.js_insert_editor("txtContent"));
			Assert.Contains("'[' + tag + '][/' + tag + ']'", sc.js_insert_editor("txtContent"));
			foreach (string tag in new string[] { "b", "i", "u", "quote", "img" })
				Assert.Contains("vs_insert_editor('" + tag + "')", sc.list_images_editor());
			Assert.Contains("vs_insert_smilie(':D')", sc.list_images_smilies());
			Assert.Contains("/images/smilies/biggrin.gif", sc.list_images_smilies());

			Assert.Equal("<b>bold</b> <i>it</i> <u>un</u>", CommonFunction.ToHtmlContent("[b]bold[/b] [i]it[/i] [u]un[/u]"));
			// Both CRLF and LF line ends become br tags.
			Assert.Equal("one<br>two<br>three", CommonFunction.ToHtmlContent("one\r\ntwo\nthree"));
			// Nested quote tags produce nested quote blocks.
			Assert.Equal("<div class=\"quote\"><div class=\"quote\">a</div>b</div>", CommonFunction.ToHtmlContent("[quote][quote]a[/quote]b[/quote]"));
			Assert.Equal("<img src=\"/upload/x.jpg\" border=\"0\">", CommonFunction.ToHtmlContent("[img]/upload/x.jpg[/img]"));
			// An img URL containing a quote is left as the raw tag, as is an unclosed bold tag
			// below.
			Assert.Equal("[img]x\" onerror=\"y[/img]", CommonFunction.ToHtmlContent("[img]x\" onerror=\"y[/img]"));
			Assert.Equal("hi <img src=\"/images/smilies/smile.gif\" border=\"0\">", CommonFunction.ToHtmlContent("hi :)"));
			// Entities already in the text pass through unchanged, while ";)" still becomes a
			// smiley.
			Assert.Equal("(see &lt;a&gt;) <img src=\"/images/smilies/wink.gif\" border=\"0\">", CommonFunction.ToHtmlContent("(see &lt;a&gt;) ;)"));
			Assert.Equal("[b]open", CommonFunction.ToHtmlContent("[b]open"));
		}
	}
}
