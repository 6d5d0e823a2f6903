/*
 * Serves an uploaded image resized to a size taken from the request path. Parsing fills the code,
 * width and height fields, and GetFile finds the upload whose name starts with the code.
 * CalculateSize fills in whichever dimension was not given, and the image is redrawn at that size
 * and written out as JPEG. When no file matches, the page renders normally.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using cylaria.Authentication;

namespace cylaria.Control
{
	public class vsPhoto : System.Web.UI.Page
	{
		protected override void OnInit(EventArgs e)
		{
			this.Load += new System.EventHandler(this.vsPhoto_Load);
			base.OnInit(e);
		}
		int wid = 0;
		int hei = 0;
		string code = "";
		/// <summary>
		/// For /photo/abc12/200 the split gives "", "photo", "abc12", "200": code becomes abc12,
		/// width 200, and height stays 0.
		/// </summary>
		private void Parsing()
		{
			string url = Request.Path;
			string[] paths = url.Split('/');
			if (paths.Length > 2)
				code = paths[2];
			if (paths.Length > 3)
				wid = Convert.ToInt32(paths[3]);
			if (paths.Length > 4)
				hei = Convert.ToInt32(paths[4]);
		}
		private string GetFile()
		{
			if (code != "")
			{
				// Returns the first file in the upload folder whose name begins with the code;
				// without a code or a match the result is empty.
				string[] files = Directory.GetFiles(Server.MapPath("/upload/"), code + "*");
				if (files.Length > 0)
					return files[0];
			}
			return "";
		}
		/// <summary>
		/// Fills a missing side from the image's own ratio: width 200 on an 800x600 image gives
		/// height 200*600/800 = 150. With neither side given, the original size is kept.
		/// </summary>
		private void CalculateSize(int imgWid, int imgHei)
		{
			if (wid == 0 && hei == 0)
			{
				wid = imgWid;
				hei = imgHei;
			}
			if (wid !=0 && hei == 0)
				hei = wid * imgHei / imgWid;
				if (wid == 0 && hei != 0)
					wid = hei * imgWid / imgHei;

		}
		
		private void vsPhoto_Load(object sender, System.EventArgs e)
		{
			Parsing();
			string file = GetFile();
			if (file == "")
				return;
			if (File.Exists(file))
			{
				System.Drawing.Image DefImage = System.Drawing.Image.FromFile(file);
				CalculateSize(DefImage.Width, DefImage.Height);
				Bitmap objImage = new Bitmap(wid, hei);
				Graphics g = Graphics.FromImage(objImage);
				//Hien thi hinh trong khung
				g.DrawImage(DefImage, 0, 0, wid, hei);
				g.Dispose();
				DefImage.Dispose();

				// send the image to client and cleanup
				Response.ContentType = "image/jpeg";
				Response.Clear();
				objImage.Save(Response.OutputStream, ImageFormat.Jpeg);
				objImage.Dispose();
				Response.Flush();
				Response.End();

			}
		}
	}
}
