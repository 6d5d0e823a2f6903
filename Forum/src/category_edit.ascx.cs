/*
 * Edits one forum category. With an ID in the query string, the control loads that category, shows
 * its ID as a fixed label and offers Delete. Without one, it shows an ID text box for a new
 * category. Save inserts or updates through CategoryController, and Delete removes the category
 * after a browser confirm. Each successful action ends by redirecting through btnCancel_Click to
 * the forum admin page, and errors are shown in lblMessage.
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
    public class category_edit : System.Web.UI.UserControl
    {
        protected Label lblMessage;
        protected TextBox txtCatID;
        protected Label lblCatID;
        protected TextBox txtCatName;
        protected TextBox txtOrderIndex;
        protected Button btnSave;
        protected Button btnDelete;
        protected Button btnCancel;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!this.Page.IsPostBack)
                {
                    if (Request.QueryString["ID"] != null)
                    {
                        CategoryController CategoryCon = new CategoryController();
                        CategoryInfo Cat =  CategoryCon.Load(Request.QueryString["ID"]);
                        this.lblCatID.Text = Cat.CategoryID;
                        this.txtCatName.Text = Cat.CategoryName;
                        this.txtOrderIndex.Text = Cat.OrderIndex.ToString();

                        // An existing category's ID cannot be changed: the text box is hidden, and
                        // the label holds the ID that btnSave_Click later uses for the update.
                        this.txtCatID.Visible = false;
                        this.lblCatID.Visible = true;
                        this.btnDelete.Visible = true;
                    }
                    else
                    {
                        this.txtCatID.Visible = true;
                        this.lblCatID.Visible = false;
                        this.btnDelete.Visible = false;
                    }
                    // The confirm runs in the browser before the postback; returning false cancels
                    // the click, so btnDelete_Click never runs.
                    this.btnDelete.Attributes.Add("onclick", "if(!confirm('Ban co chac chan xoa?')) {return false;};");
                }
            }
            catch (Exception er)
            {
                this.lblMessage.Text = er.Message;
                this.lblMessage.Visible = true;
            }
        }

        /// <summary>
        /// Used only when inserting. It checks, in order, that an ID was entered, that no
        /// FORUM_Category row already has the trimmed ID, and that the order index parses as an
        /// integer. Each failure puts a message in lblMessage and returns false.
        /// </summary>
        private bool validating()
        {
            if (this.txtCatID.Text.Trim() == "")
            {
                this.lblMessage.Text = "Bạn phải nhập mã nhóm diễn dàn";
                this.lblMessage.Visible = true;
                return false;
            }
            
            try
            {
                string SQL = "SELECT Count(CategoryID) FROM FORUM_Category WHERE CategoryID=@CategoryID";
                DataParameter par = new DataParameter("@CategoryID", this.txtCatID.Text.Trim());
                // A null scalar skips the duplicate check. Convert.ToInt16 throws for counts above
                // 32767, and the catch reports that as a message.
                object value = DataFactory.ExecuteScalar(SQL,par);
                if (value != null)
                {
                    int count = Convert.ToInt16(value);
                    if (count > 0)
                    {
                        this.lblMessage.Text = "Đã tồn tại mã nhóm diễn dàn bạn hãy chọn mã khác";
                        this.lblMessage.Visible = true;
                        return false;
                    }
                }
            }
            catch (Exception er)
            {
                this.lblMessage.Text = er.Message;
                this.lblMessage.Visible = true;
                return false;
            }

            try
            {
                // The value is parsed only as a test. Convert.ToInt32 throws FormatException for
                // text such as "abc" and OverflowException beyond the int range; the exception
                // text is then appended to the prompt.
                int value = Convert.ToInt32(this.txtOrderIndex.Text);
            }
            catch (Exception er)
            {
                this.lblMessage.Text = "Bạn phải nhập sô" + er.Message;
                this.lblMessage.Visible = true;
                return false;
            }


             return true;

        }
        protected void btnSave_Click(object sender, EventArgs e)
        {
           
            try
            {
                CategoryInfo Cat;
                CategoryController CategoryCon;

                if (Request.QueryString["ID"] == null)
                {
                    if (!validating()) return;


                    Cat = new CategoryInfo();
                    Cat.CategoryID = this.txtCatID.Text;
                    Cat.CategoryName = this.txtCatName.Text;
                    Cat.OrderIndex = Convert.ToInt32( this.txtOrderIndex.Text);
                    CategoryCon = new CategoryController();
                    CategoryCon.Insert(Cat);
                }
                else
                {
                    Cat = new CategoryInfo();
                    Cat.CategoryID = this.lblCatID.Text;
                    Cat.CategoryName = this.txtCatName.Text;
                    // Updates do not go through validating, so a non-numeric order index throws
                    // here and is reported through the catch in lblMessage.
                    Cat.OrderIndex = Convert.ToInt32(this.txtOrderIndex.Text);
                    CategoryCon = new CategoryController();
                    CategoryCon.Update(Cat);
                }
             

                btnCancel_Click(null, new EventArgs());
            }
            catch (Exception er)
            {
                this.lblMessage.Text = er.Message;
                this.lblMessage.Visible = true;
            }
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                CategoryController CategoryCon = new CategoryController();
                CategoryCon.Delete(Request.QueryString["ID"]);
                btnCancel_Click(null, new EventArgs());
            }
            catch (Exception er)
            {
                this.lblMessage.Text = er.Message;
                this.lblMessage.Visible = true;
            }

        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            string url = cylaria.Core.UrlProvider.AdminUrl("fr_forum", "admin");
            Response.Redirect(url);
        }
    }
}
