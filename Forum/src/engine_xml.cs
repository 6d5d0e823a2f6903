/*
 * Builds the XmlDocument trees that the forum pages transform with XSL: the category and forum
 * home view, the admin category list, paged topic lists for one forum or the whole site, and paged
 * replies of one topic. Each builder runs parameterized queries through DataFactory and adds one
 * element per row with CommonFunction.AddNode. Data values sit next to links that UrlProvider
 * makes from the desktop names the caller passes. Topic links carry the topic ID plus the ToVN
 * slug of the title. Reply pages built for anonymous visitors go through DataCache under keys
 * built from REPLY_LIST_CACHE_PREFIX, so code that adds replies has to clear that prefix.
 */
using System;
using System.Data;
using cylaria.Core;
using cylaria.Authentication;
using vs.Paging;
using System.Xml;
using System.Web;

namespace Forum
{
	internal class engine_xml
	{
        /// <summary>
        /// Key prefix for cached reply pages. GetCacheName_ReplyList builds its keys from it, and
        /// topic_show resets every key under it after a reply is posted.
        /// </summary>
        public const string REPLY_LIST_CACHE_PREFIX = "replylist";
        /// <summary>
        /// Prefix for topic-list keys, which GetCacheName_TopicList builds and
        /// RemoveCache_TopicList removes.
        /// </summary>
        public const string TOPIC_LIST_CACHE_PREFIX = "topiclist";        

        public engine_xml()
        {

        }

        #region Home.aspx

        /// <summary>
        /// Builds one Forum element from a FORUM_Forum row: link, name, description and counters,
        /// plus details of the forum's most recent reply when there is one. The query joins topics,
        /// replies and USR_Users, orders by PostedDate descending and takes one row from offset 0.
        /// It therefore yields the newest reply whose poster exists in USR_Users, and the topic
        /// fields come from that reply's topic. With no such reply the TopicName to TopicView nodes
        /// are left out of the element.
        /// </summary>
        private XmlElement ForumXML(DataRow row, string forumdesk, string topicdesk, XmlDocument doc)
        {
            string forumID = row["ForumID"].ToString();
            XmlElement forum = doc.CreateElement("Forum");

            string forum_url = UrlProvider.DesktopUrl(forumdesk, forumID);            
            CommonFunction.AddNode(doc, forum, "link", forum_url);
            CommonFunction.AddNode(doc, forum, "Name", row["ForumName"].ToString());
            CommonFunction.AddNode(doc, forum, "Description", row["Description"].ToString());
            CommonFunction.AddNode(doc, forum, "TotalTopic", row["TotalTopic"].ToString());
            CommonFunction.AddNode(doc, forum, "TotalView", row["TotalView"].ToString());
            CommonFunction.AddNode(doc, forum, "TotalReply", row["TotalReply"].ToString());

            string cm = "SELECT T.TopicID, T.TopicName, T.TotalView,  U.UserName, R.PostedDate " +
                                " FROM FORUM_Topic T INNER JOIN  FORUM_Reply R ON T.TopicID = R.TopicID INNER JOIN " +
                                "  USR_Users U ON R.UserName = U.UserName " +
                                " WHERE (T.ForumID = @ForumID) " +
                                " ORDER BY R.PostedDate DESC";
            cylaria.Core.DataParameter p1 = new cylaria.Core.DataParameter("@ForumID", forumID);
            DataTable dt = DataFactory.LoadPage(cm, 0, 1, p1);
            if (dt.Rows.Count > 0)
            {
                // The member link points at the poster of that latest reply. The topic link uses
                // the same ID_slug form as GenListTopic.
                String user_url = UrlProvider.AdminUrl("fr_member", "info", dt.Rows[0]["UserName"].ToString());            
                string vn = ToVN(dt.Rows[0]["TopicName"].ToString());
                String topic_url = UrlProvider.DesktopUrl(topicdesk, dt.Rows[0]["TopicID"].ToString() + "_" + vn);

                CommonFunction.AddNode(doc, forum, "TopicName", dt.Rows[0]["TopicName"].ToString());
                CommonFunction.AddNode(doc, forum, "topic_url", topic_url);
                CommonFunction.AddNode(doc, forum, "UserName", dt.Rows[0]["UserName"].ToString());
                CommonFunction.AddNode(doc, forum, "mem_url", user_url);
                DateTime dtime = Convert.ToDateTime(dt.Rows[0]["PostedDate"]);
                CommonFunction.AddNode(doc, forum, "PostedDate", CommonFunction.ToDateString(dtime, "dd-MM-yy HH:mm"));
                CommonFunction.AddNode(doc, forum, "TopicView", dt.Rows[0]["TotalView"].ToString());
            }
           
            return forum;
        }

