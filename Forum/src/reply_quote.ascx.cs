/*
 * Posts a new reply that quotes an existing one, which is chosen by the ID query value. On first
 * load it redirects anonymous users home, stores the referring page in view state and fills the
 * text box with the quoted reply wrapped in [quote] tags. It also registers the smiley and editor
 * scripts, and editors get the staff list and the image-insert link. Sending strips scripts and
 * rejects blank text. It then adds the reply to the quoted reply's topic and redirects back to the
 * stored page.
 */
using System;
using System.Web.UI.WebControls;
using cylaria.Core;
using cylaria.Authentication;
using System.Web;

namespace Forum
{
	public class reply_quote : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.WebControls.DropDownList ddlStaff;
		protected System.Web.UI.WebControls.HyperLink lnkInsertImage;
		protected System.Web.UI.UserControl typing;
		protected System.Web.UI.WebControls.Label lblEditor;
		protected System.Web.UI.WebControls.Label lblSmilies;
		protected System.Web.UI.WebControls.TextBox txtContent;
		protected System.Web.UI.WebControls.Button btnSend;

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

		private void LoadStaffList()
		{
			if (Authenticate.IsEditor)
			{
				this.ddlStaff.Visible = true;
				UserDB.FillStaff(this.ddlStaff);
				this.RegisterScriptIMG();
			}

		}

		/// <summary>
		/// Uses the same popup2 and SetImage script as the reply editor, bound to this control's
		/// text box.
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

		protected void Page_Load(object sender, System.EventArgs e)
		{
		
			if (!Page.IsPostBack )
			{
				try
				{

					if(!HttpContext.Current.User.Identity.IsAuthenticated)
						Response.Redirect(UrlProvider.HomeUrl);
					
					// The referring path is stored for the redirect after sending, with the home
					// page as the fallback when there is no referrer.
					this.ViewState.Add("url", Request.UrlReferrer == null ? UrlProvider.HomeUrl : Request.UrlReferrer.PathAndQuery);

					// Lay content
					engine_forum ef = new engine_forum();
					string replyID =  Request.QueryString["ID"];
					string reply = ef.ReplyContent(replyID);
					// For example, a reply "Hi" gives "[quote]Hi\r\n[/quote]", which puts the
					// closing tag on its own line.
					this.txtContent.Text = "[quote]" + reply + "\r\n[/quote]";
					 
					this.RegistJavascriptEditor();

					this.LoadStaffList();
				}
				catch(Exception ex)
				{
					Response.Write(ex.Message);
				}

			}
		}

		protected void btnSend_Click(object sender, System.EventArgs e)
		{
			try
			{	
				txtContent.Text = Utils.KillScript(txtContent.Text);
				if (txtContent.Text.Trim() == "")
				{
					Response.Write("You have to write anything!");
					return;
				}

				engine_forum ef = new engine_forum();
				int ReplyID =  Convert.ToInt32(Request.QueryString["ID"]);
				// The new reply goes into the topic of the quoted reply, which is found from that
				// reply's ID.
				int TopicID = ef.TopicID(ReplyID);
				string userName = HttpContext.Current.User.Identity.Name;
				// Staff users post under the name picked in ddlStaff instead of their own.
				if (Authenticate.CurrentUser.Staff) userName = this.ddlStaff.SelectedValue;

				ef.InsertReplyContent(txtContent.Text, TopicID, userName);

				// Resets every cache entry whose key starts with "replylist", not only the entry
				// for this topic.
				DataCache.ResetPrefix("replylist");
				DataCache.RemoveCache("CACHE_LATEST_TOPIC");

				Response.Redirect(ViewState["url"].ToString());
			}
			catch(Exception ex)
			{
				Response.Write(ex.Message);
			}
		}

	}
}
