/*
 * Shows one forum, named by the ID query parameter, a page at a time. Page_Load reads the page
 * number and shows the pager when the forum has more than one page. It builds the forum XML for
 * that page and transforms it with the skin's forum_show.xsl. It also fills a drop-down for
 * jumping to other forums and points the new-topic link at this forum. Choosing a forum in the
 * drop-down redirects to the selected item's value.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using cylaria.Core;
using cylaria.Authentication;
using vs.Paging;

namespace Forum
{
    public class forum_show : Window
    {
        protected HyperLink lnkAddNew;
        protected Xml xmlTransformer;
        protected DropDownList ddlForum;
     
        protected vsPaging pager;
     
        /// <summary>
        /// Returns true only for authenticated users who are admins or editors; Page_Load passes
        /// the result to ShowForumXML.
        /// </summary>
        private bool isadminforum(string forumID)
        {
            if (this.Request.IsAuthenticated)
            {
                bool IsEditor = Authenticate.IsEditor;
                bool IsAdmin = Authenticate.IsAdmin;
                bool IsMod = false;
                return (IsAdmin || IsMod) ? true : IsEditor;
            }
            return false;
        }

        private int Paging(string forumID)
        {
            int PageIndex = 0;

            if (Request.QueryString["catID"] != null)
                PageIndex = Convert.ToInt32(Request.QueryString["catID"]) - 1;

            engine_forum eng =new engine_forum();
            int Count = eng.CountPageForum(forumID);
            
            if (Count > 1)
            {
                string desktop = GetModuleSetting("forumdesk");
                string UrlFormat = UrlProvider.DesktopUrl(desktop, forumID, "@@page");
                pager.Visible = true;
                pager.showing(Count, PageIndex, UrlFormat);
            }
            return PageIndex;
        }

        private void bind_forum_quick_select(string forumdesk)
        {
            engine_forum Engine = new engine_forum();
            DataTable tbl = Engine.CreateForumTree(forumdesk);

            // Each row of the forum tree adds an item whose text is the name column and whose
            // value is the val column; ddlForum_SelectedIndexChanged later redirects to that
            // value.
            for (int i = 0; i < tbl.Rows.Count; i++)
                this.ddlForum.Items.Add(new ListItem(tbl.Rows[i]["name"].ToString(),tbl.Rows[i]["val"].ToString()));

        }

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!Page.IsPostBack)
                {
                    
                    engine_xml eng = new engine_xml();
                    string forumID = Request.QueryString["ID"];
                    bool IsAdmin = isadminforum(forumID);
                    int page = Paging(forumID);
                    if (forumID != "")
                    {
                        string forumdesk = GetModuleSetting("forumdesk");
                        string topicdesk = GetModuleSetting("topicdesk");
                        // Without a topicdesk setting no forum XML is rendered, but the
                        // quick-select list and the new-topic link are still set.
                        if (topicdesk != "")
                        {
                            System.Xml.XmlDocument doc = eng.ShowForumXML(forumID, page, IsAdmin, topicdesk);
                            string skin = ModSettingController.GetModuleSetting("skin", Utils.ModuleID);
                            string xsl = engine_xml.get_template_folder(skin) + "forum_show.xsl";
                            
                            CommonFunction.XMLTransform(xmlTransformer, xsl, doc);
                        }


                        if(forumdesk != "")
                            bind_forum_quick_select(forumdesk);
                        lnkAddNew.NavigateUrl = UrlProvider.AdminUrl("fr_topic", "new",forumID);
                    }
                }
            }
            catch (Exception er)
            {
                Response.Write(er.Message);
            }
        }
        /// <summary>
        /// An item with an empty value does nothing; any other value is used directly as the
        /// redirect URL.
        /// </summary>
        protected void ddlForum_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(ddlForum.SelectedValue != "")
                Response.Redirect(ddlForum.SelectedValue);
        }
    }
}
