/*
 * Lets a member edit their forum profile: slogan, avatar image URL and signature. The member is
 * identified by the ID query value. On first load, after MemberController.EditMemberInfoRight and
 * authentication checks, the form is filled from the stored MemberInfo, or a record holding only
 * the user name is inserted if none exists. The avatar-picker script is then registered. Saving
 * rechecks the right, writes a MemberInfo built from the form and redirects to the site root.
 */
namespace Forum
{
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;    
    using cylaria.Core;

    /// <summary>
    ///		Summary description for member_edit.
    /// </summary>
    public class member_edit : System.Web.UI.UserControl
    {
        protected Label lblMessage;
        protected Label lblUserName;
        protected Label lblPosts;
        protected TextBox txtSlogan;
        protected TextBox txtImageUrl;
        protected HyperLink lnkImage;
        protected TextBox txtSign;
        protected Button btnSave;
        protected Button btnCancel;

        #region "register Script IMG"
        //Register javascripts for setting value for textbox ImageUrl
        //Created date: 03-March-2007
        private void RegisterScriptIMG()
        {
            string js = MemberController.jsImage(this.txtImageUrl.ClientID);
            // Registered under the key "setvalue" with type string; a second block with the same
            // type and key on one page is not added again.
            this.Page.ClientScript.RegisterClientScriptBlock(typeof(string), "setvalue", js);
            string url = this.ResolveUrl("~/desktops/forum/avatar.aspx");
            // The link opens avatar.aspx in a 500 by 400 window through a popup2 JavaScript
            // function, which has to be defined on the page for the link to work.
            lnkImage.NavigateUrl = "javascript:popup2('" + url + "', 500, 400);";
        }
        #endregion "End register Script IMG"

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {                
                //Check right to edit
                if (!MemberController.EditMemberInfoRight(Request.QueryString["ID"])) return;
                // Both checks return silently. The page still renders, but the form stays empty
                // and the picker script is not registered.
                if (!Request.IsAuthenticated) return;
                string username = Request.QueryString["ID"];                
                this.lblUserName.Text = username;
                MemberController ctrl = new MemberController();
                MemberInfo obj = ctrl.Load(username);
                if (obj != null)
                {
                    this.lblPosts.Text = obj.Posts.ToString();
                    this.txtSlogan.Text = obj.Slogan;
                    this.txtImageUrl.Text = obj.ImageUrl;
                    this.txtSign.Text = obj.Sign;
                    ctrl.Update(obj);
                }
                else
                {
                    // With no stored profile, a record holding only the user name is inserted, so
                    // the member has a row from their first visit to this page.
                    obj = new MemberInfo();
                    obj.UserName = username;
                    ctrl.Insert(obj);
                }
                this.RegisterScriptIMG();
            }
        }

        protected void btnSave_Click(object sender, System.EventArgs e)
        {
            try
            {
                string username = Request.QueryString["ID"];
                // The right is checked again here because postbacks skip the checks in Page_Load.
                if (!MemberController.EditMemberInfoRight(username)) return;                                                
                MemberInfo obj = new MemberInfo();
                obj.UserName = username;
                obj.ImageUrl = txtImageUrl.Text;
                obj.Slogan = txtSlogan.Text;
                // Only the signature is trimmed; the slogan and image URL are stored exactly as
                // typed.
                obj.Sign = txtSign.Text.Trim();
                MemberController ctrl = new MemberController();
                ctrl.Update(obj);
                // Both a completed save and Cancel send the user to the site root.
                Response.Redirect("/");
            }
            catch (Exception ex)
            {
                Response.Write(HttpUtility.HtmlEncode(ex.Message));
            }
        }

        protected void btnCancel_Click(object sender, System.EventArgs e)
        {
            Response.Redirect("/");
        }
    }
}
