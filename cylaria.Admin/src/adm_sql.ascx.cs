/*
 * Admin SQL console that checks admin rights on every load and fills the table drop-down once.
 * Three buttons share the dgResult grid: one lists base tables and one lists the chosen table's
 * columns. Run executes the typed text either as a query whose rows are shown or as a command
 * whose affected count is shown.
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
	public class adm_sql : System.Web.UI.UserControl
	{
		protected TextBox txtAuthenticate;
		protected TextBox txtQuery;
		protected DropDownList ddlTablename;
		protected Button btnRun;
		protected Button btnTree;
		protected Button btnTable;
		protected Label lblMessage;
		protected DataGrid dgResult;

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			this.Load += new EventHandler(adm_sql_Load);
			btnRun.Click += new EventHandler(btnRun_Click);
			btnTable.Click += new EventHandler(btnTable_Click);
			btnTree.Click += new EventHandler(btnTree_Click);
			base.OnInit(e);
		}

		#endregion

		private void btnTree_Click(object sender, EventArgs e)
		{
			try
			{
				string sql = @"SELECT * FROM INFORMATION_SCHEMA.TABLES
										WHERE TABLE_TYPE = 'BASE TABLE' AND TABLE_NAME<>'dtproperties'
										ORDER BY TABLE_TYPE";
				DataTable dtTable = DataFactory.SelectTable(sql);
				dgResult.DataSource = dtTable;
				dgResult.DataBind();
			}
			catch (Exception ex)
			{
				Response.Write(ex.Message);
			}
		}

		private void btnTable_Click(object sender, EventArgs e)
		{
			try
			{
				// Joins columns to their types on xtype and to their table by id, in column order.
				// The sysname type is skipped because it shares nvarchar's xtype and would list
				// such columns twice.
				string sql = @"SELECT A.name, B.name As typeName, A.length, B.length As sizeLength
									FROM SysColumns A, SysTypes B, SysObjects C
									WHERE A.id=C.id AND A.xtype=B.xtype AND B.name<>'sysname'
                                    AND C.name='" + ddlTablename.SelectedValue.Replace("'", "''") + "' ORDER BY A.ColOrder";
				DataTable dtTable = DataFactory.SelectTable(sql);
				dgResult.DataSource = dtTable;
				dgResult.DataBind();
			}
			catch (Exception ex)
			{
				Response.Write(ex.Message);
			}
		}

		private void btnRun_Click(object sender, EventArgs e)
		{
			try
			{
				// Chooses by the position of the first "select" before trimming. Within the first
				// five characters, as in "  SELECT *", the text runs as a query. If it is absent
				// or later, as in "update t set a=(select 1)", it runs as a command.
				int idx = txtQuery.Text.ToLower().IndexOf("select");
				if ((idx < 0) || (idx >= 5))
				{
					int countItem = DataFactory.Execute(txtQuery.Text.Trim());
					lblMessage.Text = countItem.ToString();
				}
				else
				{
					DataTable dtResult = DataFactory.SelectTable(txtQuery.Text.Trim());
					dgResult.DataSource = dtResult;
					dgResult.DataBind();
                    lblMessage.Text = dtResult.Rows.Count.ToString ();
				}
				
			}
			catch (Exception ex)
			{
				Response.Write(ex.Message);
			}
		}

		private void adm_sql_Load(object sender, System.EventArgs e)
		{
			try
			{
				// Runs on postbacks too, before any button handler.
				if (!Authenticate.IsAdmin) Response.Redirect(UrlProvider.HomeUrl);
				if (!this.Page.IsPostBack)
				{
					string sql = @"SELECT * FROM INFORMATION_SCHEMA.TABLES
										WHERE TABLE_TYPE = 'BASE TABLE' AND TABLE_NAME<>'dtproperties'
										ORDER BY TABLE_TYPE";
					DataTable dtTable = DataFactory.SelectTable(sql);
					ddlTablename.DataSource = dtTable;
					ddlTablename.DataTextField = "TABLE_NAME";
					ddlTablename.DataValueField = "TABLE_NAME";
					ddlTablename.DataBind();
				}
			}
			catch (Exception ex)
			{
				Response.Write(ex.Message);
			}
		}
	}
}
