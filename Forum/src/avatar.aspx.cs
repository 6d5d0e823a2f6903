/*
 * Builds the avatar picker page. On first load it lists the files in the site's images/avatars
 * folder and keeps those whose extension is gif, jpg or jpeg. It then renders them into the Xml
 * control through an XSL template. GenXML groups the images into rows of four; each image carries
 * its name, resolved URL and a javascript:doSelect link. Any exception on load is written into the
 * response as plain text.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;
using cylaria.Core;
using System.IO;

namespace Forum
{
    public class avatar : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected System.Web.UI.WebControls.Xml xmlTransformer;

        /// <summary>
        /// Returns the text after the last dot, or an empty string when there is no dot. For
        /// example, "a.b.JPG" gives "JPG".
        /// </summary>
        public string GetExtension(string file)
        {
            string str = file;
            string[] array = str.Split('.');
            if (array.Length > 1)
                return array[array.Length - 1];
            return "";
        }

        public bool IsImage(string file)
        {
            string ext = GetExtension(file);
            // Lowercasing makes the check case-insensitive, so "photo.JPG" counts as an image.
            ext = ext.ToLower();
            if (ext == "gif" || ext == "jpg" || ext == "jpeg")
                return true;
            return false;
        }

        /// <summary>
        /// Splits on any given separator; Page_Load passes the directory separator to cut a full
        /// path down to its file name. A string without the separator yields an empty string, not
        /// the string itself.
        /// </summary>
        public string GetFileName(string file, char spliter)
        {
            string str = file;
            string[] array = str.Split(spliter);
            if (array.Length > 1)
                return array[array.Length - 1];
            return "";
        }

        private XmlDocument GenXML(ArrayList files, string related_path)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<galery></galery>");
            XmlElement node = doc.DocumentElement;
            // Images are appended to the current row, and a new row starts after every fourth; for
            // example, 9 files give rows of 4, 4 and 1. The final AppendChild adds the last row
            // even when it is empty, which happens when the count is zero or a multiple of four.
            XmlElement xrow = doc.CreateElement("row");
            for (int i = 0; i < files.Count; i++)
            {
                string img_url = this.ResolveUrl(related_path + files[i].ToString());
                string url_javascript = "javascript:doSelect('" + img_url + "');";
                string url_del = "ImageGalery.aspx?action=ImageFileDel&id=" + img_url;
                XmlElement element = doc.CreateElement("img");
                CommonFunction.AddNode(doc, element, "imgname", files[i].ToString());
                CommonFunction.AddNode(doc, element, "imgpath", img_url);
                CommonFunction.AddNode(doc, element, "js", url_javascript);

                xrow.AppendChild(element);
                if ((i + 1) % 4 == 0)
                {
                    node.AppendChild(xrow);
                    xrow = doc.CreateElement("row");
                }
            }
            node.AppendChild(xrow);
            return doc;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {

                if (!this.Page.IsPostBack)
                {
                    string related_path = UrlProvider.RootFolder + "/images/avatars/";
                    string path = Server.MapPath(related_path);

                    // Directory.GetFiles returns full paths, so each one is cut back to a file
                    // name before being joined to related_path as a URL.
                    string[] files = Directory.GetFiles(path);
                    ArrayList arr = new ArrayList();

                    for (int i = 0; i < files.Length; i++)
                    {
                        if (IsImage(files[i]))
                        {
                            string temp = GetFileName(files[i], Path.DirectorySeparatorChar);
                            arr.Add(temp);
                        }
                    }

                    XmlDocument doc = GenXML(arr, related_path);
                    string xsl = this.ResolveUrl("~/Desktops/Forum/Template/avatars.xsl");
                    CommonFunction.XMLTransform(this.xmlTransformer, xsl, doc);
                }
            }
            catch (Exception er)
            {
                Response.Write(er.Message);
            }
        }
    }
}
