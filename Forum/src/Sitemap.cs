/*
 * Serves an XML sitemap built from forum data in the database. Page_Load, on a first request, sets
 * a UTF-8 XML response and writes the string from GenSitemap. GenSitemap reads two module settings
 * that name the desktop pages for topics and forums, then creates an empty urlset document.
 * GenSitemapTopic and GenSitemapForum then append one url entry per row to that document's root.
 * Both helpers share the document and take the root's namespace from it, so it must be created
 * before either of them runs.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using System.Web;

namespace Forum
{
	public class Sitemap : System.Web.UI.Page
	{
		/// <summary>
		/// 50000 matches the sitemap protocol's limit on URLs per file, and each of the two queries
		/// is given this bound on its own.
		/// </summary>
		private const int MAXURL = 50000;
		private void GenSitemapTopic(XmlDocument doc, string topicdesk)
		{
			// Sorting by ModifyDate descending puts the most recently changed topics first in the
			// sitemap.
			string sqlSelect = "select TopicID, ModifyDate from Forum_Topic order by ModifyDate DESC";
			DataTable tbTopic = cylaria.Core.DataFactory.LoadPage(sqlSelect, 0, MAXURL);
			XmlElement xmlroot = doc.DocumentElement;
			
			for (int i=0; i < tbTopic.Rows.Count; i++)
			{
				string topicUrl = "http://" + cylaria.Core.PortalUtils.SiteName + cylaria.Core.UrlProvider.DesktopUrl(topicdesk, tbTopic.Rows[i]["TopicID"].ToString());
				// Creating each element in the root's namespace keeps the serializer from writing
				// an empty xmlns on every url entry.
				XmlElement item = doc.CreateElement("url", xmlroot.NamespaceURI);
				cylaria.Core.CommonFunction.AddNode(doc, item, "loc", topicUrl);
				cylaria.Core.CommonFunction.AddNode(doc, item, "lastmod", Convert.ToDateTime(tbTopic.Rows[i]["ModifyDate"]).ToString("yyyy-MM-dd"));
				cylaria.Core.CommonFunction.AddNode(doc, item, "changefreq", "daily");
				cylaria.Core.CommonFunction.AddNode(doc, item, "priority", "0.8");
				xmlroot.AppendChild(item);
			}		
		}

		private void GenSitemapForum(XmlDocument doc, string forumdesk)
		{
			string sqlSelect = "select * from Forum_Forum";
			DataTable tbForum = cylaria.Core.DataFactory.LoadPage(sqlSelect, 0, MAXURL);
			XmlElement xmlroot = doc.DocumentElement;
			
			for (int i=0; i < tbForum.Rows.Count; i++)
			{
				string forumUrl = "http://" + cylaria.Core.PortalUtils.SiteName + cylaria.Core.UrlProvider.DesktopUrl(forumdesk, tbForum.Rows[i]["ForumID"].ToString());
				XmlElement item = doc.CreateElement("url", xmlroot.NamespaceURI);
				cylaria.Core.CommonFunction.AddNode(doc, item, "loc", forumUrl);
				// No date from the forum query is used, so lastmod is today's date on every
				// request.
				cylaria.Core.CommonFunction.AddNode(doc, item, "lastmod", DateTime.Now.ToString("yyyy-MM-dd"));
				cylaria.Core.CommonFunction.AddNode(doc, item, "changefreq", "daily");
				cylaria.Core.CommonFunction.AddNode(doc, item, "priority", "0.8");
				xmlroot.AppendChild(item);
			}
		}

		private string GenSitemap()
		{
			cylaria.Core.ModSettingController ms = new cylaria.Core.ModSettingController();
			string forumdesk = ms.Load("Forum", "forumdesk");
			string topicdesk = ms.Load("Forum", "topicdesk");

			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<urlset xmlns=\"http://www.sitemaps.org/schemas/sitemap/0.9\"></urlset>");

			GenSitemapTopic(doc, topicdesk);
			GenSitemapForum(doc,forumdesk);
			
			// A document loaded from a string that has no declaration has none in OuterXml, so the
			// declaration is prepended here.
			return "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>" + doc.OuterXml;
		}

		protected void Page_Load(object sender, System.EventArgs e)
		{
			try
			{
				if (!Page.IsPostBack)
				{
					Response.ContentType = "text/xml";
					Response.ContentEncoding = System.Text.Encoding.UTF8;
					
					string xml = GenSitemap();
					
					Response.Write(xml);
				}
			}
			catch(Exception ex)
			{
				// On failure only the exception message is written, and the response may already
				// be marked text/xml.
				Response.Write(ex.Message);
			}
		}
	}
}
