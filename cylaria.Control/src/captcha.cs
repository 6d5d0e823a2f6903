/*
 * Serves a CAPTCHA image on the first (non-postback) request. Five uppercase characters taken from
 * a new GUID are stored in Session["CAPTCHA"], then drawn over a randomly chosen background
 * picture on a 140x60 bitmap. That bitmap is written to the response as a JPEG and the response
 * ends. One Random instance drives the background, starting point, font, colour and each
 * character's vertical jitter. Any exception writes its message as text instead.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace cylaria.Control
{
	/// <summary>
	/// Summary description for captcha.
	/// </summary>
	public class captcha : System.Web.UI.Page
	{
		override protected void OnInit(EventArgs e)
		{
			this.Load += new System.EventHandler(this.captcha_Load);
			base.OnInit(e);
		}

		/// <summary>
		/// Distorts the bitmap in place with a wave. Each pixel copies from the clone at x +
		/// A·sin(πy/60), y + A·cos(πx/64). A is 5–19 and is positive only when rnd.Next(3) is 1.
		/// For example, A=10 and y=30 give sin(π/2)=1, so the source x shifts by +10. Reading from
		/// the clone keeps already-shifted pixels from being read again. Out-of-range source
		/// coordinates fall back to 0.
		/// </summary>
		private Bitmap TransformImage(Bitmap bmp, Random rnd)
		{
			int nWidth = bmp.Width;
			int nHeight = bmp.Height;
			double nAmplitude = rnd.Next(5, 20) * (rnd.Next(3) == 1 ? 1 : -1);

			Bitmap oldBmp = (Bitmap) bmp.Clone();
			try
			{
				for (int y = 0; y < nHeight; ++y)
				{
					for (int x = 0; x < nWidth; ++x)
					{
						int xo = (int)(x + nAmplitude * Math.Sin(Math.PI * y / 60));
						int yo = (int)(y + nAmplitude * Math.Cos(Math.PI * x / 64));
						if (xo < 0 || xo >= nWidth)
							xo = 0;
						if (yo < 0 || yo >= nHeight)
							yo = 0;

						bmp.SetPixel(x, y, oldBmp.GetPixel(xo, yo));
					}
				}
			}
			finally
			{
				if (oldBmp != null)
					oldBmp.Dispose();
			}

			return bmp;
		}

		/// <summary>
		/// rnd.Next(6) gives 0–5. Values 0–4 pick a colour and 5 keeps Black.
		/// </summary>
		private Brush GetBrush(Random rnd)
		{
			Brush brush = Brushes.Black;
			switch (rnd.Next(6))
			{
				case 0:
					brush = Brushes.DarkCyan;
					break;
				case 1:
					brush = Brushes.DarkGreen;
					break;
				case 2:
					brush = Brushes.Crimson;
					break;
				case 3:
					brush = Brushes.DarkViolet;
					break;
				case 4:
					brush = Brushes.DarkOliveGreen;
					break;
			}
			return brush;
		}

		/// <summary>
		/// Picks a family from rnd.Next(4), where 0 keeps Tahoma, and a style from rnd.Next(3),
		/// where 0 keeps Regular. The size is 20. The caller owns the returned Font and must
		/// dispose it.
		/// </summary>
		private Font GenFont(Random rnd)
		{
			int a = rnd.Next(4);
			int fstype = rnd.Next(3);
			string family = "Tahoma";
			System.Drawing.FontStyle style = FontStyle.Regular;
			switch (a)
			{
				case 1:
					family = "Arial";
					break;
				case 2:
					family = "Verdana";
					break;
				case 3:
					family = "Times New Roman";
					break;
			}
			switch (fstype)
			{
				case 1:
					style = FontStyle.Bold;
					break;
				case 2:
					style = FontStyle.Italic;
					break;
			}

			return new Font(family , 20 , style);
		}

		/// <summary>
		/// Maps rnd.Next(4) to captcha_00.jpg through captcha_03.jpg and returns the physical path.
		/// The file may be missing, so the caller checks it.
		/// </summary>
		private string randomImage(Random rnd)
		{
			int a = rnd.Next(4);
			string path = this.Server.MapPath(this.ResolveUrl("~/images/captcha_00.jpg"));
			switch (a)
			{
				case 1:
					path = this.Server.MapPath(this.ResolveUrl("~/images/captcha_01.jpg"));
					break;
				case 2:
					path = this.Server.MapPath(this.ResolveUrl("~/images/captcha_02.jpg"));
					break;
				case 3:
					path = this.Server.MapPath(this.ResolveUrl("~/images/captcha_03.jpg"));
					break;
			}
			return path;
		}

		/// <summary>
		/// The whole string uses one font and one brush. Each character is offset vertically by
		/// rnd.Next(13)-5, which is -5 to 7, and x advances by only half the measured width, so
		/// neighbouring characters overlap. For example, a measured width of 24 moves the next
		/// character 12 to the right.
		/// </summary>
		private void Drawing(Graphics gr , string s , PointF p , Random rnd)
		{
			//Draw String
			float x = p.X;
			float y = p.Y;

			Font f = GenFont( rnd);
			Brush brush = GetBrush(rnd);
			char[] cnet = s.ToCharArray();
			for(int i = 0; i < cnet.Length; i++)
			{
				string T = cnet[i].ToString();
				SizeF mrk = gr.MeasureString(T, f);
				gr.DrawString(T, f, brush, new PointF(x,y +(rnd.Next(13)-5)));
				x = x+mrk.Width/2;
			}
			f.Dispose();
		}

		private void captcha_Load(object sender, System.EventArgs e)
		{
			try 
			{
				if (!this.Page.IsPostBack) 
				{
					Random rnd = new Random();
					// Format "N" gives 32 hex digits without hyphens. Only the first five are
					// kept, uppercased.
					string txt = Guid.NewGuid().ToString("N").Substring(0 , 5).ToUpper();

					Session["CAPTCHA"] = txt;
					int W = 140; int H = 60;
					System.Drawing.Bitmap pImg = new System.Drawing.Bitmap(W , H);
					System.Drawing.Graphics pMap = System.Drawing.Graphics.FromImage(pImg);
					string path = randomImage(rnd);
					if (File.Exists(path))
					{
						System.Drawing.Image img = System.Drawing.Image.FromFile(path);
						pMap.DrawImage(img , 0 , 0 , W , H);
						img.Dispose();
					}
					// The text starts at x 12–17 and y 6–11.
					PointF pf = new PointF(rnd.Next(6) + 12 , 6 + rnd.Next(6));
					Drawing(pMap , txt , pf , rnd);
					pMap.Dispose();
					Response.ContentType = "image/jpeg";
					// Clear and End keep the page's own markup out of the response, so only the
					// JPEG bytes are sent.
					Response.Clear();  
					pImg.Save(Response.OutputStream, ImageFormat.Jpeg);
					pImg.Dispose();
					Response.Flush();
					Response.End();
				}
			} 
			catch (Exception pErr) 
			{ 
				Response.Write(pErr.Message);
			}
		}
	}
}
