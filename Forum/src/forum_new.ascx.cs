/*
 * Admin form for adding a forum under the category whose ID comes from the query string.
 * btnSave_Click runs validating first. That check trims the forum ID and rejects it when it is
 * blank, badly formed or already in FORUM_Forum, or when the order index is not an integer. Only
 * after that is a ForumInfo built and inserted. Every failure shows a message in lblMessage, and
 * success redirects to the forum admin list.
 */
using System;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using cylaria.Core;
namespace Forum
{
	/// <summary>
	///		Summary description for forum_new.
	/// </summary>
	public class forum_new : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.WebControls.TextBox txtForumID;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.Label lblCatID;
		protected System.Web.UI.WebControls.TextBox txtDescription;
		protected System.Web.UI.WebControls.TextBox txtOrderIndex;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;

		private bool validating()
		{

			// The trimmed value is written back so the existence check and the insert use the same
			// ID.
			txtForumID.Text = txtForumID.Text.Trim();
			if (txtForumID.Text == "")
			{
				this.lblMessage.Text = "You cannot left blank ForumID";
				this.lblMessage.Visible = true;
				return false;
			}

			if (! CommonFunction.validate_key(txtForumID.Text) )
			{
				this.lblMessage.Text = "ForumID is not valided, it accept : A..Z, a..z, -, _ ";
				this.lblMessage.Visible = true;
				return false;
			}

			try
			{
				string sql = "SELECT Count(*) FROM FORUM_Forum WHERE ForumID = @ForumID";
				DataParameter param = new DataParameter("@ForumID", txtForumID.Text);
				object obj = DataFactory.ExecuteScalar(sql, param);

				int count = 0;
				// A null scalar is counted as zero existing forums.
				if (obj != null) count = Convert.ToInt32( obj);
				if (count >= 1)
				{
					this.lblMessage.Text = "ForumID is exist";
					this.lblMessage.Visible = true;
					return false;
				}

			}
			catch(Exception ex)
			{
				this.lblMessage.Text = ex.Message;
				this.lblMessage.Visible = true;
				return false;
			}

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

		protected void Page_Load(object sender, System.EventArgs e)
		{
			try
			{
				// This runs on every request, postbacks included, so the category that gets saved
				// is the HTML-encoded query value of the current request.
				this.lblCatID.Text = System.Web.HttpUtility.HtmlEncode(Request.QueryString["ID"]);
			}
			catch(Exception ex)
			{
				Response.Write(ex.Message);
			}
		}

		protected void btnSave_Click(object sender, System.EventArgs e)
		{

			try
			{
				if (! this.validating() ) return;

				ForumInfo o = new ForumInfo();
				o.CategoryID = lblCatID.Text;
				o.Description = txtDescription.Text;
				o.ForumID = txtForumID.Text;
				o.ForumName = txtName.Text;
				o.OrderIndex = Convert.ToInt32(txtOrderIndex.Text);
				
				ForumController fc = new ForumController();
				fc.Insert(o);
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
			Response.Redirect(UrlProvider.AdminUrl("fr_forum", "admin"));
		}
	}
}
