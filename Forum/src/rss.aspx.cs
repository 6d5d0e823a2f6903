/*
 * Serves an RSS 2.0 feed as UTF-8 XML. Page_Load picks the feed by query string. tid gives the
 * newest replies of one topic, fid gives the newest topics of one forum, and neither gives the
 * most recently modified topics overall. Each builder writes the same channel header and loads up
 * to PAGESIZE rows from offset 0. It then appends items made by CreateItem, with absolute http
 * links to the desktop named in the topicdesk setting. Exceptions are swallowed without any output
 * about them.
 */
namespace Forum
{
	using System;
	using System.Data;
	using System.Xml;
	using cylaria.Core;

	public class RSS : System.Web.UI.Page
	{
		/// <summary>
		/// Feed length; every query asks LoadPage for offset 0 and this many rows.
		/// </summary>
		const int PAGESIZE = 30;

        private XmlElement CreateItem(XmlDocument doc, string link, string title, string desc, DateTime d)
        {
            XmlElement item = doc.CreateElement("item");

            // ToUniversalTime treats a DateTime of Unspecified kind as local time, so stored times
            // are taken to be in the server's zone.
            d = d.ToUniversalTime();
            // The day name is the first three letters of the DayOfWeek enum name, which does not
            // vary by culture. The rest uses the invariant culture, giving text such as "Mon, dd
            // MMM yyyy HH:mm:ss GMT" with English month abbreviations.
            string pubDate = d.DayOfWeek.ToString().Substring(0, 3) + ", " + d.ToString("dd MMM yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + " GMT";
            CommonFunction.AddNode(doc, item, "link", link);
            CommonFunction.AddNode(doc, item, "title", title);
            CommonFunction.AddNode(doc, item, "description", desc);
            CommonFunction.AddNode(doc, item, "pubDate", pubDate);

            return item;
        }

        /// <summary>
        /// Builds a forum's feed from its newest topics. Each item is titled "TopicName [Creator] -
        /// ForumName", links to its topic, and has an empty description.
        /// </summary>
        private XmlDocument GenDocForum(string forumID)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<rss version=\"2.0\"></rss>");
            
            //Tao dong header
            XmlDeclaration xmlDecl = doc.CreateXmlDeclaration("1.0", "utf-8", "yes");
            XmlElement root = doc.DocumentElement;
            // The XML declaration is inserted ahead of the root so that OuterXml begins with it.
            doc.InsertBefore(xmlDecl, root);

            XmlElement channel = doc.CreateElement("channel");
            root.AppendChild(channel);

            CommonFunction.AddNode(doc, channel, "title", PortalUtils.HostName);
            CommonFunction.AddNode(doc, channel, "link", "http://" + PortalUtils.HostName);
            CommonFunction.AddNode(doc, channel, "description", PortalUtils.HostName);
            CommonFunction.AddNode(doc, channel, "copyright", "Example Portal");
            CommonFunction.AddNode(doc, channel, "generator", "Example Portal Generator");

