using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Web;
using cylaria.Core;

namespace cylaria.Tests
{
	/// <summary>
	/// A browser for the tests: the site that tests/run.sh starts on a copy of web/, with its
	/// cookies; it posts forms back with their hidden fields.
	/// </summary>
	public class Site
	{
		public const string Root = "http://127.0.0.1:8091";
		public const string Folder = "/tmp/cylaria-test-site";
		private readonly HttpClient client;
		public string Url = "";

		public Site(bool followRedirects = true)
		{
			HttpClientHandler handler = new HttpClientHandler();
			handler.CookieContainer = new CookieContainer();
			handler.AllowAutoRedirect = followRedirects;
			client = new HttpClient(handler);
			client.Timeout = TimeSpan.FromMinutes(3);
		}

		public HttpResponseMessage Send(HttpRequestMessage request)
		{
			if (Url != "" && request.Headers.Referrer == null) request.Headers.Referrer = new Uri(Root + Url);
			HttpResponseMessage response = client.SendAsync(request).Result;
			Url = response.RequestMessage.RequestUri.PathAndQuery;
			return response;
		}

		public string Get(string path)
		{
			return Send(new HttpRequestMessage(HttpMethod.Get, Root + path)).Content.ReadAsStringAsync().Result;
		}

		/// <summary>
		/// Opens the page, fills the fields (by the end of their names) and clicks the button.
		/// </summary>
		public string Post(string path, Dictionary<string, string> fields, string button)
		{
			return Submit(Get(path), fields, button);
		}

