/*
 * Shows a member's public profile for the user name in the ID query value. Account data (full
 * name, email, registration date) is joined with the forum member row (posts, slogan, avatar). An
 * edit link appears when the viewer has the edit right. After display, CheckExist inserts an empty
 * forum member row if the user has none. Without an ID nothing is loaded, and exceptions are
 * written HTML-encoded to the response.
 */
namespace Forum
{
    using System;
    using System.Data;
    using System.Drawing;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;    
    using cylaria.Core;

    /// <summary>
    ///		Summary description for member_info.
    /// </summary>
    public class member_info : System.Web.UI.UserControl
    {
        protected System.Web.UI.WebControls.Image imgPhoto;
        protected HyperLink lnkEdit;
        protected Label lblUserName;
        protected Label lblFullName;
        protected Label lblPosts;
        protected Label lblSlogan;        
        protected Label lblRegistedDate;
        protected HyperLink lnkEmail;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                if (!this.Page.IsPostBack)
                {
                    if (Request.QueryString["ID"] == null) return;                    
                    string username = Request.QueryString["ID"];                    
                    this.LoadData(username);
                    // CheckExist runs after LoadData, so a member seen for the first time shows
                    // empty forum fields on this request and has a member row from then on.
                    this.CheckExist(username);                    
                }
            }
            catch(Exception ex)
            {
                Response.Write(HttpUtility.HtmlEncode(ex.Message));
            }
        }
        
        private void LoadData(string username)
        {
            // The LEFT OUTER JOIN keeps users with no FORUM_Member row; their Posts, Slogan and
            // ImageUrl come back as DBNull, which ToString renders as empty text.
            string SQL = @"SELECT     u.UserName, u.Fullname, u.Email, u.RegistedDate, m.*
                        FROM USR_Users u LEFT OUTER JOIN FORUM_Member m ON u.UserName = m.UserName
                        WHERE u.UserName=@UserName";
            DataParameter p = new DataParameter("@UserName", username);
            DataTable dt = DataFactory.SelectTable(SQL, p);
            // An unknown user name matches no row, and every control keeps its markup state.
            if (dt.Rows.Count > 0)
            {
                string email = dt.Rows[0]["Email"].ToString();
                lnkEmail.NavigateUrl = "mailto:" + email;
                lnkEmail.Text = email;

                lblFullName.Text = dt.Rows[0]["Fullname"].ToString();
                lblPosts.Text = dt.Rows[0]["Posts"].ToString();
                lblRegistedDate.Text = dt.Rows[0]["RegistedDate"].ToString();
                lblSlogan.Text = dt.Rows[0]["Slogan"].ToString();
                lblUserName.Text = dt.Rows[0]["UserName"].ToString();
                string imgSrc = dt.Rows[0]["ImageUrl"].ToString();
                // An empty or missing avatar falls back to the site's no-image picture.
                if (imgSrc == "") imgSrc = this.ResolveUrl("~/images/noimage.gif");
                imgPhoto.ImageUrl = imgSrc;

                // The edit link appears only when the current viewer may edit this member, and it
                // leads to the fr_member edit screen for this user name.
                if (MemberController.EditMemberInfoRight(dt.Rows[0]["UserName"].ToString()))
                {
                    lnkEdit.Visible = true;
                    lnkEdit.NavigateUrl = UrlProvider.AdminUrl("fr_member", "edit", username);
                }            
            }            
        }

        /// <summary>
        /// Inserts a member row holding only the user name when none exists; an existing row is
        /// left untouched.
        /// </summary>
        private void CheckExist(string username)
        {
            MemberController ctrl = new MemberController();
            if (!ctrl.Exist(username))
            {
                MemberInfo obj = new MemberInfo();
                obj.UserName = username;                
                ctrl.Insert(obj);
            }
            
        }
    }
}
