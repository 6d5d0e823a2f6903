/*
 * An HTTP handler that sends a stored upload to a signed-in user as a file attachment. The id from
 * the query string is used to find the file in the downloads folder. The database supplies the
 * file's display name and has its download count raised. downloadit then copies the file to the
 * response in chunks and ends the response. Requests that are not signed in get a static message
 * page instead. GetFilePath is static so the edit control can use it to find the file it deletes.
 */
using System;
using System.Web;
using cylaria.Core;
using cylaria.Authentication;
namespace downloads
{
	/// <summary>
	/// Summary description for Downloads.
	/// </summary>
	public class Download : System.Web.IHttpHandler
	{
		#region Download Class
		
	
		private const int MAX_FILESIZE =5242880;
		private const int BUFF_SIZE=20480;
	

		#region Properties
		public bool IsReusable 
		{
			// Returning false makes ASP.NET create a new handler for each request.
			get { return false; }
		}

		#region Main	
		public static string GetFilePath(string id, HttpContext context)
		{
		
			string dir=context.Server.MapPath(UrlProvider.RootFolder +  "/downloads");
			// A null or empty id, or one containing * or ?, returns "", which callers treat as not
			// found. Otherwise the id becomes part of a file search pattern.
			if(id==null || id=="" || id.IndexOfAny(new char[]{'*','?'})>=0) return "";

			// The upload page saves files as id.ext, so for id "abc" the pattern "*abc*" matches
			// "abc.zip". The first match is used.
			string[] files=System.IO.Directory.GetFiles(dir,"*"+id+"*");
			if(files.Length>0) return files[0];
			return "";
			
		}

		private string LoadFileName(string id)
		{
			string sql="select filename from downloads where id=@id";
			DataParameter parar=new DataParameter("@id",id);
			object or=DataFactory.ExecuteScalar(sql,parar);
			if(or !=null) return or.ToString();
			return "";
		}
		private void UpdateDownloads(string id)
		{
			string sql="update downloads set downloads = downloads + 1 where id=@id";
			DataParameter parar=new DataParameter("@id",id);
			DataFactory.Execute(sql,parar);
		
		}
		public void ProcessRequest(HttpContext context)
		{
			try 
			{
				if(!context.Request.IsAuthenticated)
				{
					string path=context.Server.MapPath(cylaria.Core.UrlProvider.RootFolder + "/desktops/downloads/message.htm");
					string msg=cylaria.Core.CommonFunction.ReadFile(path);
					context.Response.Write(msg);
					return;
				}
	
				string id=context.Request.QueryString["id"];
				string path2=GetFilePath(id,context);
				
				// When no file is found, the response is left empty.
				if(path2 == "")
				{
					return;
				}
				HttpResponse res=context.Response;
				System.IO.FileInfo file=new System.IO.FileInfo(path2);
				
				res.ContentType="application/octet-stream";
				res.AddHeader("Content-Length",file.Length.ToString());
				string filename=LoadFileName(id);
				// If the row has no stored name, the file's own name on disk is used, split on
				// backslashes.
				if(filename =="") filename=ImageLib.GetFileName(file.FullName,'\\');
				res.AppendHeader("Content-Disposition", "Attachment; Filename=\"" + filename + "\"");
				
				// The count is raised before streaming starts.
				UpdateDownloads(id);

				downloadit(path2,res);
			}
			catch(Exception ex) 
			{
				context.Response.Write(ex.Message+":<b>"+ex.StackTrace + "</b>");
			}
		}
		public void downloadit(string fileName,HttpResponse response)
		{

			// The last chunk shrinks to what remains. For 25000 bytes the chunks are 10240, 10240
			// and 4520.
			int buff_Size=10240;
			System.IO.FileInfo file =new System.IO.FileInfo(fileName);
			long fSize = file.Length;
			
			byte[] bBuffer = new byte[buff_Size];
			using (System.IO.FileStream fDownload = new System.IO.FileStream(fileName,System.IO.FileMode.Open,System.IO.FileAccess.Read,System.IO.FileShare.Read))
			while (fSize> 0)
			{
				if (fSize < buff_Size)
					buff_Size = (int)fSize;
				fDownload.Read(bBuffer, 0, buff_Size);
				
				response.OutputStream.Write(bBuffer, 0, buff_Size);
				// Flushing each chunk sends the data as it is read instead of holding the whole
				// file in memory.
				response.Flush();
				fSize-=buff_Size;
			}
			// Ending the response here stops anything else from being added after the file bytes.
			response.End();
		}
		#endregion
		#endregion
		#endregion

	}
}