		/// <summary>
		/// Posts the page last opened (its html) back: the fields, then the button or, with no
		/// button, the control that raised a postback event and its argument.
		/// </summary>
		public string Submit(string html, Dictionary<string, string> fields, string button, string eventTarget = null, string eventArgument = "")
		{
			MultipartFormDataContent form = new MultipartFormDataContent();
			Dictionary<string, string> values = new Dictionary<string, string>();
			foreach (Match m in Regex.Matches(html, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
				values[m.Groups[1].Value] = HttpUtility.HtmlDecode(m.Groups[2].Value);
			foreach (KeyValuePair<string, string> field in fields)
				values[FieldName(html, field.Key)] = field.Value;
			if (button != null) values[FieldName(html, button)] = "submit";
			else
			{
				values["__EVENTTARGET"] = Regex.Match(html, "__doPostBack\\('([^']*\\$" + eventTarget + ")'").Groups[1].Value;
				values["__EVENTARGUMENT"] = eventArgument;
			}
			foreach (KeyValuePair<string, string> v in values) form.Add(new StringContent(v.Value), v.Key);
			foreach (Tuple<string, string, byte[]> file in files)
			{
				// As a browser does, an empty choice is sent as a part with an empty file name.
				ByteArrayContent part = new ByteArrayContent(file.Item3);
				part.Headers.Add("Content-Disposition", "form-data; name=\"" + FieldName(html, file.Item1) + "\"; filename=\"" + file.Item2 + "\"");
				form.Add(part);
			}
			files.Clear();
			HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, Root + Url);
			request.Content = form;
			return Send(request).Content.ReadAsStringAsync().Result;
		}

		private readonly List<Tuple<string, string, byte[]>> files = new List<Tuple<string, string, byte[]>>();

		/// <summary>
		/// Chooses a file for the file field, sent with the next post.
		/// </summary>
		public void Choose(string field, string fileName, byte[] content)
		{
			files.Add(Tuple.Create(field, fileName, content));
		}

		private static string FieldName(string html, string id)
		{
			Match m = Regex.Match(html, "name=\"([^\"]*\\$)?" + Regex.Escape(id) + "\"");
			if (!m.Success) throw new ArgumentException("no field " + id + " in the page");
			return m.Value.Substring(6, m.Value.Length - 7);
		}

		public string SignIn(string userName, string password)
		{
			return Post("/admin.aspx?domain=user&action=login", new Dictionary<string, string> {
				{ "txtUserName", userName }, { "txtPassword", password } }, "btnLogin");
		}

		/// <summary>
		/// Reads the code of ImageCodeConfirm.aspx as a person would: each letter is the one whose
		/// drawing, in the page's font on its background, looks most like the image there.
		/// </summary>
		public string ReadImageCode()
		{
			byte[] jpeg = Send(new HttpRequestMessage(HttpMethod.Get, Root + "/ImageCodeConfirm.aspx")).Content.ReadAsByteArrayAsync().Result;
			Bitmap image = new Bitmap(new System.IO.MemoryStream(jpeg));
			string code = "";
			for (int k = 0; k < 4; k++)
			{
				string best = "";
				double bestScore = double.MaxValue;
				foreach (char c in "0123456789ABCDEF")
				{
					double score = Compare(image, code, code + c);
					if (score < bestScore) { bestScore = score; best = code + c; }
				}
				code = best;
			}
			return code;
		}

		private static double Compare(Bitmap image, string before, string text)
		{
			using (Bitmap drawn = new Bitmap(image.Width, image.Height))
			using (Graphics g = Graphics.FromImage(drawn))
			using (Font font = new Font("Arial", 14, FontStyle.Bold))
			{
				g.DrawImage(Image.FromFile(System.IO.Path.Combine(SchemaFixture.SetupFolder, "../images/captcha.jpg")), 0, 0);
				g.DrawString(text, font, Brushes.Crimson, new PointF(20, 10));
				int from = before == "" ? 0 : 20 + (int)g.MeasureString(before, font).Width - 6;
				int to = Math.Min(image.Width, 20 + (int)g.MeasureString(text, font).Width);
				double sum = 0;
				for (int x = from; x < to; x++)
					for (int y = 0; y < image.Height; y++)
					{
						Color a = image.GetPixel(x, y), b = drawn.GetPixel(x, y);
						sum += Math.Abs(a.R - b.R) + Math.Abs(a.G - b.G) + Math.Abs(a.B - b.B);
					}
				return sum / Math.Max(1, to - from);
			}
		}

		/// <summary>
		/// Reads the code of captcha.aspx: its five letters are drawn in one font and colour on a
		/// plain background, each from the middle of the one before, a little up or down. Letter by
		/// letter, the one whose drawing best matches the image there is taken, in the font where
		/// the whole code matches best.
		/// </summary>
		public string ReadCaptcha()
		{
			byte[] jpeg = Send(new HttpRequestMessage(HttpMethod.Get, Root + "/captcha.aspx")).Content.ReadAsByteArrayAsync().Result;
			bool[,] ink = Ink(new Bitmap(new System.IO.MemoryStream(jpeg)));
			string best = "";
			int bestScore = int.MaxValue;
			HashSet<string> tried = new HashSet<string>();
			foreach (string family in new[] { "Tahoma", "Arial", "Verdana", "Times New Roman" })
				foreach (FontStyle style in new[] { FontStyle.Regular, FontStyle.Bold, FontStyle.Italic })
					using (Font font = new Font(family, 20, style))
					{
						if (!tried.Add(font.FontFamily.Name + style)) continue;
						bool[,] drawn = new bool[140, 60];
						string code = "";
						float x = 12;
						for (int k = 0; k < 5; k++)
						{
							int letterScore = int.MaxValue, top = 0;
							char letter = ' ';
							float at = x, width = 0, w;
							for (float x1 = x; x1 < (k == 0 ? 18 : x + 1); x1++)
								foreach (char c in "0123456789ABCDEF")
									for (int y = 1; y <= 18; y++)
									{
										int score = Mismatch(ink, drawn, Glyph(font, c, x1, out w), (int)x1, y, k == 4 ? 140 : (int)(x1 + w / 2));
										if (score < letterScore) { letterScore = score; letter = c; at = x1; top = y; width = w; }
									}
							bool[,] glyph = Glyph(font, letter, at, out w);
							for (int i = 0; i < 60; i++)
								for (int j = 0; j < 70; j++)
									if (glyph[i, j] && (int)at - 10 + i < 140 && top - 10 + j >= 0 && top - 10 + j < 60) drawn[(int)at - 10 + i, top - 10 + j] = true;
							code += letter;
							x = at + width / 2;
						}
						int total = Mismatch(ink, drawn, new bool[60, 70], 0, 0, 140);
						if (total < bestScore) { bestScore = total; best = code; }
					}
			return best;
		}

		private static bool[,] Ink(Bitmap image)
		{
			bool[,] ink = new bool[image.Width, image.Height];
			int darkest = 765;
			for (int i = 0; i < image.Width; i++)
				for (int j = 0; j < image.Height; j++) { Color p = image.GetPixel(i, j); darkest = Math.Min(darkest, p.R + p.G + p.B); }
			for (int i = 0; i < image.Width; i++)
				for (int j = 0; j < image.Height; j++) { Color p = image.GetPixel(i, j); ink[i, j] = p.R + p.G + p.B < (765 + darkest) / 2; }
			return ink;
		}

		private static readonly Dictionary<string, Tuple<bool[,], float>> glyphs = new Dictionary<string, Tuple<bool[,], float>>();

		/// <summary>
		/// The letter as the captcha draws it at x (10 pixels in from the left and the top of the
		/// result), and its width.
		/// </summary>
		private static bool[,] Glyph(Font font, char letter, float x, out float width)
		{
			string key = font.FontFamily.Name + font.Style + letter + (x - (int)x);
			Tuple<bool[,], float> glyph;
			if (!glyphs.TryGetValue(key, out glyph))
				using (Bitmap bitmap = new Bitmap(60, 70))
				using (Graphics g = Graphics.FromImage(bitmap))
				{
					g.Clear(Color.White);
					g.DrawString(letter.ToString(), font, Brushes.Black, new PointF(10 + x - (int)x, 10));
					glyphs[key] = glyph = Tuple.Create(Ink(bitmap), g.MeasureString(letter.ToString(), font).Width);
				}
			width = glyph.Item2;
			return glyph.Item1;
		}

		/// <summary>
		/// The pixels that differ between the image and what is drawn with the glyph at (x, y):
		/// between x and to, all of them; elsewhere, those of the glyph that are not in the image.
		/// </summary>
		private static int Mismatch(bool[,] ink, bool[,] drawn, bool[,] glyph, int x, int y, int to)
		{
			int count = 0;
			for (int i = Math.Max(0, x - 10); i < Math.Min(140, Math.Max(to, x + 50)); i++)
				for (int j = 0; j < 60; j++)
				{
					int gi = i - x + 10, gj = j - y + 10;
					bool g = gi >= 0 && gi < 60 && gj >= 0 && gj < 70 && glyph[gi, gj];
					if (i >= x && i < to ? ink[i, j] != (drawn[i, j] || g) : g && !ink[i, j]) count++;
				}
			return count;
		}

		private static string SiteTitle()
		{
			if (DataFactory.ExecuteScalar("SELECT COUNT(name) FROM dbo.sysobjects WHERE name = 'SYS_Site'").ToString() == "0") return "";
			return (DataFactory.ExecuteScalar("SELECT Title FROM SYS_Site WHERE SiteName = '127.0.0.1'") ?? "").ToString();
		}

		/// <summary>
		/// Installs the forum through ForumInstall.aspx on an emptied database: admin "admin",
		/// password "secret".
		/// </summary>
		public static string InstallForum()
		{
			ResetDatabase();
			return new Site().Post("/ForumInstall.aspx", new Dictionary<string, string> { { "txtHost", "127.0.0.1,1433" },
				{ "txtDB", "cylaria_test" }, { "txtUser", "sa" }, { "txtPassword", "test" }, { "txtAdminPwd", "secret" } }, "btnInstall");
		}

		public static void EnsureForum()
		{
			SchemaFixture.LoadAppSettings();
			if (SiteTitle() != "Forum VSP (VerySmart Portal Solution)") InstallForum();
		}

		/// <summary>
		/// Adds a user with the password "pw" and the e-mail name@example.com unless it exists.
		/// </summary>
		public static void EnsureUser(string userName, bool staff, DateTime registered)
		{
			if (DataFactory.ExecuteScalar("SELECT UserName FROM USR_Users WHERE UserName = @U", new DataParameter("@U", userName)) != null) return;
			DataFactory.Execute("INSERT INTO USR_Users (UserName, Password, Fullname, Email, RegistedDate, IsSuperAdmin, Staff) VALUES (@U, @P, @U, @E, @D, 0, @S)",
				new DataParameter[] { new DataParameter("@U", userName), new DataParameter("@P", cylaria.Authentication.Authenticate.HashPassword("pw")),
					new DataParameter("@E", userName + "@example.com"), new DataParameter("@D", registered), new DataParameter("@S", staff) });
		}

		/// <summary>
		/// Installs a module through the module page unless it is installed; this site is an admin.
		/// </summary>
		public void Install(string moduleID, string definition)
		{
			if (DataFactory.ExecuteScalar("SELECT ModuleID FROM SYS_Module WHERE ModuleID = @ID", new DataParameter("@ID", moduleID)) != null) return;
			Submit(Get("/admin.aspx?domain=module&action=list"), new Dictionary<string, string> { { "ddlDefinition", definition } }, "btnInstall");
		}

		/// <summary>
		/// Empties the database that the site and the data tests share, and restarts the site so
		/// that it forgets what it cached.
		/// </summary>
		public static void ResetDatabase()
		{
			string top = System.IO.Path.GetFullPath(System.IO.Path.Combine(SchemaFixture.SetupFolder, "../.."));
			System.Diagnostics.Process restart = System.Diagnostics.Process.Start("bash", top + "/scripts/start.sh 8091 " + Folder);
			restart.WaitForExit();
			SchemaFixture.LoadAppSettings();
			DataFactory.Execute("DO $$ DECLARE t record; BEGIN FOR t IN SELECT tablename FROM pg_tables WHERE schemaname = 'public' LOOP "
				+ "EXECUTE 'DROP TABLE ' || quote_ident(t.tablename) || ' CASCADE'; END LOOP; END $$");
		}

		/// <summary>
		/// Installs the portal through setup.aspx unless it is installed (on an emptied database): admin "admin", password "secret".
		/// </summary>
		public static void EnsureSetup()
		{
			SchemaFixture.LoadAppSettings();
			if (SiteTitle() == "Test Portal") return;
			ResetDatabase();
			new Site().Post("/setup.aspx", new Dictionary<string, string> {
				{ "txtTitle", "Test Portal" }, { "txtDescription", "The portal of the tests" }, { "txtUserAdmin", "admin" },
				{ "txtPassword", "secret" }, { "txtConfirm", "secret" }, { "txtFullName", "Admin" }, { "txtEmail", "admin@localhost" } }, "btnSetup");
		}
	}
}
