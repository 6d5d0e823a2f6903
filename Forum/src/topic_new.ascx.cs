/*
 * Lets a signed-in user start a topic in the forum named by the ID query value. The first load
 * sends anonymous users to login, shows staff the staff dropdown and image-insert link, and
 * registers the smiley and editor scripts for the content box. Saving validates and script-strips
 * the input, then inserts the topic through engine_forum under the current user, or under the
 * staff-chosen user. It clears the topic-list cache for the forum's last page and the latest-topic
 * cache, then redirects to the new topic.
 */
namespace Forum
{
    using System;
    using System.ComponentModel;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using cylaria.Core;
    using cylaria.Authentication;

    /// <summary>
    ///		Summary description for topic_new.
    /// </summary>
    public class topic_new : System.Web.UI.UserControl
    {
        protected Label lblMessage;
        protected System.Web.UI.UserControl typing;
        protected Label lblEditor;
        protected Label lblSmilies;
        protected TextBox txtTopicName;
        protected DropDownList ddlStaff;
        protected HyperLink lnkInsertImage;
        protected TextBox txtContent;
        protected Button btnSave;

        #region "Methods"
        /// <summary>
        /// The smiley and editor-button scripts are generated for the content box's client ID and
        /// registered under separate keys. Their clickable images are rendered into lblSmilies and
        /// lblEditor.
        /// </summary>
        private void RegistJavascriptEditor()
        {
            //Register smiles
            SmileController ctrl = new SmileController();
            string jsSmile = ctrl.js_insert_smilie(txtContent.ClientID);
            this.Page.ClientScript.RegisterClientScriptBlock(typeof(string), "jsInsertSmile", jsSmile);
            lblSmilies.Text = ctrl.list_images_smilies();

            //Register Editor
            string jsEditor = ctrl.js_insert_editor(txtContent.ClientID);
            this.Page.ClientScript.RegisterClientScriptBlock(typeof(string), "jsInsertEditor", jsEditor);
            lblEditor.Text = ctrl.list_images_editor();
        }
                
        /// <summary>
        /// Trims both fields, runs them through Utils.KillScript and writes the results back into
        /// the text boxes, so the save reads the processed text. It stops at the first empty field,
        /// showing a message and returning false.
        /// </summary>
        private bool validating()
        {
            //Chong chi'ch topic
            txtTopicName.Text = Utils.KillScript(txtTopicName.Text.Trim());            
            txtContent.Text = Utils.KillScript(txtContent.Text.Trim());            

            if (txtTopicName.Text == "")
            {
                lblMessage.Text = "Ban phai nhap ten chu de!";
                lblMessage.Visible = true;
                return false;
            }
            if (txtContent.Text == "")
            {
                lblMessage.Text = "Noi dung bai viet khong duoc bo trang!";
                lblMessage.Visible = true;
                return false;
            }
            return true;
        }

        //Register javascripts for setting value for textbox Content
        //Created date: 03-March-2007
        private void RegisterScriptIMG()
        {
            // SetImage wraps the chosen URL in [img]...[/img]. If the browser exposes
            // createTextRange and a stored caretPos, it inserts the text at the caret; otherwise
            // it appends it to the content box. The box's client ID is spliced into the script
            // text.
            string js = @"
<script language=javascript>
    function popup2 (name,width,height) { 
         var options = ""toolbar=1,location=1,directories=1,status=1,menubar=1,scrollbars=1,resizable=1, width=""+width+"",height=""+height; 
         Cal2=window.open(name,""popup"",options); 
    }

    function SetImage(val)
    {
        val = '[img]' + val + '[/img]';
        var content = document.getElementById('" + txtContent.ClientID + @"');
        if (content.createTextRange && content.caretPos){
            var caretPos = content.caretPos;
            caretPos.text = caretPos.text.charAt(caretPos.text.length - 1) == ' ' ? val + ' ' : val;
        } else { content.value += val; }
        content.focus();
    }
</script>
";
            lnkInsertImage.Visible = true;
            // Uses the "setvalue" key with type string; if a block under that type and key is
            // already registered on the page, this one is not added.
            this.Page.ClientScript.RegisterClientScriptBlock(typeof(string), "setvalue", js);
            string url = this.ResolveUrl("~/portal/Galery/ImageGalery.aspx");
            // The gallery page opens in a 500 by 400 window through the popup2 function defined in
            // the script above.
            lnkInsertImage.NavigateUrl = "javascript:popup2('" + url + "', 500, 400);";
        }
        
        // Created date: 24/03/2007
        // Description:	Load the staff list,
        //  this method using for user who are staff.
        private void LoadStaffList()
        {
            // Only staff get the staff dropdown filled and the image-insert script registered.
            if (Authenticate.CurrentUser.Staff)
            {
                ddlStaff.Visible = true;
                UserDB.FillStaff(ddlStaff);
                this.RegisterScriptIMG();
            }
        }
        #endregion "End methods"

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                try
                {
                    // The single-argument Redirect ends the request, so anonymous users never
                    // reach the staff and editor setup below.
                    if (!HttpContext.Current.User.Identity.IsAuthenticated)
                        Response.Redirect(UrlProvider.AdminUrl("user", "login"));
                    this.LoadStaffList();
                    this.RegistJavascriptEditor();
                }
                catch(Exception ex)
                {
                    lblMessage.Text = HttpUtility.HtmlEncode(ex.Message);
                    lblMessage.Visible = true;
                }
            }
        }

        protected void btnSave_Click(object sender, System.EventArgs e)
        {
            try
            {
                // validating has already trimmed and script-stripped the text boxes, so the values
                // read below are the processed ones.
                if (!this.validating()) return;
                engine_forum ef = new engine_forum();

                string forumID = Request.QueryString["ID"];
                string UserName = HttpContext.Current.User.Identity.Name;
                // Staff post under the user chosen in ddlStaff rather than under their own name.
                if (Authenticate.CurrentUser.Staff) UserName = ddlStaff.SelectedValue;

                //Chen vao topic
                int topicID = ef.InsertTopic(txtTopicName.Text.Trim(), txtContent.Text.Trim(), forumID, UserName);

                //Loc cache topics cua forum nay 
                //(> quan trong: de tinh toan so trang phai tinh lai trong truong hop co topic dc chen)
                engine_xml ex = new engine_xml();
                // The page count is read after the insert, and the cache for page pageCount - 1 is
                // removed so that page's topic list is rebuilt; if CountPageForum returns 3, page
                // 2 is cleared.
                int pageCount = ef.CountPageForum(forumID);
                ex.RemoveCache_TopicList(forumID, pageCount - 1);

                //Xoa cac final topics & final cate
                DataCache.RemoveCache("CACHE_LATEST_TOPIC");

                string moduleID = PortalUtils.CurrentModuleID;
                ModSettingController m = new ModSettingController();
                string topicdesk = m.Load(moduleID, "topicdesk");
                // The redirect goes to the new topic ID on the desktop named by this module's
                // topicdesk setting.
                string link = UrlProvider.DesktopUrl(topicdesk, topicID.ToString());
                Response.Redirect(link);
            }
            catch (Exception ex)
            {
                lblMessage.Text = HttpUtility.HtmlEncode(ex.Message);
                lblMessage.Visible = true;
            }
        }
    }   
}
