// Stand-in for the FreeTextBox rich text editor, which is not available here: a plain
// multi-line text box with the members the DocumentHtml module uses.
using System.Web.UI.WebControls;

namespace FreeTextBoxControls
{
	public class FreeTextBox : TextBox
	{
		public FreeTextBox()
		{
			TextMode = TextBoxMode.MultiLine;
			Rows = 15;
			Columns = 80;
		}
	}
}
