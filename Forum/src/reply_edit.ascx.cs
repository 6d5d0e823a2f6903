/*
 * Lets the author of a forum reply, or a super-admin or staff user, edit, delete or reassign that
 * reply, which is chosen by the ID query value. On first load it redirects anonymous users home,
 * remembers the referring page in view state and checks the right through HaveRight. It then fills
 * the text box with the reply content and wires the smiley and editor scripts, and editors also
 * get the staff list and the image-insert link. Each button re-reads the ID and repeats its own
 * check. After changing the reply it clears cached data for the reply's topic and redirects.
 */
using System;
using System.Web.UI.WebControls;
using cylaria.Core;
using cylaria.Authentication;
using System.Web;

namespace Forum
{
	public class reply_edit : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Button btnChangeUser;
		protected System.Web.UI.WebControls.DropDownList ddlStaff;
		protected System.Web.UI.WebControls.HyperLink lnkInsertImage;
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.WebControls.Label lblEditor;
		protected System.Web.UI.WebControls.Label lblSmilies;
		protected System.Web.UI.WebControls.TextBox txtContent;
		protected System.Web.UI.WebControls.Button btnReply;
		protected System.Web.UI.WebControls.Button btnDelete;

		/// <summary>
		/// Registers the smiley and formatting scripts keyed to the text box's client ID, and fills
		/// the two labels with the images that use them.
		/// </summary>
		private void RegistJavascriptEditor()
		{
			SmileController sc = new SmileController();
			String js_smilie = sc.js_insert_smilie(this.txtContent.ClientID);
			this.Page.ClientScript.RegisterClientScriptBlock(typeof(string), "jsInsertSmile", js_smilie);
			this.lblSmilies.Text = sc.list_images_smilies();

			String js_editor = sc.js_insert_editor(this.txtContent.ClientID);
			this.Page.ClientScript.RegisterClientScriptBlock(typeof(string), "jsInsertEditor", js_editor);
			this.lblEditor.Text = sc.list_images_editor();
		}

		/// <summary>
		/// Super-admins and staff pass at once. Anyone else passes only when the reply's stored
		/// UserName exactly equals the current identity name, and a reply that is not found yields
		/// false.
		/// </summary>
		private bool HaveRight(string replyID)
		{
			User u = Authenticate.CurrentUser;
			if (u != null)
			{
				if (u.IsSuperAdmin || u.Staff) return true; //admin
			}

			string sql = "select UserName from FORUM_Reply where ReplyID = @ReplyID";
			DataParameter param = new DataParameter("@ReplyID", replyID);

			object obj = DataFactory.ExecuteScalar(sql, param);

			if (obj != null)
				return (obj.ToString() == HttpContext.Current.User.Identity.Name);
			
			return false;
		}

		/// <summary>
		/// popup2 opens the given page in a 500x400 window from the link. SetImage wraps a value in
		/// [img] tags and puts it at the caret when the browser keeps one, and otherwise appends it
		/// to the text box.
		/// </summary>
		private void RegisterScriptIMG()
		{
			string scriptIMG = @"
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
			
			this.Page.ClientScript.RegisterClientScriptBlock(typeof(string), "setvalue", scriptIMG);
			string url = this.ResolveUrl("~/portal/Galery/ImageGalery.aspx");
			this.lnkInsertImage.NavigateUrl = "javascript:popup2('" + url + "', 500, 400);";
		}

		private void LoadStaffList()
		{
			// Only editors get the staff picker, the change-user button and the image link, and
			// each of these is made visible here.
			if (Authenticate.IsEditor)
			{
				this.btnChangeUser.Visible = true;
				this.ddlStaff.Visible = true;
				UserDB.FillStaff(this.ddlStaff);
				this.RegisterScriptIMG();
			}

		}

		protected void Page_Load(object sender, System.EventArgs e)
		{
			try
			{
				if (!Page.IsPostBack )
				{

					if (Request.IsAuthenticated) LoadStaffList();
					// The referring path is kept for the redirect after saving. It falls back to
					// the home page when the browser sent no referrer.
					this.ViewState.Add("url", Request.UrlReferrer == null ? UrlProvider.HomeUrl : Request.UrlReferrer.PathAndQuery);

					// Lay content
					string idStr = Request.QueryString["ID"];

					if(!HttpContext.Current.User.Identity.IsAuthenticated)
						Response.Redirect(UrlProvider.HomeUrl);

					// Without the right the load stops here, so the text box stays empty and the
					// editor scripts are not registered.
					if ( ! this.HaveRight(idStr) ) return;

					engine_forum ef = new engine_forum();
					txtContent.Text =  ef.ReplyContent(idStr);

					btnDelete.Attributes["onclick"] = "if(!confirm('Ban co chac chan xoa?')) {return false;};";
					btnChangeUser.Attributes["onclick"] = "if(!confirm('Ban co chac chan muon doi nguoi khong?')) {return false;};";

					this.RegistJavascriptEditor();
				}
			}
			catch(Exception ex)
			{
				Response.Write(ex.Message);
			}
		}

