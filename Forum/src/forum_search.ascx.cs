/*
 * Provides forum search. The button handler turns the typed text into a GET redirect carrying ?w=.
 * On that request, Page_Load runs Searching, which reads w and an optional 1-based pg and loads
 * one page of matching replies. It builds a <search> XML document and transforms it with the
 * skin's forum_search.xsl. A reply matches when its content, or its topic's name, contains the
 * term; Paging counts the same match set to decide whether the pager is shown.
 */
namespace Forum
{
    using System;
    using System.Xml;
    using System.Data;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using cylaria.Core;
    using vs.Paging;

    /// <summary>
    ///		Summary description for forum_search.
    /// </summary>
    public class forum_search : cylaria.Core.Window
    {
        protected vsPaging pager;
        /// <summary>
        /// Rows per result page; Searching uses it for the offset and Paging for the page count, so
        /// both stay consistent only while they share this value.
        /// </summary>
        private const int PAGESIZE = 20;

        private void Paging(string w, int currentPage)
        {
            // Hidden first, so it stays hidden when the count is unavailable or all matches fit on
            // one page.
            pager.Visible = false;
            // The WHERE clause repeats the one in Searching so the page count covers exactly the
            // rows being listed.
            string SQL = @"SELECT count(r.ReplyID)
                            FROM FORUM_Reply r INNER JOIN FORUM_Topic t ON r.TopicID = t.TopicID
                            WHERE (r.Content LIKE N'%' + @w + N'%') OR (t.TopicName LIKE N'%' + @w + N'%')";
            DataParameter p = new DataParameter("@w", w);
            DataTable dt = DataFactory.SelectTable(SQL, p);
            // The null guard covers a result table with no rows.
            object count = dt.Rows.Count > 0 ? dt.Rows[0][0] : null;
            if (count != null)
            {
                int rowCount = Convert.ToInt32(count);
                // Ceiling division: 45 matches gives 45 / 20 = 2, and since 40 < 45 it becomes 3
                // pages; 40 matches stays at 2.
                int pageCount = rowCount / PAGESIZE;
                if (PAGESIZE * pageCount < rowCount) pageCount++;
                if (pageCount >= 2) // Have more than one page
                {
                    pager.Visible = true;
                    string desktopName = PortalUtils.CurrentDesktopName;
                    // The base URL carries the literal @@page token in place of the page number,
                    // plus the URL-encoded term, so every pager link repeats the search.
                    string baseUrl = UrlProvider.DesktopUrl(desktopName) + "?pg=@@page&w=" + HttpUtility.UrlEncode(w);
                    pager.showing(pageCount, currentPage, baseUrl);
                }
            }
        }

        /// <summary>
        /// Turns each result row into an &lt;item&gt; under &lt;search&gt;. The reply content goes
        /// through ToHtmlContent, both dates are formatted dd-MM-yy, and the link points to the
        /// topic on the configured topic desktop. An empty table yields just the empty
        /// &lt;search&gt; element.
        /// </summary>
        private XmlDocument LoadData(DataTable dt)
        {
            string topicdesk = this.GetModuleSetting("topicdesk");

            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<search></search>");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string tmp = dt.Rows[i]["Content"].ToString();                
                tmp = CommonFunction.ToHtmlContent(tmp);

                DateTime postedDate = Convert.ToDateTime(dt.Rows[i]["PostedDate"]);
                DateTime topicDate = Convert.ToDateTime(dt.Rows[i]["TopicDate"]);                
                        
                string link = UrlProvider.DesktopUrl(topicdesk, dt.Rows[i]["TopicID"].ToString());

                XmlElement element = doc.CreateElement("item");
                CommonFunction.AddNode(doc, element, "Content", tmp);
                CommonFunction.AddNode(doc, element, "TopicName", dt.Rows[i]["TopicName"].ToString());
                CommonFunction.AddNode(doc, element, "TopicDate", CommonFunction.ToDateString(topicDate,"dd-MM-yy"));
                CommonFunction.AddNode(doc, element, "Creator", dt.Rows[i]["Creator"].ToString());
                CommonFunction.AddNode(doc, element, "UserName", dt.Rows[i]["UserName"].ToString());
                CommonFunction.AddNode(doc, element, "PostedDate", CommonFunction.ToDateString(postedDate, "dd-MM-yy"));
                CommonFunction.AddNode(doc, element, "link", link);
                
                doc.DocumentElement.AppendChild(element);
            }
            return doc;
        }

        private void Searching()
        {
            // Without a w parameter nothing is searched or rendered, so a plain visit shows only
            // the empty search box.
            if (Request.QueryString["w"] == null) return;            
            // The term is passed through NormalizeLikeString before being used in the LIKE
            // pattern, and that normalised form is also echoed back into txtWhat.
            string w = DataFactory.NormalizeLikeString( Request.QueryString["w"] );

            string SQL = @"SELECT r.Content, t.TopicName, r.UserName, r.PostedDate, t.TopicID, 
                            t.PostedDate AS TopicDate, t.Creator
                            FROM FORUM_Reply r INNER JOIN FORUM_Topic t ON r.TopicID = t.TopicID
                            WHERE (r.Content LIKE N'%' + @w + N'%') OR (t.TopicName LIKE N'%' + @w + N'%')
                            ORDER BY r.PostedDate DESC";
            DataParameter param = new DataParameter("@w", w);

            int pageIndex = 0;            
            // pg is 1-based in the URL and becomes a 0-based index: pg=3 gives index 2 and offset
            // 40. A non-numeric pg throws, and the catch in Page_Load reports it.
            if (Request.QueryString["pg"] != null) pageIndex = Convert.ToInt32(Request.QueryString["pg"]) - 1;
            int offset = pageIndex * PAGESIZE;

            DataTable p = DataFactory.LoadPage(SQL, offset, PAGESIZE, param);            

            txtWhat.Text = w;
            XmlDocument xd = LoadData(p);

            //Register skin file
            string skin = ModSettingController.GetModuleSetting("skin", Utils.ModuleID);
            // The skin setting selects the template folder, and forum_search.xsl is loaded from
            // there; an empty skin still goes through get_template_folder.
            string path = engine_xml.get_template_folder(skin) + "forum_search.xsl";
            CommonFunction.XMLTransform(xml, path, xd);

            Paging(w, pageIndex);
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                if (!this.Page.IsPostBack)
                {
                    Searching();
                }
            }
            catch(Exception ex)
            {
                Response.Write(HttpUtility.HtmlEncode(ex.Message));
            }
        }

        protected TextBox txtWhat;
        protected Button btnSearch;
        protected System.Web.UI.WebControls.Xml xml;
        
        protected void btnSearch_Click(object sender, System.EventArgs e)
        {
            try
            {
                // A blank or whitespace-only query does nothing rather than redirecting.
                if (txtWhat.Text.Trim() == "") return; //Empty query

                string desktopName = PortalUtils.CurrentDesktopName;
                // The redirect turns the postback into a GET carrying ?w=, which Page_Load then
                // handles through Searching; the pager links rely on the same parameter.
                string tmp = UrlProvider.DesktopUrl(desktopName) + "?w=" + HttpUtility.UrlEncode(txtWhat.Text.Trim());
                Response.Redirect(tmp);
            }
            catch (Exception ex)
            {
                Response.Write(HttpUtility.HtmlEncode(ex.Message));
            }
        }
    }
}
