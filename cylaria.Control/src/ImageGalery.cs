/*
 * An editor-only page. Load lists each file of the upload folder as a 100-pixel thumbnail served
 * by photo.aspx, and clicking one passes its URL to the opener window's SetImage and closes the
 * popup. An upload with an allowed extension is saved under a new GUID, and the page reloads to
 * show it.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using cylaria.Core;
using cylaria.Authentication;

namespace cylaria.Control
{
	/// <summary>
	/// The images of /upload/ for the forum's editors: each one links to the opener's SetImage with
	/// its photo.aspx URL; a new image is stored under a new id.
	/// </summary>
	public class ImageGalery : Page
	{
		protected Literal ltrImages;
		protected FileUpload fileImage;
		protected Label lblMessage;
		protected Button btnUpload;

		protected override void OnInit(EventArgs e)
		{
			this.Load += new EventHandler(ImageGalery_Load);
			btnUpload.Click += new EventHandler(btnUpload_Click);
			base.OnInit(e);
		}

		private void ImageGalery_Load(object sender, EventArgs e)
		{
			if (!Authenticate.IsEditor)
			{
				Response.Redirect(UrlProvider.HomeUrl);
				return;
			}
			string html = "";
			foreach (string file in Directory.GetFiles(Server.MapPath(UrlProvider.RootFolder + "/upload/")))
			{
				string name = ImageLib.GetFileName(file, Path.DirectorySeparatorChar);
				// The URL drops the extension: "abc.png" becomes photo.aspx/abc, while a name
				// without a dot is kept whole.
				string url = UrlProvider.RootFolder + "/photo.aspx/" + name.Substring(0, name.LastIndexOf('.') < 0 ? name.Length : name.LastIndexOf('.'));
				html += "<a href=\"javascript:window.opener.SetImage('" + url + "');window.close();\"><img src=\"" + url + "/100\" alt=\"" + HttpUtility.HtmlEncode(name) + "\"></a> ";
			}
			ltrImages.Text = html;
		}

		private void btnUpload_Click(object sender, EventArgs e)
		{
			// The extension is compared lower-cased, so "PNG" is accepted and stored as .png.
			string ext = ImageLib.GetExtension(fileImage.FileName).ToLower();
			if (ext != "jpg" && ext != "jpeg" && ext != "gif" && ext != "png")
			{
				lblMessage.Text = "Only .jpg, .gif and .png images";
				return;
			}
			fileImage.SaveAs(Server.MapPath(UrlProvider.RootFolder + "/upload/" + CommonFunction.GetGuid() + "." + ext));
			Response.Redirect(Request.RawUrl);
		}
	}
}