        /// <summary>
        /// Loads every forum of one category in OrderIndex order and appends a Forum element for
        /// each. A category with no forums still yields a Category holding only CatName. Each forum
        /// costs one extra query inside ForumXML.
        /// </summary>
        private XmlElement CategoryXML(String catID, string catName, string forumdesk, string topicdesk, XmlDocument doc)
        {
            string cm = "SELECT * FROM FORUM_Forum WHERE CategoryID=@CategoryID ORDER BY OrderIndex";
            DataParameter p1 = new DataParameter("@CategoryID", catID);
            DataTable dt = DataFactory.SelectTable(cm, p1);

            XmlElement category = doc.CreateElement("Category");                
            CommonFunction.AddNode(doc, category, "CatName", catName);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                XmlElement forum = ForumXML(dt.Rows[i], forumdesk, topicdesk, doc);
                category.AppendChild(forum);
            }

            return category;
        }

		/// <summary>
		/// Entry point for the home page. It adds one Category element per FORUM_Category row, in
		/// OrderIndex order, each filled by CategoryXML, under a forum_home root. forumdesk and
		/// topicdesk are passed through to UrlProvider for the forum and topic links.
		/// </summary>
		public XmlDocument HomeXML(string forumdesk, string topicdesk)
		{
			XmlDocument doc = new XmlDocument();
            XmlElement root = CommonFunction.LoadRootNode(doc, "<forum_home></forum_home>");

			DataTable dt = DataFactory.SelectTable("SELECT * FROM FORUM_Category ORDER BY OrderIndex");

			for (int i=0; i<dt.Rows.Count; i++)
			{
                XmlElement category = CategoryXML(dt.Rows[i]["CategoryID"].ToString(),
                    dt.Rows[i]["CategoryName"].ToString(), forumdesk, topicdesk, doc);
                
                root.AppendChild(category);
			}

			return doc;
		}

		#endregion
		
		#region Admin.aspx

        /// <summary>
        /// Admin counterpart of CategoryXML. It adds show, edit and new-forum admin links for the
        /// category, and the new-forum link carries the category ID. It then adds one Forum element
        /// per forum with its OrderIndex, a public desktop link and an admin edit link. Unlike
        /// ForumXML, it runs no per-forum reply query.
        /// </summary>
        public XmlElement CategoryAdminXML(String catID, string catName, XmlDocument doc, string forumdesk)
        {
            XmlElement category = doc.CreateElement("Category");
            string url_show = UrlProvider.AdminUrl("fr_category", "show", catID);
            string url_edit = UrlProvider.AdminUrl("fr_category", "edit", catID);
            string url_new = UrlProvider.AdminUrl("fr_forum", "new", catID); 

            CommonFunction.AddNode(doc, category, "CatName", catName);
            
            CommonFunction.AddNode(doc, category, "link", url_show);
            CommonFunction.AddNode(doc, category, "edit_link", url_edit);
            CommonFunction.AddNode(doc, category, "new_link", url_new);

            string sql = "SELECT OrderIndex, ForumID, ForumName FROM FORUM_Forum WHERE CategoryID=@CategoryID ORDER BY OrderIndex";
            DataParameter p1 = new DataParameter("@CategoryID", catID);
            DataTable dt = DataFactory.SelectTable(sql, p1);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string url_forum_show, url_forum_edit;

                XmlElement forum = doc.CreateElement("Forum");
                url_forum_show = UrlProvider.DesktopUrl(forumdesk, dt.Rows[i]["ForumID"].ToString());
                url_forum_edit = UrlProvider.AdminUrl("fr_forum", "edit", dt.Rows[i]["ForumID"].ToString());

                CommonFunction.AddNode(doc, forum, "OrderIndex", dt.Rows[i]["OrderIndex"].ToString());
                CommonFunction.AddNode(doc, forum, "Name", dt.Rows[i]["ForumName"].ToString());

                CommonFunction.AddNode(doc, forum, "link", url_forum_show);
                CommonFunction.AddNode(doc, forum, "edit_link", url_forum_edit);
                category.AppendChild(forum);
            }

