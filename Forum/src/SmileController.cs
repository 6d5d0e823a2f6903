/*
 * Builds the HTML a page needs around one forum text box: two script blocks that define
 * vs_insert_smilie and vs_insert_editor, which append text to the box found by its client ID, and
 * rows of clickable images whose onclick handlers only name those functions, so a page must emit
 * each script along with its image list.
 */
using System;
using cylaria.Core;

namespace Forum
{
	/// <summary>
	/// The smilies and the editor buttons of the forum's text boxes: a script that inserts into
	/// the box, and the images that call it.
	/// </summary>
	public class SmileController
	{
		/// <summary>
		/// The editor buttons in display order; each tag also names its image,
		/// images/editor/&lt;tag&gt;.gif, and the empty pair it inserts, so "b" gives [b][/b].
		/// </summary>
		private static readonly string[] EditorTags = { "b", "i", "u", "quote", "img" };

		public string js_insert_smilie(string textBoxClientID)
		{
			return "<script type=\"text/javascript\">\r\nfunction vs_insert_smilie(code) {\r\n" +
				"var box = document.getElementById('" + textBoxClientID + "');\r\n" +
				"box.value += ' ' + code + ' '; box.focus();\r\n}\r\n</script>\r\n";
		}

		public string list_images_smilies()
		{
			string html = "";
			// GetLength(0) counts the rows of the code/file table; column 0 is the code inserted
			// and shown as the tooltip, column 1 is the image file.
			for (int i = 0; i < CommonFunction.Smilies.GetLength(0); i++)
			{
				html += "<img src=\"" + UrlProvider.RootFolder + "/images/smilies/" + CommonFunction.Smilies[i, 1] +
					"\" alt=\"" + CommonFunction.Smilies[i, 0] + "\" title=\"" + CommonFunction.Smilies[i, 0] +
					"\" style=\"cursor:pointer\" onclick=\"vs_insert_smilie('" + CommonFunction.Smilies[i, 0] + "')\"> ";
			}
			return html;
		}

		public string js_insert_editor(string textBoxClientID)
		{
			return "<script type=\"text/javascript\">\r\nfunction vs_insert_editor(tag) {\r\n" +
				"var box = document.getElementById('" + textBoxClientID + "');\r\n" +
				"box.value += '[' + tag + '][/' + tag + ']'; box.focus();\r\n}\r\n</script>\r\n";
		}

		public string list_images_editor()
		{
			string html = "";
			foreach (string tag in EditorTags)
			{
				html += "<img src=\"" + UrlProvider.RootFolder + "/images/editor/" + tag + ".gif\" alt=\"[" + tag +
					"]\" title=\"[" + tag + "]\" style=\"cursor:pointer\" onclick=\"vs_insert_editor('" + tag + "')\"> ";
			}
			return html;
		}
	}
}
