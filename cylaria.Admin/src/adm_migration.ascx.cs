/*
 * Renames a site within one table. On first load the drop-down is filled with every base table
 * from INFORMATION_SCHEMA.TABLES except dtproperties. Run issues an UPDATE that changes SiteName
 * from the first text box's value to the second's in the chosen table, then shows an alert.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using cylaria.Core;
using cylaria.Authentication;

namespace cylaria.Admin
{
	public class adm_migration : System.Web.UI.UserControl
	{
		protected TextBox txtFromSite;
		protected TextBox txtToSite;
		protected DropDownList ddlTable;
		protected Button btnRun;

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			btnRun.Click += new EventHandler(btnRun_Click);
			this.Load += new EventHandler(adm_migration_Load);
			base.OnInit(e);
		}

		#endregion

		private void btnRun_Click(object sender, EventArgs e)
		{
			try
			{
				// Closing brackets in the table name are doubled to stay inside the [ ]
				// identifier, and quotes in site names are doubled inside the literals, so a'b
				// becomes 'a''b'. A table without a SiteName column makes Execute throw, and the
				// message is written out.
				string sql = "UPDATE [" + ddlTable.SelectedValue.Replace("]", "]]") + "] SET SiteName='" + txtToSite.Text.Replace("'", "''") + "' WHERE SiteName='" + txtFromSite.Text.Replace("'", "''") + "'";
				DataFactory.Execute(sql);
				this.Page.RegisterClientScriptBlock("migrations", "<script>alert('thanh cong!');</script>");
			}
			catch (Exception ex)
			{
				Response.Write(ex.Message);
			}
		}

		private void adm_migration_Load(object sender, System.EventArgs e)
		{
			try
			{
				if (!this.Page.IsPostBack)
				{
					string sql = @"SELECT * FROM INFORMATION_SCHEMA.TABLES
										WHERE TABLE_TYPE = 'BASE TABLE' AND TABLE_NAME<>'dtproperties'
										ORDER BY TABLE_TYPE";
					DataTable dtTable = DataFactory.SelectTable(sql);
					ddlTable.DataSource = dtTable;
					ddlTable.DataTextField = "TABLE_NAME";
					ddlTable.DataValueField = "TABLE_NAME";
					ddlTable.DataBind();
				}

			}
			catch (Exception ex)
			{
				Response.Write(ex.Message);
			}
		}
	}
}
