/*
 * Builds the navigation trail for the forum pages: a home link always, a forum link on forum
 * pages, and a forum link plus a topic label on topic pages. The page type is chosen by comparing
 * the current desktop name with the module's forumdesk and topicdesk settings. On a forum page the
 * forum comes from the ID query value through ForumController.Load; on a topic page a single join
 * query supplies both the topic and forum names. Each branch also sets the HTML page title.
 */
using System;
using System.Web;
using cylaria.Authentication;
using cylaria.Core;
using System.Data;

namespace Forum
{
	/// <summary>
	///		Summary description for breadscrumb.
	/// </summary>
	public class forum_breadcrumb : Window 
	{
		protected System.Web.UI.WebControls.HyperLink lnkHome;
		protected System.Web.UI.WebControls.HyperLink lnkForum;
		protected System.Web.UI.WebControls.Label lblTopicName;

		private void ShowForum(string forumid, string forumdesk)
		{
			ForumController ctl=new ForumController();
			ForumInfo forum=ctl.Load(forumid);

			string topicImg = ResolveUrl(@"~/images/folder.gif");
			lnkForum.Visible = true;
			// The link text is emitted as HTML so the image tag renders, and only the forum name
			// is encoded. Load returns null for an unknown ID, and the resulting null reference
			// lands in Page_Load's catch.
			lnkForum.Text = "<img src=\"" + topicImg + "\" border=\"0\">&nbsp;"+HttpUtility.HtmlEncode(forum.ForumName);
			lnkForum.NavigateUrl = UrlProvider.DesktopUrl(forumdesk,forum.ForumID);

			// With ForumName "General" and SiteName "Home" this gives "General[ Home ]".
			string title = forum.ForumName + "[ " + PortalUtils.SiteName + " ]";			
			CommonFunction.ChangeHtmlTitle(title,title,title);
		}
		
		private void ShowTopic(int topicid, string forumdesk)
		{
			// One join fetches both the topic name and its parent forum's id and name, so the
			// breadcrumb needs no second lookup.
			string sql="SELECT t.TopicID, t.ForumID, t.TopicName, f.ForumName " +
				" FROM FORUM_Topic t INNER JOIN FORUM_Forum f ON t.ForumID = f.ForumID " +
				" WHERE (t.TopicID = @topicid)";
			DataParameter par = new DataParameter("@topicid",topicid);
			DataTable dt=cylaria.Core.DataFactory.SelectTable(sql,par);
			// An unknown topic id leaves the forum link, the topic label and the title as they
			// were.
			if(dt.Rows.Count > 0)
			{
				string forumImg = ResolveUrl(@"~/images/blank2.gif");
				string topicImg = ResolveUrl(@"~/images/folder.gif");
				lnkForum.Visible = true;
				lnkForum.Text = "<img src=\"" + topicImg + "\" border=\"0\">&nbsp;"+HttpUtility.HtmlEncode(dt.Rows[0]["ForumName"].ToString());
				lnkForum.NavigateUrl = UrlProvider.DesktopUrl(forumdesk,dt.Rows[0]["ForumID"].ToString());
				lblTopicName.Visible = true;
				// The spacer image placed before the folder icon indents the topic one step under
				// the forum link.
				lblTopicName.Text = "<img src=\"" + forumImg + "\" border=\"0\"><img src=\"" + topicImg + "\" border=\"0\">&nbsp;"+HttpUtility.HtmlEncode(dt.Rows[0]["TopicName"].ToString());

				string title=dt.Rows[0]["TopicName"].ToString() + " :: " + cylaria.Core.PortalUtils.SiteName;
				CommonFunction.ChangeHtmlTitle(title,title,title);
			}
		}

		protected void Page_Load(object sender, System.EventArgs e)
		{
			try
			{
				// Runs only on the first request; on postback the controls keep their values from
				// view state.
				if (!this.Page.IsPostBack)
				{
					string homedesk = base.GetModuleSetting("homedesk");
					string forumdesk=base.GetModuleSetting("forumdesk");
					string topicdesk=base.GetModuleSetting("topicdesk");

					string currdesk=PortalUtils.CurrentDesktopName;
					
					lnkHome.NavigateUrl = UrlProvider.DesktopUrl(homedesk);

					if (currdesk==forumdesk)
					{
						ShowForum(base.Request.QueryString["ID"],forumdesk);
					}

					// This is not an else-if: if both settings name the same desktop, both
					// branches run and ShowTopic overwrites the forum link.
					if (currdesk==topicdesk)
					{
						ShowTopic(Utils.RequestID(),forumdesk);
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure, including a missing forum, is written as plain text into the page
				// instead of propagating.
				Response.Write(ex.Message);
			}
		}
	}
}
