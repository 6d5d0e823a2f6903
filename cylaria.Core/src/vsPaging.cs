using System.Web.UI;

namespace vs.Paging
{
	/// <summary>
	/// Links to the pages of a list. In a URL format "@@page" stands for the 1-based page number.
	/// </summary>
	public class vsPaging : Control
	{
		private string html
		{
			get { return (string)ViewState["html"] ?? ""; }
			set { ViewState["html"] = value; }
		}

		public bool IsPostBack
		{
			get { return Page != null && Page.IsPostBack; }
		}

		private string Links(int pageCount, int currentIndex, string urlFormat)
		{
			string links = "";
			for (int i = 1; i <= pageCount; i++)
			{
				if (i - 1 == currentIndex) links += "<b>" + i + "</b> ";
				else links += "<a href=\"" + urlFormat.Replace("@@page", i.ToString()) + "\">" + i + "</a> ";
			}
			return links.TrimEnd();
		}

		/// <summary>
		/// Shows links to pages 1..pageCount; the current page (0-based index) is not a link.
		/// </summary>
		public void showing(int pageCount, int currentIndex, string urlFormat)
		{
			html = Links(pageCount, currentIndex, urlFormat);
		}

		/// <summary>
		/// Links to every page, as HTML text.
		/// </summary>
		public string ListPage(int pageCount, string urlFormat)
		{
			return Links(pageCount, -1, urlFormat);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write(html);
		}
	}
}
