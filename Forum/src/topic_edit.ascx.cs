/*
 * Edits or deletes one topic, named by the ID query parameter. Every request first checks
 * HaveRight and sends users without the right to the home URL. The first load fills the form with
 * the topic's name, its always-on-top and locked flags, and its forum chosen from a list of all
 * forums. It also stores the referring page in view state. Save and Delete check the right again,
 * change the topic and return to that stored page.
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

namespace Forum
{
    public class topic_edit : System.Web.UI.UserControl
    {
        protected Label lblMessage;
        protected DropDownList ddlForum;
        protected TextBox txtTopicName;
        protected CheckBox chkAlwayTop;
        protected CheckBox chkLocked;
        protected Button btnSave;
        protected Button btnDelete;

        /// <summary>
        /// Returns what engine_forum.IsMOD reports for the forum that holds the topic.
        /// </summary>
        private bool HaveRight(int topicID)
        {
            engine_forum DBForum = new engine_forum();
            string ForumID = DBForum.TopicForumID(topicID);
            if (DBForum.IsMOD(ForumID))
                return true;
            return false;
        }

        /// <summary>
        /// Returns the topic's ForumID as a string, or an empty string when the scalar comes back
        /// null.
        /// </summary>
        public string GetForumID_by_Topic(int topicID)
        {
            string SQL = "SELECT ForumID FROM FORUM_Topic WHERE (TopicID = @TopicID)";
            DataParameter par = new DataParameter("@TopicID", topicID);
            object value = DataFactory.ExecuteScalar(SQL, par);
            if (value != null)
                return value.ToString();
            else
                return "";
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Convert.ToInt32 turns a missing ID into 0, so the check runs for topic 0; a
                // non-numeric ID throws, and the message is written out.
                if (!HaveRight(Convert.ToInt32(Request.QueryString["ID"])))
                {
                    Response.Redirect(UrlProvider.HomeUrl);
                    return;
                }
                if (!this.Page.IsPostBack)
                {
                    string ID = Request.QueryString["ID"];

                    string SQL = "SELECT * FROM FORUM_Topic WHERE TopicID=@TopicID";
                    DataParameter par = new DataParameter("@TopicID", ID);
                    DataTable tbl = DataFactory.SelectTable(SQL, par);

                    SQL = "SELECT ForumID, ForumName FROM FORUM_Forum";
                    DataTable tblForum = DataFactory.SelectTable(SQL);

                    this.ddlForum.DataSource = tblForum;
                    this.ddlForum.DataTextField = "ForumName";
                    this.ddlForum.DataValueField = "ForumID";
                    this.ddlForum.DataBind();

                    if (tbl.Rows.Count > 0)
                    {
                        txtTopicName.Text = tbl.Rows[0]["TopicName"].ToString();
                        chkAlwayTop.Checked = Convert.ToBoolean(tbl.Rows[0]["AlwayTop"]);
                        chkLocked.Checked = Convert.ToBoolean(tbl.Rows[0]["Locked"]);

                        // The forum list is bound first, so the topic's ForumID can be matched
                        // against the bound items.
                        this.ddlForum.SelectedValue = tbl.Rows[0]["ForumID"].ToString();

                    }
                    this.btnDelete.Attributes["onclick"] = "if(!confirm('Ban co chac chan xoa?')) {return false;};";
                    // Remembers the page the user came from, or the home URL when there is no
                    // referrer, so Save and Delete can return there after their postback.
                    this.ViewState["url"] = Request.UrlReferrer == null ? UrlProvider.HomeUrl : Request.UrlReferrer.PathAndQuery;
                }

            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                int TopicID = Convert.ToInt32(Request.QueryString["ID"]);
                // Without the right, the handler returns before deleting, and the page stays as it
                // is.
                if (!HaveRight(TopicID)) return;
                engine_forum eng = new engine_forum();
                eng.DeleteTopic(TopicID);

                string UrlRef = this.ViewState["url"].ToString();
                Response.Redirect(UrlRef);
            }
            catch (Exception er)
            {
                Response.Write(er.Message);
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                int TopicID = Convert.ToInt32(Request.QueryString["ID"]);
                if (!HaveRight(TopicID)) return;
                string currentForumID = GetForumID_by_Topic(TopicID);
                string SQL =
                    "UPDATE FORUM_Topic SET " +
                    " TopicName=@TopicName, AlwayTop=@AlwayTop, " + 
                    " Locked=@Locked, ForumID=@ForumID " + 
                    "  WHERE TopicID=@TopicID";
                DataParameter[] par = new DataParameter[5];
                par[0] = new DataParameter("@TopicName", txtTopicName.Text.Trim());
                par[1] = new DataParameter("@AlwayTop", chkAlwayTop.Checked);
                par[2] = new DataParameter("@Locked", chkLocked.Checked);
                // A topic is moved by writing the drop-down's ForumID in the same UPDATE that
                // saves its name and flags.
                par[3] = new DataParameter("@ForumID", this.ddlForum.SelectedValue);
                par[4] = new DataParameter("@TopicID", TopicID);
                DataFactory.Execute(SQL, par);
                // Drops the CACHE_LATEST_TOPIC entry, so any topic data held there is not reused
                // after this change.
                DataCache.RemoveCache("CACHE_LATEST_TOPIC");



                string UrlRef = this.ViewState["url"].ToString();
                Response.Redirect(UrlRef);
            }
            catch (Exception er)
            {
                Response.Write(er.Message);
            }
        }
    }
}