            return category;
        }

		/// <summary>
		/// Builds the forum_admin document from all categories in OrderIndex order, handing each
		/// one to CategoryAdminXML.
		/// </summary>
		public XmlDocument AdminXML(string forumdesk)
		{
			XmlDocument doc = new XmlDocument();
            XmlElement root = CommonFunction.LoadRootNode(doc, "<forum_admin></forum_admin>");

			DataTable dt = DataFactory.SelectTable("SELECT * FROM FORUM_Category ORDER BY OrderIndex");

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                XmlElement category = CategoryAdminXML(dt.Rows[i]["CategoryID"].ToString(),
                                        dt.Rows[i]["CategoryName"].ToString(), doc, forumdesk);
                root.AppendChild(category);
            }

			return doc;
		}
		#endregion
		
		#region Show.aspx
        
        /// <summary>
        /// Returns how many reply pages a topic has by rounding the reply count up to whole pages
        /// of engine_forum.REPLY_PER_PAGE. With a page size of 10, 25 replies give 25 / 10 = 2, and
        /// since 2 * 10 &lt; 25 the result becomes 3. A topic with no replies gives 0, as does a
        /// null scalar.
        /// </summary>
        public int CountPageTopic(int topicID)
		{
            int pageSize = engine_forum.REPLY_PER_PAGE;
            string sql = "SELECT Count(ReplyID) FROM FORUM_Reply WHERE TopicID=@TopicID";
            DataParameter p1 = new DataParameter("@TopicID", topicID);
            
			object objNum = DataFactory.ExecuteScalar(sql, p1);
			if ( objNum != null )
			{
			    int totalCount = Convert.ToInt32(objNum);

                int pageNum = totalCount / pageSize;
			    if (pageNum*pageSize < totalCount) pageNum++;

				return pageNum;
			}
			else
				return 0;
		}


		/// <summary>
		/// Builds one page of a forum's topic list. pg is zero-based, so pg 2 starts at row 2 *
		/// TOPIC_PER_PAGE. Topics flagged AlwayTop sort ahead of the rest, and each group is
		/// ordered newest-modified first. The forum ID is added as an FID node after the topic
		/// rows.
		/// </summary>
		public XmlDocument ShowForumXML(string forumID, int pg, bool isadmin, string topicdesk)
		{
			int startIndex = pg*engine_forum.TOPIC_PER_PAGE;

            string cm = "SELECT * FROM FORUM_Topic " +
                        " WHERE (ForumID = @ForumID) " +
                        " ORDER BY AlwayTop DESC, ModifyDate DESC"; 
            DataParameter p1 = new DataParameter("@ForumID", forumID);
            DataTable dt = DataFactory.LoadPage(cm, startIndex, engine_forum.TOPIC_PER_PAGE, p1);

			XmlDocument doc = GenListTopic(dt, isadmin, topicdesk);
            
            CommonFunction.AddNode(doc, doc.DocumentElement, "FID", forumID);
            return doc;
		}

		/// <summary>
		/// Makes the URL slug that follows the topic ID. The title goes through
		/// CommonFunction.ascii, spaces become underscores, then each character listed in str is
		/// removed. Underscores are not in the list and survive, so if the ascii call leaves "C#
		/// tips, part 2" unchanged, the slug is "C_tips_part_2".
		/// </summary>
		public static string ToVN(string tieude)
		{
			string	vnstr = CommonFunction.ascii (tieude).Replace(" ","_");
			string str = "~!@#$%^&*()+<>?:\"{}|`-=[];',./\\";
			char[] chars = str.ToCharArray();
			for (int i=0;i<chars.Length;i++)
				vnstr= vnstr.Replace(chars[i].ToString(),"");
			return vnstr;
		}		
		     
        private void ListPageTopic(int totalreply, XmlDocument doc, XmlElement topic, string formatListPage)
        {
            int pageNum = totalreply / engine_forum.REPLY_PER_PAGE;
            if (pageNum * engine_forum.REPLY_PER_PAGE < totalreply) pageNum++;
	        
			if (pageNum > 1)
			{
			    vsPaging p = new vsPaging();
				string list_html = p.ListPage(pageNum,formatListPage);
                CommonFunction.AddNode(doc, topic, "ListPage", list_html);
			}
        }
       
        /// <summary>
        /// Shared by ShowForumXML and LastestTopicXML to turn topic rows into Topic elements under
        /// a forum_show root. Each row needs the TopicID, TopicName, TotalView, TotalReply,
        /// Creator, ModifyUser, AlwayTop, PostedDate and ModifyDate columns. A DBNull in the flag,
        /// reply count or date columns makes the Convert calls throw.
        /// </summary>
        private XmlDocument GenListTopic(DataTable dt, bool isadmin, string topicdesk)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = CommonFunction.LoadRootNode(doc, "<forum_show></forum_show>");

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                XmlElement topic = doc.CreateElement("Topic");
                
                string tid = dt.Rows[i]["TopicID"].ToString();                
                string vn = ToVN(dt.Rows[i]["TopicName"].ToString());                
                string topic_url = UrlProvider.DesktopUrl(topicdesk,
                        tid + "_" + vn);
                
                string creator_url = UrlProvider.AdminUrl("fr_member", "info", 
                        dt.Rows[i]["Creator"].ToString());
                string modify_url = UrlProvider.AdminUrl("fr_member", "info", 
                        dt.Rows[i]["ModifyUser"].ToString());                

                Boolean alwaytop = Convert.ToBoolean(dt.Rows[i]["AlwayTop"]);
                
                int totalreply = Convert.ToInt32(dt.Rows[i]["TotalReply"]);
                                    
                CommonFunction.AddNode(doc, topic, "link", topic_url);                
                CommonFunction.AddNode(doc, topic, "TopicName", dt.Rows[i]["TopicName"].ToString());
                CommonFunction.AddNode(doc, topic, "TotalView", dt.Rows[i]["TotalView"].ToString());
                CommonFunction.AddNode(doc, topic, "TotalReply", dt.Rows[i]["TotalReply"].ToString());
                CommonFunction.AddNode(doc, topic, "Creator", dt.Rows[i]["Creator"].ToString());
                CommonFunction.AddNode(doc, topic, "link_creator", creator_url);
                CommonFunction.AddNode(doc, topic, "PostedDate", 
                    CommonFunction.ToDateString(Convert.ToDateTime(dt.Rows[i]["PostedDate"]), "dd-MM-yy HH:mm"));
                CommonFunction.AddNode(doc, topic, "ModifyUser", dt.Rows[i]["ModifyUser"].ToString());
                CommonFunction.AddNode(doc, topic, "link_modify", modify_url);
                CommonFunction.AddNode(doc, topic, "ModifyDate", 
                    CommonFunction.ToDateString(Convert.ToDateTime(dt.Rows[i]["ModifyDate"]), "dd-MM-yy HH:mm"));  

                // The AlwayTop node is written only for pinned topics; for all other topics it is
                // absent rather than "0".
                if (alwaytop)
                    CommonFunction.AddNode(doc, topic, "AlwayTop", "1");

                // The page-link format uses the bare topic ID, without the slug.
                ListPageTopic(totalreply, doc, topic, UrlProvider.DesktopUrl(topicdesk, tid, "@@page"));

                // Admin edit links are added only when the caller passes isadmin; LastestTopicXML
                // always passes false.
                if (isadmin)
                {
                    string admin_url = UrlProvider.AdminUrl("fr_topic", "edit", tid);
                    CommonFunction.AddNode(doc, topic, "url_admin", admin_url);
                }

                // Rows where CommonFunction.mod(i, 2) is 0 get odd=true, starting with the first
                // row at i = 0, so every other row is marked.
                if (CommonFunction.mod(i, 2) == 0)
                    CommonFunction.AddNode(doc, topic, "odd", "true");

                root.AppendChild(topic);         
            }

            return doc;
        }	
		
        /// <summary>
        /// Site-wide list of the ten most recently modified topics across all forums, built by
        /// GenListTopic without admin links.
        /// </summary>
        public XmlDocument LastestTopicXML(string topicdesk)
		{
            string cm = "SELECT * FROM FORUM_Topic ORDER BY ModifyDate DESC";
			DataTable dt = DataFactory.LoadPage(cm, 0, 10);		

            XmlDocument doc = GenListTopic(dt, false, topicdesk);         
            return doc;
		}		

		#endregion
		
		#region Topic Show;

        /// <summary>
        /// Builds one page of a topic's replies under a topic_show root, oldest first; pg is
        /// zero-based. Each Reply carries the content as HTML, dates with seconds, the poster's
        /// profile fields and links. url_quote appears only for signed-in users, and url_edit only
        /// for moderators or the reply's own author, so the result depends on who is viewing.
        /// </summary>
        public XmlDocument ShowTopicXML(int topicID,int pg, bool ismod)
		{    
            XmlDocument doc = new XmlDocument();
            XmlElement root = CommonFunction.LoadRootNode(doc, "<topic_show></topic_show>");

            CommonFunction.AddNode(doc, root, "TID", topicID.ToString());

            //CREATE PAGING
            int pageSize = engine_forum.REPLY_PER_PAGE;
            int startIndex = pg*pageSize;

            //Replylist	cache		
            string cacheName = GetCacheName_ReplyList(topicID,pg);
            // Only anonymous visitors read the cache, because signed-in viewers get per-user quote
            // and edit links. The key is per topic and page: topic 42, page 0 gives
            // replylist_42_0.
            if (!HttpContext.Current.User.Identity.IsAuthenticated)
            {
                object cache = DataCache.GetCache(cacheName);
                if ( cache != null )   return (XmlDocument) cache;
            }            

            //LOADING REPLY TABLE
            string cm = "SELECT FORUM_Reply.*, FORUM_Member.*  " +
                        " FROM FORUM_Reply LEFT OUTER JOIN  FORUM_Member ON FORUM_Reply.UserName = FORUM_Member.UserName  " +
                        " WHERE (FORUM_Reply.TopicID = @TopicID)  " +
                        " ORDER BY FORUM_Reply.PostedDate "; 
            // The LEFT OUTER JOIN keeps replies whose poster has no FORUM_Member row; for those
            // replies the Posts, Slogan, ImageUrl and Url columns come back empty.
            DataParameter p1 = new DataParameter("@TopicID", topicID);
            DataTable dt = DataFactory.LoadPage(cm, startIndex, pageSize, p1);
            
			//Adding Reply Xml
            for (int i=0; i<dt.Rows.Count; i++)
            {
                string url_edit = UrlProvider.AdminUrl("fr_reply", "edit", dt.Rows[i]["ReplyID"].ToString());
                string url_quote = UrlProvider.AdminUrl("fr_reply", "quote", dt.Rows[i]["ReplyID"].ToString());
                string url_profile = UrlProvider.AdminUrl("fr_member", "info", dt.Rows[i]["UserName"].ToString());    

                String img = dt.Rows[i]["ImageUrl"].ToString();
                // An empty avatar falls back to the default image under the portal root.
                if (img == "") img = UrlProvider.RootFolder + "/images/noimage.gif";                

                string content = dt.Rows[i]["Content"].ToString();
                // Stored content goes through CommonFunction.ToHtmlContent before it is put in the
                // document.
                content = CommonFunction.ToHtmlContent(content);

                XmlElement reply = doc.CreateElement("Reply");
                
                CommonFunction.AddNode(doc, reply, "Content", content);
                CommonFunction.AddNode(doc, reply, "PostedDate", 
                    CommonFunction.ToDateString(Convert.ToDateTime(dt.Rows[i]["PostedDate"]), "dd-MM-yy HH:mm:ss"));
                CommonFunction.AddNode(doc, reply, "ModifyDate", 
                    CommonFunction.ToDateString(Convert.ToDateTime(dt.Rows[i]["ModifyDate"]), "dd-MM-yy HH:mm:ss"));
                CommonFunction.AddNode(doc, reply, "UserName", dt.Rows[i]["UserName"].ToString());
                CommonFunction.AddNode(doc, reply, "Posts", dt.Rows[i]["Posts"].ToString());
                CommonFunction.AddNode(doc, reply, "Slogan", dt.Rows[i]["Slogan"].ToString());
                CommonFunction.AddNode(doc, reply, "ImageUrl", img);
                CommonFunction.AddNode(doc, reply, "Url", dt.Rows[i]["Url"].ToString());

                CommonFunction.AddNode(doc, reply, "url_profile", url_profile);

                if (CommonFunction.mod(i, 2) == 0)
                    CommonFunction.AddNode(doc, reply, "odd", "true");

                if (HttpContext.Current.User.Identity.IsAuthenticated)
                    CommonFunction.AddNode(doc, reply, "url_quote", url_quote);
                
                // Moderators get an edit link on every reply. Everyone else gets one only on
                // replies whose UserName exactly matches their signed-in name.
                if (ismod)
                    CommonFunction.AddNode(doc, reply, "url_edit", url_edit);
                else
                    if (HttpContext.Current.User.Identity.IsAuthenticated && 
                            dt.Rows[i]["UserName"].ToString() == HttpContext.Current.User.Identity.Name)
                        CommonFunction.AddNode(doc, reply, "url_edit", url_edit);

                root.AppendChild(reply);               
            }

            // Only the first page is stored, and only when it was built for an anonymous visitor,
            // which matches the kind of document the cache branch above serves. Later pages are
            // rebuilt on each request.
            if (pg == 0)
            {
                if (!HttpContext.Current.User.Identity.IsAuthenticated)
                    DataCache.SetCache(cacheName, doc);
            }
            return doc;        
		}

        public XmlDocument MessageXML(int pg)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = CommonFunction.LoadRootNode(doc, "<topic_show></topic_show>");
            
            return doc;
        }

        #endregion

        /// <summary>
        /// Cache key for one reply page, in the form prefix_topicID_page. It has to stay in step
        /// with the prefix that DataCache.ResetPrefix clears after new replies.
        /// </summary>
        public string GetCacheName_ReplyList(int topicID, int pg)
		{
			return REPLY_LIST_CACHE_PREFIX + "_" + topicID.ToString() + "_" + pg.ToString();
		}

        /// <summary>
        /// Cache key for one topic-list page, in the form topiclist_forumID_page.
        /// </summary>
        public string GetCacheName_TopicList(string forumID, int pg)
        {
            return TOPIC_LIST_CACHE_PREFIX + "_" + forumID + "_" + pg.ToString();
        }

        /// <summary>
        /// Removes the cached topic-list page for the given forum and page.
        /// </summary>
        public void RemoveCache_TopicList(string forumID, int pg)
        {
            string cache = GetCacheName_TopicList(forumID, pg);
            DataCache.RemoveCache(cache);
        }

        /// <summary>
        /// Returns the XSL template folder under the portal root for a skin name, using the default
        /// folder when the name is empty. The result ends with a slash, so callers append file
        /// names directly.
        /// </summary>
        public static string get_template_folder(String template)
        {
            if (template == "") return cylaria.Core.UrlProvider.RootFolder + "/desktops/forum/template/default/";
            return cylaria.Core.UrlProvider.RootFolder + "/desktops/forum/template/" + template + "/";
        }
	}
}
