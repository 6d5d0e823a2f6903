/*
 * Lists site users a page at a time, newest registration first, joined with their forum member
 * data. Page_Load reads the 1-based page number from the ID query parameter and works out the page
 * count from the total user count. It shows the pager when there is more than one page, then
 * renders the page through memberlist.xsl from the skin's template folder. Errors are written into
 * the response.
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
using System.Xml;
using cylaria.Authentication;
using vs.Paging;

namespace Forum
{
    public class member_list : System.Web.UI.UserControl
    {
        protected Label lblMemberCount;
        protected Xml xmlMemberList;
        protected vsPaging paging;

        /// <summary>
        /// pg is 0-based; for example, with a page size of 20, pg 2 starts at row 40. The LEFT
        /// OUTER JOIN keeps users without a FORUM_Member row, and their Posts, Slogan and ImageUrl
        /// come back as DBNull, which ToString turns into empty strings.
        /// </summary>
        private XmlDocument MemberListXML(int pg)
        {
            int PageSize = CommonFunction.PageSize;
            int beginrow = pg * PageSize;
            string SQLCommand =
                "SELECT     u.UserName, u.Fullname, u.Email, u.RegistedDate, m.Posts, m.Slogan, m.ImageUrl " +
                " FROM USR_Users u LEFT OUTER JOIN FORUM_Member m ON u.UserName = m.UserName " +
                "ORDER BY RegistedDate DESC";

            DataTable tbl = DataFactory.LoadPage(SQLCommand, beginrow, PageSize);
            XmlDocument doc = new XmlDocument();

            XmlElement body = CommonFunction.LoadRootNode(doc, "<memberlist></memberlist>");
            XmlElement xrow = doc.CreateElement("row");

            for (int i = 0; i < tbl.Rows.Count; i++)
            {
                string imageUrl = tbl.Rows[i]["ImageUrl"].ToString();
                // Users without an avatar, including those with no member row, get the site's
                // noimage.gif.
                if (imageUrl == "") imageUrl = UrlProvider.RootFolder + "/images/noimage.gif";

                DateTime RegistedDate = Convert.ToDateTime(tbl.Rows[i]["RegistedDate"]);
                string userData = tbl.Rows[i]["UserName"].ToString();
                string link = UrlProvider.AdminUrl("fr_member", "info", userData);

                string email = tbl.Rows[i]["Email"].ToString();
                string posts = tbl.Rows[i]["Posts"].ToString();

                XmlElement xmember = doc.CreateElement("member");
                CommonFunction.AddNode(doc, xmember, "UserName", userData);
                CommonFunction.AddNode(doc, xmember, "FullName", tbl.Rows[i]["FullName"].ToString());
                CommonFunction.AddNode(doc, xmember, "Email", email);
                CommonFunction.AddNode(doc, xmember, "RegistedDate", RegistedDate.ToString("yyyy-MM-dd HH:mm"));
                CommonFunction.AddNode(doc, xmember, "Posts", posts);
                CommonFunction.AddNode(doc, xmember, "Slogan", tbl.Rows[i]["Slogan"].ToString());
                CommonFunction.AddNode(doc, xmember, "ImageUrl", imageUrl);
                CommonFunction.AddNode(doc, xmember, "link", link);
                // Only admins and staff get a link_edit node; other viewers get just the info
                // link.
                if (Authenticate.IsAdmin || Authenticate.IsStaff)
                {
                    string url = UrlProvider.AdminUrl("fr_member", "edit", userData);
                    CommonFunction.AddNode(doc, xmember, "link_edit", url);

                }

                xrow.AppendChild(xmember);
                // Members go two to a row, and the last row is appended even when empty; for
                // example, 4 members produce a third, empty row.
                if ((i + 1) % 2 == 0)
                {
                    body.AppendChild(xrow);
                    xrow = doc.CreateElement("row");
                }
            }
            body.AppendChild(xrow);
            return doc;
        }
        private int CountPage()
        {
            int count = UserDB.CountUser();
            int PageSize = CommonFunction.PageSize;
            // This is integer division rounded up: 45 users with a page size of 20 give 2, and the
            // remainder check makes it 3. The method also writes the total into lblMemberCount.
            int CountPage = count / PageSize;
            if (PageSize * CountPage < count) CountPage++;

            string msg = "<b>@@count</b> members";
            lblMemberCount.Text = msg.Replace("@@count", count.ToString());
            return CountPage;
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!this.paging.IsPostBack)
                {
                    int ID = 0;
                    if (Request.QueryString["ID"] != null)
                        ID = Convert.ToInt32(Request.QueryString["ID"]) - 1;
                    int PageCount = CountPage();
                    if (PageCount > 1)
                    {
                        paging.Visible = true;
                        string UrlFormat = UrlProvider.AdminUrl("fr_member", "list", "@@page");
                        paging.showing(PageCount, ID, UrlFormat);
                    }
                    XmlDocument doc = MemberListXML(ID);
                    string skin = ModSettingController.GetModuleSetting("skin", Utils.ModuleID);
                    
                    string xsl = engine_xml.get_template_folder(skin) + "memberlist.xsl";
                    CommonFunction.XMLTransform(xmlMemberList, xsl, doc);
                }
            }
            catch (Exception er)
            {
                Response.Write(er.Message);
            }
        }
    }
}
