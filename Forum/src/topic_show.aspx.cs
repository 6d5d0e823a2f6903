/*
 * Code-behind for the page that shows one forum topic. On the first request, Page_Load reads the
 * topic ID and a one-based page number from the query string and renders the reply page through
 * engine_xml and an XSL skin. It also shows pager links, fills the forum jump list and sets up the
 * quick-reply editor for signed-in users. Posting a reply validates the text, inserts it through
 * engine_forum, clears cached reply pages and redirects to the topic's last page. Choosing a forum
 * in the jump list redirects to that forum's URL.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using cylaria.Core;
using cylaria.Authentication;
using vs.Paging;
using System.Xml;
using System.Xml.Xsl;

namespace Forum
{
    public class topic_show : cylaria.Core.Window
    {        
        /// <summary>
        /// Pager control that show_paging makes visible only when the topic has more than one page.
        /// </summary>
        protected vs.Paging.vsPaging pager;        
        /// <summary>
        /// Renders the reply page through the skin's topic_show.xsl; xmlLatest and xmlSameForum
        /// below render the two related-topic lists.
        /// </summary>
        protected System.Web.UI.WebControls.Xml xmlTransformer;
        protected DropDownList ddlForum;
        /// <summary>
        /// Quick-reply table, which VisibleQuickReply hides for anonymous visitors and for locked
        /// topics.
        /// </summary>
        protected HtmlTable tblQuickRely;
        protected Label lblMessage;
        /// <summary>
        /// Lets staff post under a chosen staff name; LoadStaffList fills it only for editors.
        /// </summary>
        protected DropDownList ddlStaff;
        protected HyperLink lnkInsertImage;
        protected System.Web.UI.UserControl typing;
        protected System.Web.UI.WebControls.Label lblEditor;
        protected System.Web.UI.WebControls.Label lblSmilies;
        protected System.Web.UI.WebControls.TextBox txtContent;
        protected System.Web.UI.WebControls.Button btnReply;
        protected System.Web.UI.WebControls.Xml xmlLatest;        
        protected System.Web.UI.WebControls.Xml xmlSameForum;

        /// <summary>
        /// Registers the smiley and editor-button insert scripts, bound to txtContent's client ID,
        /// and fills the two labels with their image lists. Each block has its own key, and
        /// ClientScript ignores a second registration of the same type and key within a request.
        /// </summary>
        private void RegistJavascriptEditor()    
        {
            SmileController smile = new SmileController();

            String insertJs = smile.js_insert_smilie(txtContent.ClientID);
            Page.ClientScript.RegisterClientScriptBlock(typeof(string), "jsInsertSmile", insertJs);
            lblSmilies.Text = smile.list_images_smilies();

            String insert = smile.js_insert_editor(txtContent.ClientID);
            Page.ClientScript.RegisterClientScriptBlock(typeof(string), "jsInsertEditor", insert);
            lblEditor.Text = smile.list_images_editor();                       
        }
        
        private void VisibleQuickReply()
        {
            if (!HttpContext.Current.User.Identity.IsAuthenticated) 
            {
                tblQuickRely.Visible = false;
                return;
            }

            string cmd = "SELECT Locked FROM FORUM_Topic WHERE TopicID=@TopicID";
            DataParameter p2 = new DataParameter("@TopicID", Utils.RequestID());

            object obj = DataFactory.ExecuteScalar(cmd, p2);
            // A missing topic row leaves obj null and keeps the table visible; only a true Locked
            // flag hides it.
            if (obj != null)
            {
                bool locked = Convert.ToBoolean(obj);
                if (locked)
                {
                    tblQuickRely.Visible = false;
                    return; 
                }
            }
            tblQuickRely.Visible = true;
        }
        
        /// <summary>
        /// Passes the posted content through Utils.KillScript and writes the result back into the
        /// text box, so later steps and any redisplay use it. Whitespace-only content is rejected
        /// with a message.
        /// </summary>
        private Boolean validating()
        {
            txtContent.Text = Utils.KillScript(txtContent.Text);
			if (txtContent.Text.Trim() == "")
			{
                lblMessage.Text = "You have to write your Content";
				lblMessage.Visible = true;
				return false;
			}			
			return true;
        }

        /// <summary>
        /// Only editors get the staff list and the image-insert link that RegisterScriptIMG sets
        /// up.
        /// </summary>
        private void LoadStaffList()
        {
            if (Authenticate.IsEditor)
            {
                ddlStaff.Visible = true;
                UserDB.FillStaff(ddlStaff);
                this.RegisterScriptIMG();
            }
        }

        
        
        /// <summary>
        /// Registers two scripts. popup2 opens a window; SetImage wraps a value in [img] tags and
        /// inserts it at txtContent's saved caret position when the browser provides one, otherwise
        /// it appends the value. The link opens the image gallery page in a 500 by 400 popup.
        /// </summary>
        private void RegisterScriptIMG()
        {
            string scriptpost =
                @"
<script language=javascript>
    function popup2 (name,width,height) { 
         var options = ""toolbar=1,location=1,directories=1,status=1,menubar=1,scrollbars=1,resizable=1, width=""+width+"",height=""+height; 
         Cal2=window.open(name,""popup"",options); 
    }

    function SetImage(val)
    {
        val = '[img]' + val + '[/img]';
        var content = document.getElementById('" + this.txtContent.ClientID + @"');
        if (content.createTextRange && content.caretPos){
            var caretPos = content.caretPos;
            caretPos.text = caretPos.text.charAt(caretPos.text.length - 1) == ' ' ? val + ' ' : val;
        } else { content.value += val; }
        content.focus();
    }
</script>
";
            
            this.lnkInsertImage.Visible = true;
            Page.ClientScript.RegisterClientScriptBlock(typeof(string), "setvalue", scriptpost);
            string url = ResolveUrl("~/portal/Galery/ImageGalery.aspx");
            lnkInsertImage.NavigateUrl = "javascript:popup2('" + url + "', 500, 400);";
        }
        

        #region show_content

        private void show_paging(int topicID, int pg)
		{
			engine_xml e = new engine_xml();
			int p = e.CountPageTopic(topicID);
			if (p > 1)
			{
                string topicdesk = GetModuleSetting("topicdesk");
				string format = UrlProvider.DesktopUrl(topicdesk, Request.QueryString["ID"], "@@page");
                pager.Visible = true;
                pager.showing(p, pg, format);               
			}
			else
			{
                pager.Visible = false;				
			}        			
		}	

        /// <summary>
        /// Renders the current reply page: it finds the topic's forum, builds the XML and
        /// transforms it with topic_show.xsl from the module's skin folder. It then fills the two
        /// related-topic lists and adds one to TotalView, so every non-postback load counts as a
        /// view.
        /// </summary>
        private void list_content(int topicID, int pg)
        {          
            engine_forum e = new engine_forum();
            engine_xml x = new engine_xml();

            string forumID = e.TopicForumID(topicID);
            bool ismod = false;
            
            // Anonymous viewers keep ismod false, so documents built for them, which ShowTopicXML
            // may cache, never carry moderator edit links.
            if (Request.IsAuthenticated)
            {
                ismod = e.IsMOD(forumID);
            } 

            XmlDocument doc = x.ShowTopicXML(topicID, pg, ismod);
            
            string template = ModSettingController.GetModuleSetting("skin", Utils.ModuleID);
            string xslpath = engine_xml.get_template_folder(template) + "topic_show.xsl";
            
			// Transform the file.
			CommonFunction.XMLTransform(xmlTransformer, xslpath, doc);

            this.Latest();
            this.SameForum(forumID);

            // Increase topic total view
            string cm = "UPDATE FORUM_Topic SET TotalView = TotalView + 1 WHERE TopicID=@TopicID";
            DataParameter p1 = new DataParameter("@TopicID", topicID);
            DataFactory.Execute(cm, p1);
        }   
          
        /// <summary>
        /// Fills the jump list from engine_forum.CreateForumTree. Each item's value is the val
        /// column, which ddlForum_SelectedIndexChanged uses as its redirect target.
        /// </summary>
        private void bind_forum_quick_select(string forumdesk)
        {
            engine_forum e = new engine_forum();
            DataTable dt = e.CreateForumTree(forumdesk);
            for (int i=0; i<dt.Rows.Count; i++)
                ddlForum.Items.Add(new ListItem(dt.Rows[i]["name"].ToString(), dt.Rows[i]["val"].ToString()));              
        }

        /// <summary>
        /// Finds the URL of the topic's last page so the redirect after posting lands on the new
        /// reply. A page count of 1 or less gives the bare topic URL; otherwise the one-based count
        /// becomes the page segment, so 25 replies at 10 per page give page 3. A null total
        /// converts to 0.
        /// </summary>
        private String UrlReturn(int topicID)
        {
            string cmd = "select totalreply from forum_topic where topicid=@topicid";
            DataParameter p1 = new DataParameter("@topicid", topicID);
            object obj = DataFactory.ExecuteScalar(cmd, p1);
            int tr = Convert.ToInt32(obj);
            
            int	pagenum = tr/engine_forum.REPLY_PER_PAGE;
            if(pagenum*engine_forum.REPLY_PER_PAGE < tr) pagenum++ ;
            
            string topicdesk = GetModuleSetting("topicdesk");
            string str = UrlProvider.DesktopUrl(topicdesk, topicID.ToString());
            if (pagenum > 1)
                str = UrlProvider.DesktopUrl(topicdesk, topicID.ToString(), pagenum.ToString());

            return str;
        }

        #endregion

        //GET DATA FROM DB

        private XmlDocument Gendoc(DataTable dt, string topicdesk)
        {            
            // Builds a topics document with one topic element per row, holding the slugged link,
            // the name and the posting date. Latest and SameForum both feed it into
            // relatedtopics.xsl.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<topics></topics>");
            for (int i=0; i<dt.Rows.Count; i++)
            {
                XmlElement root = doc.CreateElement("topic");

                string tid = dt.Rows[i]["TopicID"].ToString();
                string vn = engine_xml.ToVN(dt.Rows[i]["TopicName"].ToString());
                string topic_url = UrlProvider.DesktopUrl(topicdesk, tid + "_" + vn);
                CommonFunction.AddNode(doc, root, "link", topic_url);
                CommonFunction.AddNode(doc, root, "TopicName", dt.Rows[i]["TopicName"].ToString());
                CommonFunction.AddNode(doc, root, "PostedDate", 
                    CommonFunction.ToDateString(Convert.ToDateTime(dt.Rows[i]["PostedDate"]), "dd-MM-yy HH:mm"));
                doc.DocumentElement.AppendChild(root);
            }
            return doc;
        }     
        
       
        /// <summary>
        /// The ten newest topics by PostedDate across all forums, linked through the current
        /// desktop name rather than the topicdesk setting.
        /// </summary>
        private void Latest()
        {
            string cm = "SELECT TopicID, TopicName, PostedDate FROM FORUM_Topic ORDER BY PostedDate DESC";            
            DataTable dt = DataFactory.LoadPage(cm, 0, 10);
            
            string topicdesk = PortalUtils.CurrentDesktopName;            
            XmlDocument doc = Gendoc(dt, topicdesk);
            
            string file = @"/desktops/forum/template/relatedtopics.xsl";
            CommonFunction.XMLTransform(this.xmlLatest, file, doc);
        }

        /// <summary>
        /// The same list, restricted to the forum of the topic being shown.
        /// </summary>
        private void SameForum(string forumID)
        {
            string cm = "SELECT TopicID, TopicName, PostedDate FROM FORUM_Topic WHERE (ForumID=@ForumID) ORDER BY PostedDate DESC";
            DataParameter p1 = new DataParameter("@ForumID", forumID);
            DataTable dt = DataFactory.LoadPage(cm, 0, 10, p1);

            string topicdesk = PortalUtils.CurrentDesktopName;
            XmlDocument doc = Gendoc(dt, topicdesk);

            string file = @"/desktops/forum/template/relatedtopics.xsl";
            CommonFunction.XMLTransform(this.xmlSameForum, file, doc);
        }

		/// <summary>
		/// Runs only on the first request, and renders nothing when the ID query value is missing.
		/// The page number is the catID query value minus one, so catID=3 shows zero-based page 2
		/// and a missing value shows page 0. Any exception's message is written straight to the
		/// response.
		/// </summary>
		protected void Page_Load(object sender, EventArgs e)
		{
            if (!IsPostBack)
            {
                try
                {
                    if (Request.QueryString["ID"] == null) return;
                    int topicID = Utils.RequestID();
                    int pg = 0;
                    if (Request.QueryString["catID"] != null)
                        pg = Convert.ToInt32(Request.QueryString["catID"]) - 1;
                        
                    string forumdesk = GetModuleSetting("forumdesk");

					list_content(topicID, pg);
                    show_paging(topicID, pg);
               
                    if (forumdesk != "")
                        bind_forum_quick_select(forumdesk);

                    if (Request.IsAuthenticated) LoadStaffList();

					VisibleQuickReply();                    
                    
                    this.RegistJavascriptEditor();
                }
                catch (Exception ex)
                {
                    Response.Write(ex.Message);
                }
            }
		}

        /// <summary>
        /// Posts a quick reply. Content is checked by validating first, and a post from an
        /// anonymous visitor returns without doing anything. Staff users post under the name picked
        /// in ddlStaff instead of their own.
        /// </summary>
        protected void btnReply_Click(object sender, System.EventArgs e)
		{
			try
			{
                if (!validating()) return;
                if (!Request.IsAuthenticated) return;   

                if (txtContent.Text.Trim() == "")
                {                    
                    lblMessage.Text = "You have to write anything!";
                    lblMessage.Visible = true;
                    return;
                }
                
                string curusername = HttpContext.Current.User.Identity.Name;
                if (Authenticate.CurrentUser.Staff)
                    curusername = ddlStaff.SelectedValue;
                                
				engine_forum f = new engine_forum();					

                int topicID = Utils.RequestID();
				f.InsertReplyContent(txtContent.Text.Trim(), topicID, curusername);

				// Resetting the reply-list prefix drops every cached reply page, including those
				// of other topics, so anonymous visitors see the new reply. The latest-topic cache
				// entry is removed as well.
				DataCache.ResetPrefix(engine_xml.REPLY_LIST_CACHE_PREFIX);
                DataCache.RemoveCache("CACHE_LATEST_TOPIC");

				string link = this.UrlReturn(topicID);
				Response.Redirect(link);
			}
			catch (Exception ex)
			{
                lblMessage.Text = ex.Message;
                lblMessage.Visible = true;
				return;
			}			
		}

        /// <summary>
        /// Jump list values are URLs; an empty value leaves the page where it is.
        /// </summary>
        protected void ddlForum_SelectedIndexChanged(object sender, System.EventArgs e)
		{			
            if (ddlForum.SelectedValue != "")
				Response.Redirect(ddlForum.SelectedValue);	
		}    
    }
}
