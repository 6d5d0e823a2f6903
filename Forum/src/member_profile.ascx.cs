/*
 * Lets the signed-in user edit their own forum profile: slogan, avatar URL and signature. On first
 * load, anonymous visitors are sent to the login page. For signed-in users, the member row is
 * loaded into the form, or an empty row is created when none exists, and the avatar picker script
 * is registered. Save writes the three fields for the user name shown in lblUserName and returns
 * to the site root.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using cylaria.Core;

namespace Forum
{
    public class member_profile : System.Web.UI.UserControl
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

        /// <summary>
        /// The script's SetImage targets txtImageUrl by its client ID, and lnkImage opens the
        /// avatar page through popup2 at 500 by 400 pixels.
        /// </summary>
        private void RegisterScriptIMG()
        {
            string jsimage = MemberController.jsImage(this.txtImageUrl.ClientID);
            this.Page.ClientScript.RegisterClientScriptBlock(typeof(string), "setvalue", jsimage);
            string imgSource = this.ResolveUrl("~/desktops/forum/avatar.aspx");
            this.lnkImage.NavigateUrl = "javascript:popup2('" + imgSource + "', 500, 400);";
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!this.Page.IsPostBack)
                {

                    if (!Request.IsAuthenticated)
                    {
                        string url = UrlProvider.AdminUrl("user", "login");
                        Response.Redirect(url);
                        return;
                    }
                    string userName = System.Web.HttpContext.Current.User.Identity.Name;
                    this.lblUserName.Text = userName;

                    MemberController MemberCon = new MemberController();
                    MemberInfo Mem = MemberCon.Load(userName);
                    if (Mem != null)
                    {
                        this.lblPosts.Text = Mem.Posts.ToString();
                        this.txtSlogan.Text = Mem.Slogan;
                        this.txtImageUrl.Text = Mem.ImageUrl;
                        this.txtSign.Text = Mem.Sign;
                        MemberCon.Update(Mem);
                    }
                    else
                    {
                        Mem = new MemberInfo();
                        Mem.UserName = userName;
                        // The new row gets only the user name, so the UPDATE in btnSave_Click has
                        // a row to change.
                        MemberCon.Insert(Mem);
                    }
                    RegisterScriptIMG();
                }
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
                MemberInfo info = new MemberInfo();
                // The user name comes from the label set on first load, which is kept across the
                // postback in view state.
                info.UserName = this.lblUserName.Text;
                info.ImageUrl = this.txtImageUrl.Text;
                info.Slogan = this.txtSlogan.Text;
                // Only the signature is trimmed; the slogan and image URL are saved as typed.
                info.Sign = this.txtSign.Text.Trim();

                MemberController MemberCon = new MemberController();
                MemberCon.Update(info);

               

                Response.Redirect("/");
            }
            catch (Exception er)
            {
                Response.Write(er.Message);
            }
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Response.Redirect("/");
        }
    }
}
