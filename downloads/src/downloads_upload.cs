/*
 * A page where a signed-in user uploads a file with a description. validating rejects an empty
 * selection and any extension outside the allowed set. btnSave_Click saves the file under a new
 * GUID name that keeps the original extension. It then inserts a Downloads row with the original
 * file name, description, uploader, time and a zero count. The download handler later finds the
 * file by that GUID and serves it under the stored name.
 */
using System;
using cylaria.Core;
using cylaria.Authentication;

namespace downloads
{
	/// <summary>
	/// Summary description for downloads_upload.
	/// </summary>
	public class downloads_upload : Window
	{
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.WebControls.FileUpload file;
		protected System.Web.UI.WebControls.TextBox txtDescription;
		protected System.Web.UI.WebControls.Button btnSave;

		#region Page events
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Response.Redirect ends the response by default, so anonymous requests stop here.
			if(!Request.IsAuthenticated) Response.Redirect(UrlProvider.AdminUrl("user","login"));		
		}
		private bool AcceptFile(string ext)
		{
			// The comparison ignores case, so "PDF" is accepted. The extension is compared without
			// a leading dot.
			ext=ext.ToLower();
			if(ext=="zip" || ext=="rar" ||ext=="doc" || ext=="pdf" || ext=="ppt" || ext=="xls")
				return true;
			return false;
		}
		private bool validating() 
		{
			// An empty posted file name means no file was chosen.
			if(file.PostedFile.FileName=="") 
			{
				lblMessage.Text="Ban phai chon file de upload";
				lblMessage.Visible=true;
				return false;
			}
		
			string ext=ImageLib.GetExtension(file.PostedFile.FileName);
			if(!AcceptFile(ext))
			{
				lblMessage.Text="he thong chi cho phep upload cac file duoi .zip .rar .doc .pdf .ppt .xls";
				lblMessage.Visible=true;
				return false;
			}
			
			return true;
		}
		protected void btnSave_Click(object sender, System.EventArgs e)
		{
		
			try 
			{
				if(!validating())
					return;
				string id=CommonFunction.GetGuid();
				string filename=ImageLib.GetFileName(file.PostedFile.FileName,'\\');
				string ext=ImageLib.GetExtension(filename);

				// The disk name is id.ext, which GetFilePath's "*id*" pattern matches. The user's
				// original name is kept only in the database.
				string path=Server.MapPath(UrlProvider.RootFolder+"/downloads/" + id +"."+ ext);
				file.PostedFile.SaveAs(path);
							
				string sql="INSERT INTO Downloads (ID, Filename, Description, Username, PostedDate, Downloads) " +
					" VALUES (@ID, @Filename, @Description, @Username, @PostedDate, @Downloads)";

				DataParameter[] parars=new DataParameter[6];
				parars[0]=new DataParameter("@ID",id);
				parars[1]=new DataParameter("@Filename",filename);
				parars[2]=new DataParameter("@Description",txtDescription.Text.Trim());
				parars[3]=new DataParameter("@Username",Authenticate.UserName);
				parars[4]=new DataParameter("@PostedDate",DateTime.Now);
				// The count starts at zero, and Download.UpdateDownloads raises it for each
				// download request.
				parars[5]=new DataParameter("@Downloads",0);
																										   
				DataFactory.Execute(sql,parars);
				Response.Redirect("/");
			}
			catch(Exception ex) 
			{
				Response.Write(ex.Message);
			}
		}

		#endregion
	}
}
