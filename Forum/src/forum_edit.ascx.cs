/*
 * Admin form for editing an existing forum. On first load it fills the category list, loads the
 * forum named by the ID query value and copies its fields into the controls. The forum ID is kept
 * in a label, whose text survives postbacks, and is read back when saving. Save builds a ForumInfo
 * from the controls and updates it, while delete removes the forum by the query-string ID. Both
 * then return to the forum admin list through btnCancel_Click, and errors are shown in lblMessage.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;

namespace Forum
{
	/// <summary>
	///		Summary description for forum_edit.
	/// </summary>
	public class forum_edit : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.WebControls.Label lblForumID;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.DropDownList ddlCat;
		protected System.Web.UI.WebControls.TextBox txtDescription;
		protected System.Web.UI.WebControls.TextBox txtOrderIndex;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnDelete;
		protected System.Web.UI.WebControls.Button btnCancel;

		/// <summary>
		/// Only checks that the order index parses as a 32-bit integer, so an empty box or "1.5"
		/// fails and shows the message.
		/// </summary>
		private bool validating()
		{
			try
			{
				int val = Convert.ToInt32(this.txtOrderIndex.Text);
			}
			catch
			{
				this.lblMessage.Text = "You have to enter a number";
				this.lblMessage.Visible = true;
				return false;
			}

			return true;
		}

		private void bind_category()
		{
			string sql = "SELECT CategoryName, CategoryID FROM FORUM_Category ORDER BY OrderIndex";
			DataTable tbCategory = cylaria.Core.DataFactory.SelectTable(sql);
			this.ddlCat.DataSource = tbCategory;
			this.ddlCat.DataTextField = "CategoryName";
			this.ddlCat.DataValueField = "CategoryID";
			this.ddlCat.DataBind();
		}

		protected void Page_Load(object sender, System.EventArgs e)
		{
			try
			{
				if (!Page.IsPostBack)
				{
					// Categories are bound first so the forum's category can be selected among the
					// loaded items.
					bind_category();
					ForumController fc = new ForumController();
					ForumInfo o = fc.Load(Request.QueryString["ID"]);

					ddlCat.SelectedValue = o.CategoryID;
					lblForumID.Text = o.ForumID;
					txtDescription.Text = o.Description;
					txtName.Text = o.ForumName;
					txtOrderIndex.Text = o.OrderIndex.ToString();
					// Adds a browser confirmation: cancelling the dialog returns false, so the
					// postback and the delete never happen.
					btnDelete.Attributes.Add("onclick", "if(!confirm('Ban co chac chan xoa?')) {return false;};");
				}

			}
			catch(Exception ex)
			{
				this.lblMessage.Text = ex.Message;
				this.lblMessage.Visible = true;
			}
		}

		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			try
			{
				ForumInfo o = new ForumInfo();
				o.CategoryID = ddlCat.SelectedValue;
				o.Description = txtDescription.Text;
				// The ID comes from the label filled on first load, not from the query string, so
				// the update targets the forum that was displayed.
				o.ForumID = this.lblForumID.Text;
				o.ForumName= txtName.Text;
				o.OrderIndex = Convert.ToInt32(txtOrderIndex.Text);

				
				ForumController fc = new ForumController();
				if ( ! this.validating() ) return;
				
	
				fc.Update(o);
				// Calling the cancel handler with a null sender reuses its redirect back to the
				// admin list after a successful update.
				this.btnCancel_Click(null, new EventArgs());
			}
			catch(Exception ex)
			{
				this.lblMessage.Text = ex.Message;
				this.lblMessage.Visible = true;
			}
		}

		protected void btnDelete_Click(object sender, System.EventArgs e)
		{
			try
			{
				ForumController fc = new ForumController();
				fc.Delete(Request.QueryString["ID"]);
				this.btnCancel_Click(null, new EventArgs());
			}
			catch(Exception ex)
			{
				this.lblMessage.Text = ex.Message;
				this.lblMessage.Visible = true;
			}
		}

		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			// The same redirect is used by save and delete, so all three buttons end on the forum
			// admin list.
			Response.Redirect(cylaria.Core.UrlProvider.AdminUrl("fr_forum", "admin"));
		}
	}
}
