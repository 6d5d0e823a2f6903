using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace cylaria.Core
{
	/// <summary>
	/// A form that posts back to the URL the browser asked for, so that a rewritten desktop URL
	/// stays as it is after a postback.
	/// </summary>
	public class vsHtmlForm : HtmlForm
	{
		protected override void RenderAttributes(HtmlTextWriter writer)
		{
			Action = Context.Request.RawUrl;
			base.RenderAttributes(writer);
		}
	}
}