            string SQL = @"SELECT t.TopicID, t.TopicName, t.PostedDate, f.ForumName, t.Creator 
                        FROM FORUM_Forum f INNER JOIN FORUM_Topic t ON f.ForumID = t.ForumID 
                        WHERE (t.ForumID = @ForumID) ORDER BY t.PostedDate DESC";
            DataParameter p = new DataParameter("@ForumID", forumID);
            DataTable dt = DataFactory.LoadPage(SQL, 0, PAGESIZE, p);
            if (dt.Rows.Count > 0)
            {
                ModSettingController ctrl = new ModSettingController();
                string topicdesk = ctrl.Load(Utils.ModuleID, "topicdesk");
                // The forum name is fixed from the first row, since the query filters on one
                // forum; only the two tokens change per item.
                string pattern = "@@TopicName [@@UserName] - " + dt.Rows[0]["ForumName"].ToString();
                
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string link = "http://" + PortalUtils.HostName + UrlProvider.DesktopUrl(topicdesk, dt.Rows[i]["TopicID"].ToString());
                    string title = pattern.Replace("@@UserName", dt.Rows[i]["Creator"].ToString());                    
                    title = title.Replace("@@TopicName", dt.Rows[i]["TopicName"].ToString());
                    string desc = "";
                    DateTime d = Convert.ToDateTime(dt.Rows[i]["PostedDate"]);
                    XmlElement item = CreateItem(doc, link, title, desc, d);
                    channel.AppendChild(item);
                }
            }
            return doc;
        }

        /// <summary>
        /// Builds one topic's feed from its newest replies. Every item shares the same topic link
        /// and is titled "TopicName [UserName] - host", and the reply content passes through
        /// ToHtmlContent as the description.
        /// </summary>
        private XmlDocument GenDocTopic(int topicID)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<rss version=\"2.0\"></rss>");

            //Tao dong header
            XmlDeclaration xmlDecl = doc.CreateXmlDeclaration("1.0", "utf-8", "yes");
            XmlElement root = doc.DocumentElement;
            doc.InsertBefore(xmlDecl, root);

            XmlElement channel = doc.CreateElement("channel");
            root.AppendChild(channel);

            CommonFunction.AddNode(doc, channel, "title", PortalUtils.HostName);
            CommonFunction.AddNode(doc, channel, "link", "http://" + PortalUtils.HostName);
            CommonFunction.AddNode(doc, channel, "description", PortalUtils.HostName);
            CommonFunction.AddNode(doc, channel, "copyright", "Example Portal");
            CommonFunction.AddNode(doc, channel, "generator", "Example Portal Generator");

            string SQL = @"SELECT r.ReplyID, r.Content, r.UserName, r.PostedDate, t.TopicName 
                        FROM FORUM_Topic t INNER JOIN FORUM_Reply r ON t.TopicID = r.TopicID 
                        WHERE (r.TopicID = @TopicID) ORDER BY r.PostedDate DESC";
            DataParameter p = new DataParameter("@TopicID", topicID);
            DataTable dt = DataFactory.LoadPage(SQL, 0, PAGESIZE, p);
            if (dt.Rows.Count > 0)
            {
                ModSettingController ctrl = new ModSettingController();
                string topicdesk = ctrl.Load(Utils.ModuleID, "topicdesk");
                string link = "http://" + PortalUtils.HostName + UrlProvider.DesktopUrl(topicdesk, topicID.ToString());
                // The topic name comes from the first row because every reply here belongs to the
                // same topic; only @@UserName is replaced per item.
                string pattern = dt.Rows[0]["TopicName"].ToString() + " [@@UserName] - " + PortalUtils.HostName;

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string title = pattern.Replace("@@UserName", dt.Rows[i]["UserName"].ToString());
                    string desc = CommonFunction.ToHtmlContent( dt.Rows[i]["Content"].ToString() );
                    DateTime d = Convert.ToDateTime(dt.Rows[i]["PostedDate"]);
                    XmlElement item = CreateItem(doc, link, title, desc, d);
                    channel.AppendChild(item);
                }
            }
            return doc;
        }

        /// <summary>
        /// Lists the most recently modified topics across all forums. The items are ordered and
        /// dated by ModifyDate, titled "TopicName [Creator]", and have empty descriptions.
        /// </summary>
        private XmlDocument GenDocLatestReply()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<rss version=\"2.0\"></rss>");
            
            //Tao dong header
            XmlDeclaration xmlDecl = doc.CreateXmlDeclaration("1.0", "utf-8", "yes");
            XmlElement root = doc.DocumentElement;
            doc.InsertBefore(xmlDecl, root);

            XmlElement channel = doc.CreateElement("channel");
            root.AppendChild(channel);

            CommonFunction.AddNode(doc, channel, "title", PortalUtils.HostName);
            CommonFunction.AddNode(doc, channel, "link", "http://" + PortalUtils.HostName);
            CommonFunction.AddNode(doc, channel, "description", PortalUtils.HostName);
            CommonFunction.AddNode(doc, channel, "copyright", "Example Portal");
            CommonFunction.AddNode(doc, channel, "generator", "Example Portal Generator");

            string SQL = "SELECT TopicID, TopicName, ModifyDate, Creator FROM FORUM_Topic ORDER BY ModifyDate DESC";
            DataTable dt = DataFactory.LoadPage(SQL, 0, PAGESIZE);
            if (dt.Rows.Count > 0)
            {
                ModSettingController ctrl = new ModSettingController();
                string topicdesk = ctrl.Load(Utils.ModuleID, "topicdesk");
                string pattern = "@@TopicName [@@Creator]";
                
                for (int i = 0; i < dt.Rows.Count; i++)
                {                    
                    string link = "http://" + PortalUtils.HostName + UrlProvider.DesktopUrl(topicdesk, dt.Rows[i]["TopicID"].ToString());
                    string title = pattern.Replace("@@Creator", dt.Rows[i]["Creator"].ToString());
                    title = title.Replace("@@TopicName", dt.Rows[i]["TopicName"].ToString());
                    string desc = "";
                    DateTime d = Convert.ToDateTime(dt.Rows[i]["ModifyDate"]);
                    XmlElement item = CreateItem(doc, link, title, desc, d);
                    channel.AppendChild(item);
                }
                
            }            
            return doc;
        }

		protected void Page_Load(object sender, System.EventArgs e)
		{
            try
            {
                if (!this.Page.IsPostBack)
                {
                    XmlDocument doc = null;
                    // Request.QueryString matches keys case-insensitively, so "tid" and "tID" read
                    // the same value; when both tid and fid are present, tid takes precedence.
                    if (Request.QueryString["tid"] != null)
                    {
                        // A non-numeric tid makes Convert.ToInt32 throw; the empty catch swallows
                        // it and no XML is written.
                        int topicID = Convert.ToInt32(Request.QueryString["tID"]);
                        doc = GenDocTopic(topicID);
                    }
                    else if (Request.QueryString["fid"] != null)
                    {
                        // fid is not parsed here; it is bound as a string parameter of the forum
                        // query.
                        string forumID = Request.QueryString["fID"];
                        doc = GenDocForum(forumID);
                    }
                    else doc = GenDocLatestReply();

                    //Thuc hien Response
                    Response.ContentType = "text/xml";
                    // UTF-8 output matches the utf-8 named in the XML declaration.
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.Write(doc.OuterXml);
                }
            }
            catch (Exception) {}
		}
	}
}
