using System;
using System.Data;
using System.Xml;

using cylaria.Core;
using cylaria.Authentication;

namespace downloads
{
	

	/// <summary>
	/// Summary description for downloads_list.
	/// </summary>
	public class downloads_list : cylaria.Core.Window	{

	
		protected vs.Paging.vsPaging pager;
		protected System.Web.UI.WebControls.Xml xml;

		protected System.Web.UI.WebControls.HyperLink lnkUpload;
		private int paging()
		{
			int pcur=0;
			if(Request.QueryString["ID"]!=null)
				pcur=Convert.ToInt32(Request.QueryString["ID"])-1;
			string sql="select count(id) from downloads";
			object or=DataFactory.ExecuteScalar(sql);
			if(or!=null)
			{
				int total=Convert.ToInt32(or);
				// This is a ceiling division. With 25 rows and a page size of 10, max is 2;
				// because 20 is less than 25 it becomes 3.
				int max=total/CommonFunction.PageSize;
				if(max*CommonFunction.PageSize <total) ++max;
				if(max>1) 
				{
					// The URL carries an @@page marker and is passed to the pager along with the
					// page count and the current index.
					string url=UrlProvider.AdminUrl("downloads","list","@@page");

					pager.Visible=true;
					pager.showing(max,pcur,url);
				}
			}
			return pcur;
		}
		
		private XmlDocument LoadData(int pg)
		{
			// This is the row offset. Index 2 with a page size of 10 gives start 20.
			int start=pg* CommonFunction.PageSize;
			string sql="select * from Downloads Order by PostedDate desc";

			DataTable dt= DataFactory.LoadPage(sql,start,CommonFunction.PageSize);
				
			XmlDocument xmldoc=new XmlDocument();
			xmldoc.LoadXml("<files></files>");
			XmlElement root=xmldoc.DocumentElement;

		
			
			bool isEditor=Authenticate.IsEditor;
			
			for(int i=0; i<dt.Rows.Count; i++) 
			{
				string id=dt.Rows[i]["ID"].ToString();
				string url=UrlProvider.AdminUrl("downloads","edit",id);

				// The view link passes the row's id under the same "id" key that
				// Download.ProcessRequest reads.
				string urlview=cylaria.Core.UrlProvider.RootFolder + "/downloads.ashx?id=" + id;
						
				XmlElement file=xmldoc.CreateElement("file");
				CommonFunction.AddNode(xmldoc,file,"Filename",dt.Rows[i]["Filename"].ToString());
				CommonFunction.AddNode(xmldoc,file,"Description",dt.Rows[i]["Description"].ToString());
				CommonFunction.AddNode(xmldoc,file,"Username",dt.Rows[i]["Username"].ToString());
				CommonFunction.AddNode(xmldoc,file,"PostedDate",dt.Rows[i]["PostedDate"].ToString());
				CommonFunction.AddNode(xmldoc,file,"Downloads",dt.Rows[i]["Downloads"].ToString());

				CommonFunction.AddNode(xmldoc,file,"link",urlview);

				// The edit link appears only for editors or the row's uploader. This matches the
				// owner limit in downloads_edit's save.
				if(isEditor ||(dt.Rows[i]["Username"].ToString()==Authenticate.UserName))
					CommonFunction.AddNode(xmldoc,file,"edit_link",url);
				root.AppendChild(file);
			}
			return xmldoc;
		}
		#region Page Events

		protected void Page_Load(object sender, System.EventArgs e)
		{
			try 
			{
				if(!Page.IsPostBack)
				{

				
					lnkUpload.NavigateUrl=UrlProvider.AdminUrl("downloads","upload");
					int pg=paging();
				
					XmlDocument xmldata= LoadData(pg);

					string filexsl="~/desktops/downloads/downloads_list.xsl";

					CommonFunction.XMLTransform(xml,filexsl,xmldata);
				
				}
			}
			catch(Exception ex) 
			{
				Response.Write(ex.Message);
			}
		}

		#endregion
}
}
