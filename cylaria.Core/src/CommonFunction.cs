using System;
using System.IO;
using System.Net.Configuration;
using System.Net.Mail;
using System.Web.Configuration;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Web;
using System.Xml;

namespace cylaria.Core
{
	/// <summary>
	/// Helpers shared by the portal and its modules.
	/// </summary>
	public class CommonFunction
	{
		/// <summary>
		/// The smilies: code, then image file in /images/smilies/. SmileController offers them,
		/// ToHtmlContent shows them.
		/// </summary>
		public static readonly string[,] Smilies = {
			{ ":)", "smile.gif" }, { ":(", "sad.gif" }, { ";)", "wink.gif" }, { ":D", "biggrin.gif" } };

		public static DateTime Now
		{
			get { return DateTime.Now; }
		}

		/// <summary>
		/// Rows on one page of a list.
		/// </summary>
		public static int PageSize
		{
			get { return 10; }
		}

		/// <summary>
		/// A new unique id of 32 hex characters.
		/// </summary>
		public static string GetGuid()
		{
			return Guid.NewGuid().ToString("N");
		}

		public static string ReadFile(string path)
		{
			return File.ReadAllText(path, Encoding.UTF8);
		}

		/// <summary>
		/// Sends an HTML message with the settings of system.net/mailSettings in web.config.
		/// </summary>
		public static void SendMail(string to, string subject, string htmlBody)
		{
			// Mono's SmtpClient reads only part of mailSettings, so the section is applied here.
			SmtpSection settings = (SmtpSection)WebConfigurationManager.GetSection("system.net/mailSettings/smtp");
			MailMessage msg = new MailMessage();
			msg.From = new MailAddress(settings.From);
			msg.To.Add(to);
			msg.Subject = subject;
			msg.Body = htmlBody;
			msg.IsBodyHtml = true;
			msg.BodyEncoding = Encoding.UTF8;
			SmtpClient client = new SmtpClient();
			client.DeliveryMethod = settings.DeliveryMethod;
			client.PickupDirectoryLocation = settings.SpecifiedPickupDirectory.PickupDirectoryLocation;
			if (!string.IsNullOrEmpty(settings.Network.Host))
			{
				client.Host = settings.Network.Host;
				client.Port = settings.Network.Port;
			}
			client.Send(msg);
		}

		/// <summary>
		/// Turns posted text into HTML: line breaks, [b] [i] [u] [quote] [img] and the smilies.
		/// The text is taken as already escaped, so a smiley is not read from the ';' that ends an entity.
		/// </summary>
		public static string ToHtmlContent(string text)
		{
			string html = text.Replace("\r\n", "\n").Replace("\n", "<br>");
			string[] tags = { "b", "i", "u" };
			foreach (string tag in tags)
				html = Regex.Replace(html, @"\[" + tag + @"\](.*?)\[/" + tag + @"\]", "<" + tag + ">$1</" + tag + ">", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			html = Regex.Replace(html, @"\[img\]([^\[\]""<>]+?)\[/img\]", "<img src=\"$1\" border=\"0\">", RegexOptions.IgnoreCase);
			while (Regex.IsMatch(html, @"\[quote\](.*?)\[/quote\]", RegexOptions.IgnoreCase | RegexOptions.Singleline))
				html = Regex.Replace(html, @"\[quote\](.*?)\[/quote\]", "<div class=\"quote\">$1</div>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			for (int i = 0; i < Smilies.GetLength(0); i++)
				html = Regex.Replace(html, @"(?<!&#?[A-Za-z0-9]+(?=;))" + Regex.Escape(Smilies[i, 0]), "<img src=\"" + UrlProvider.RootFolder + "/images/smilies/" + Smilies[i, 1] + "\" border=\"0\">");
			return html;
		}

		/// <summary>
		/// True for a non-empty key of letters, digits, '-' and '_'.
		/// </summary>
		public static bool validate_key(string s)
		{
			return s != null && Regex.IsMatch(s, "^[A-Za-z0-9_-]+$");
		}

		/// <summary>
		/// Vietnamese text in plain ASCII letters.
		/// </summary>
		public static string ascii(string s)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char c in s.Normalize(NormalizationForm.FormD))
			{
				if (CharUnicodeInfo.GetUnicodeCategory(c) == UnicodeCategory.NonSpacingMark) continue;
				sb.Append(c == '\u0111' ? 'd' : c == '\u0110' ? 'D' : c);
			}
			return sb.ToString().Normalize(NormalizationForm.FormC);
		}

		public static XmlElement AddNode(XmlDocument doc, XmlElement parent, string name, string value)
		{
			XmlElement node = doc.CreateElement(name, parent.NamespaceURI);
			node.InnerText = value;
			parent.AppendChild(node);
			return node;
		}

		public static XmlElement LoadRootNode(XmlDocument doc, string xml)
		{
			doc.LoadXml(xml);
			return doc.DocumentElement;
		}

		/// <summary>
		/// Shows the document in the Xml control through the XSL file at the virtual path.
		/// </summary>
		public static void XMLTransform(System.Web.UI.WebControls.Xml xml, string xslVirtualPath, XmlDocument doc)
		{
			xml.Document = doc;
			xml.TransformSource = xslVirtualPath;
		}

		public static string ToDateString(DateTime date, string format)
		{
			return date.ToString(format);
		}

		public static int mod(int a, int b)
		{
			return a % b;
		}

		#region Title and head of the page, per request
		private static object GetItem(string key)
		{
			return HttpContext.Current.Items["CommonFunction." + key];
		}

		private static void SetItem(string key, object value)
		{
			HttpContext.Current.Items["CommonFunction." + key] = value;
		}

		public static string HtmlTitle
		{
			get { return (string)GetItem("HtmlTitle") ?? ""; }
		}

		public static string HtmlDescription
		{
			get { return (string)GetItem("HtmlDescription") ?? ""; }
		}

		public static string HtmlKeyword
		{
			get { return (string)GetItem("HtmlKeyword") ?? ""; }
		}

		/// <summary>
		/// Raised by ChangeHtmlTitle; the page that shows the title subscribes on each request.
		/// </summary>
		public static event EventHandler HtmlTitleChange
		{
			add { SetItem("HtmlTitleChange", (EventHandler)GetItem("HtmlTitleChange") + value); }
			remove { SetItem("HtmlTitleChange", (EventHandler)GetItem("HtmlTitleChange") - value); }
		}

		public static event EventHandler HtmlHeadAdd
		{
			add { SetItem("HtmlHeadAdd", (EventHandler)GetItem("HtmlHeadAdd") + value); }
			remove { SetItem("HtmlHeadAdd", (EventHandler)GetItem("HtmlHeadAdd") - value); }
		}

		public static void ChangeHtmlTitle(string title, string description, string keyword)
		{
			SetItem("HtmlTitle", title);
			SetItem("HtmlDescription", description);
			SetItem("HtmlKeyword", keyword);
			EventHandler handler = (EventHandler)GetItem("HtmlTitleChange");
			if (handler != null) handler(null, EventArgs.Empty);
		}
		#endregion
	}
}
