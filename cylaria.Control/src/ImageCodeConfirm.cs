using System;
using System.Data;
using System.Drawing;
using cylaria.Core;
using System.Drawing.Imaging;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using cylaria.Authentication;

namespace cylaria.Control
{

    public class ImageCodeConfirm : Page
    {
        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                try
                {
                    // create a random code of 4 characters and store in session variable 
                    string code = CommonFunction.GetGuid().Substring(0, 4).ToUpper();
                    Session["CODECONFIRM"] = code;




                    // create a image 160 x 40
                    int Width = 160, Height = 40;
                    string file = UrlProvider.RootFolder + "/images/captcha.jpg";
                    string filepath = Server.MapPath(file);
                    System.Drawing.Image DefImage = System.Drawing.Image.FromFile(filepath);
                    Bitmap objImage = new Bitmap(Width, Height);
                    Graphics g = Graphics.FromImage(objImage);
                    g.DrawImage(DefImage, 0, 0);
                    DefImage.Dispose();

                    // now draw the code string
                    System.Drawing.Font Font = new Font("Arial", 14, FontStyle.Bold);
                    PointF point = new PointF(20, 10);
                    g.DrawString(code, Font, Brushes.Crimson, point);
                    g.Dispose();
                    Font.Dispose();



                    // send the image to client and cleanup
                    Response.ContentType = "image/jpeg";
                    Response.Clear();
                    objImage.Save(Response.OutputStream, ImageFormat.Jpeg);
                    objImage.Dispose();
                    Response.Flush();
                    Response.End();

                }
                catch (Exception ex)
                {
                    Response.Write(ex.Message);
                }
            }
        }

        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