		private bool validating()
		{

			// Script is stripped before the blank check, so content made only of script counts as
			// empty.
			txtContent.Text = Utils.KillScript(txtContent.Text);

			if (txtContent.Text.Trim() == "")
			{
				Response.Write("You have to write anything!");
				return false;
			}
		
		
			return true;
		}

		protected void btnReply_Click(object sender, System.EventArgs e)
		{
			try
			{
				if ( ! this.validating() ) return;
				engine_forum ef = new engine_forum();
				int id =  Convert.ToInt32(Request.QueryString["ID"]);
				// The right is checked again on postback because the ID arrives in the query
				// string with each request.
				if ( ! this.HaveRight(id.ToString()) ) return;
				string userName = HttpContext.Current.User.Identity.Name;
				
				// update

				ef.UpdateReplyContent(id, txtContent.Text.Trim(), userName);
				string current_url = this.ViewState["url"].ToString();

				int TopicID = ef.TopicID(id);
				string cachePrefix = "replylist_" + TopicID.ToString();
				// Clearing the entries under this topic's reply-list prefix and the latest-topic
				// entry lets the edited text show on the next view.
				DataCache.ResetPrefix(cachePrefix);
				DataCache.RemoveCache("CACHE_LATEST_TOPIC");

				Response.Redirect(current_url);
			}
			catch(Exception ex)
			{
				Response.Write(ex.Message);
			}
		}

		protected void btnDelete_Click(object sender, System.EventArgs e)
		{
			try
			{
				engine_forum ef = new engine_forum();
				int id =  Convert.ToInt32(Request.QueryString["ID"]);
				if ( ! this.HaveRight(id.ToString()) ) return;
				
				// The topic is found from the reply, so it is looked up before the reply is
				// deleted.
				int TopicID = ef.TopicID(id);

				ef.DeleteReply(id);
				
				string modid = PortalUtils.CurrentModuleID;
				ModSettingController ms = new ModSettingController();
				string topicdesk = ms.Load(modid, "topicdesk");

				string cachePrefix = "replylist_" + TopicID.ToString();
				DataCache.ResetPrefix(cachePrefix);
				DataCache.RemoveCache("CACHE_LATEST_TOPIC");

				// After deleting, the user goes to the topic page named by the module's topicdesk
				// setting rather than back to the referrer.
				string reurl = UrlProvider.DesktopUrl(topicdesk, TopicID.ToString());
				Response.Redirect(reurl);

			}
			catch(Exception ex)
			{
				Response.Write(ex.Message);
			}
		}

		protected void btnChangeUser_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Only editors may reassign a reply; anyone else returns with no change.
				if (!Authenticate.IsEditor) return;
				int id =  Convert.ToInt32(Request.QueryString["ID"]);
				// Doubling single quotes keeps the staff name a valid SQL string literal, and the
				// ID is already an int, so it goes in as a number.
				string staffName = (ddlStaff.SelectedValue ?? "").Replace("'", "''");
				string sql = "UPDATE Forum_Reply Set UserName='" + staffName + "' WHERE ReplyID=" + id;
				
				// update
				DataFactory.Execute(sql);

				engine_forum ef = new engine_forum();
				int TopicID = ef.TopicID(id);
				
				string modid = PortalUtils.CurrentModuleID;
				ModSettingController ms = new ModSettingController();
				string topicdesk = ms.Load(modid, "topicdesk");

				string cachePrefix = "replylist_" + TopicID.ToString();
				// Only this topic's reply-list cache is reset here; the latest-topic entry is left
				// in place.
				DataCache.ResetPrefix(cachePrefix);

				string reurl = UrlProvider.DesktopUrl(topicdesk, TopicID.ToString());
				Response.Redirect(reurl);

			}
			catch(Exception ex)
			{
				Response.Write(ex.Message);
			}
		}


	}
}
