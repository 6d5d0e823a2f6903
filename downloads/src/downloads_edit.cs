/*
 * A user control that edits a download's description or deletes the download, keyed by the ID in
 * the query string. On first load it fills the text box from the database. It shows the delete
 * button, with a confirm prompt, only to editors. Saving runs a single UPDATE whose WHERE clause
 * depends on the editor check. Deleting removes the disk file through Download.GetFilePath and
 * then the row, and both actions redirect to the site root.
 */
using System;
using System.Web;
using cylaria.Authentication;
using cylaria.Core;

namespace downloads {


	/// <summary>
	/// Summary description for downloads_edit.
	/// </summary>
	public class downloads_edit : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Label lblFilename;
		protected System.Web.UI.WebControls.TextBox txtDescription;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnDelete;

		#region Page events

		
		protected void Page_Load(object sender, System.EventArgs e)
		{
			try 
			{
				// Visitors who are not signed in are sent to the login page.
				if(!Request.IsAuthenticated)
				{
					Response.Redirect(UrlProvider.AdminUrl("user","login"));
					return;
				}
				if(!Page.IsPostBack)
				{
					// Without an ID nothing is loaded and the text box stays empty.
					if(Request.QueryString["ID"]==null)
						return;
					string sql="select Description from Downloads WHERE ID=@ID";
					DataParameter parar=new DataParameter("@ID",Request.QueryString["ID"]);
					object or=DataFactory.ExecuteScalar(sql,parar);
					if(or!=null)
						txtDescription.Text=or.ToString();
					if(Authenticate.IsEditor)
					{
						btnDelete.Visible=true;
						// If the browser confirm returns false, the postback is cancelled, so
						// btnDelete_Click never runs.
						btnDelete.Attributes.Add("onclick","if(!confirm('Ban co chac chan xoa?')) {return false;};");
					}
				}
			}
			
			catch(Exception ex) 
			{
				Response.Write(ex.Message);
			}
		}

		#endregion

		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			try 
			{
				// Editors change any file; others only their own.
				string sql="UPDATE Downloads set Description=@Description WHERE ID=@ID" + (Authenticate.IsEditor ? "" : " AND Username=@Username");
				// @Username is always supplied, even when the editor form of the query does not
				// use it.
				DataParameter[] parars=new DataParameter[3];
				parars[0]=new DataParameter("@Description",txtDescription.Text.Trim());
				parars[1]=new DataParameter("@ID",Request.QueryString["ID"]);
				parars[2]=new DataParameter("@Username",Authenticate.UserName);
				
				DataFactory.Execute(sql,parars);
				Response.Redirect("/");
			}
			catch(Exception ex) 
			{
				Response.Write(ex.Message);
			}
		}

		protected void btnDelete_Click(object sender, System.EventArgs e)
		{
			try 
			{
				// The editor check is repeated on the server, so the delete does not depend on the
				// button being hidden.
				if(!Authenticate.IsEditor) return;
				string path=downloads.Download.GetFilePath(Request.QueryString["ID"],HttpContext.Current);
				// GetFilePath returns "" when nothing matches, and File.Exists is false for "". In
				// that case only the database row is removed.
				if(System.IO.File.Exists(path))
					System.IO.File.Delete(path);
															   
				string sql="delete from downloads where id=@id";
				DataParameter parar=new DataParameter("@id",Request.QueryString["ID"]);
				DataFactory.Execute(sql,parar);
				Response.Redirect("/");
			}
			catch(Exception ex) 
			{
				Response.Write(ex.Message);
			}

		}
	}
}
