/*
 * The main portal page. Each load may log the client IP, then loads the current desktop's control
 * from the current skin into phDesktop, and adds the admin panel for admins. When no desktop is
 * found, hosts listed in TransferName are redirected instead. On the first request it also
 * subscribes to CommonFunction's title and head events, writes a comment banner, and adds the
 * default stylesheet and scripts. Head content is kept as LiteralControls in phMetaData; meta tags
 * with the same name are replaced rather than duplicated.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Configuration;
using cylaria.Core;
using cylaria.Log;
using cylaria.Authentication;

namespace cylaria.Control
{
	/// <summary>
	/// Summary description for vsdefault.
	/// </summary>
	public class vsdefault : vsPage
	{
		protected vsHtmlForm aspnetForm;
		protected System.Web.UI.WebControls.PlaceHolder phAdmin;
		protected System.Web.UI.WebControls.PlaceHolder phDesktop;
		protected System.Web.UI.WebControls.PlaceHolder phMetaData;

		private void RunLogIP()
		{
			// Convert.ToBoolean returns false for a missing (null) setting, so logging is then
			// off. Text that is not a boolean throws, and the load handler catches it.
			bool WriteLog = Convert.ToBoolean(WebConfigurationManager.AppSettings["writelogs"]);
			if (!WriteLog) return;
			LogWriter ip = LogWriter.Load();
			ip.CheckIP(Request.UserHostAddress);
		}

		/// <summary>
		/// Also sets the page title and description meta from the desktop. An empty DesktopPath
		/// falls back to default.ascx in the skin folder. An empty return means there is no current
		/// desktop, which DesktopArea treats as the cue to try a host transfer.
		/// </summary>
		private string GetDesktopPath()
		{
			DesktopInfo desktop = PortalUtils.CurrentDesktop;
			if (desktop!=null)
			{
				AddSpecialTag("title" , desktop.Title);
				AddSpecialTag("description" , desktop.Description);

				if (desktop.DesktopPath!="")
				{
					return PortalUtils.CurrentSkinPath + desktop.DesktopPath;
				}
				else return PortalUtils.CurrentSkinPath + "default.ascx";
			}
			return "";
		}

		private void SetDesktopCSS()
		{
			string CssLink = PortalUtils.CurrentSkinPath + "desktop.css";
			string tag = "<link href=\"" + CssLink + "\" rel=\"stylesheet\">";
			AddTag(tag);
		}

		private void transfer_to_site()
		{
			System.Collections.Hashtable TransferList = PortalUtils.TransferName;
			string HostName = PortalUtils.HostName;

			if (TransferList.ContainsKey(HostName))
			{
				string url = TransferList[HostName].ToString();
				Response.Redirect("http://" + url);
			}
		}

		private void DesktopArea()
		{
			// first and require
			string path = GetDesktopPath();
			if (path!="")
			{
				SetDesktopCSS();
				UserControl uc = (UserControl)LoadControl(path);
				phDesktop.Controls.Add(uc);
			}
			else transfer_to_site();

			// second and optional
			if (Authenticate.IsAdmin)
			{
				UserControl ucAdmin = (UserControl)LoadControl(UrlProvider.RootFolder + "/portal/controls/panel_admin.ascx");
				phAdmin.Controls.Add(ucAdmin);
			}			
		}

		override protected void OnInit(EventArgs e)
		{
			this.Load += new System.EventHandler(this.vsdefault_Load);
			base.OnInit(e);
		}

		private void CopyRight()
		{
			// The banner is written straight to the response during Load, with @@thisyear replaced
			// by the current year.
			string txt = "\r\n\r\n<!-- Very Smart Portal Solution (VSP)-->\r\n<!-- Copyright (c) 2005 - @@thisyear -->\r\n<!-- by DRASARIX JSC http://drasarix.example -->\r\n\r\n";
			txt = txt.Replace("@@thisyear" , DateTime.Now.Year.ToString());
			Response.Write(txt);
		}

		private void vsdefault_Load(object sender, System.EventArgs e)
		{
			try 
			{
				// Anonymous requests have view state switched off.
				if (!Request.IsAuthenticated) this.EnableViewState = false;
				RunLogIP();

				if (!Page.IsPostBack)
				{
					CommonFunction.HtmlTitleChange += new EventHandler(CommonFunction_HtmlTitleChange);
					CommonFunction.HtmlHeadAdd += new EventHandler(CommonFunction_HtmlHeadAdd);
					CopyRight();
					AddTag("<link href=\"" + UrlProvider.RootFolder + "/default.css\" rel=\"stylesheet\">");
					AddTag("<script src=\"" + UrlProvider.RootFolder + "/js/commonlib.js\"></script>");
					AddTag("<script src=\"" + UrlProvider.RootFolder + "/js/unikeyjs/vietuni8.js\"></script>");
				}
				DesktopArea();
			} 
			catch (Exception ex) 
			{ 
				Response.Write("vsdefault error : " + ex.Message);
			}
		}

		private void CommonFunction_HtmlHeadAdd(object sender, EventArgs e)
		{
			AddTag(sender.ToString());
		}

		private void AddTag(string tag)
		{
			phMetaData.Controls.Add(new LiteralControl("\r\n" + tag));
		}

		/// <summary>
		/// Returns the first literal whose lowercased text contains tagname anywhere, such as a
		/// "&lt;meta name=\"keywords\" ...&gt;" literal for "keywords". Every control in phMetaData
		/// is cast to LiteralControl, so any other control type there would throw.
		/// </summary>
		private LiteralControl FindInHead(string tagname)
		{
			for (int i=0; i<phMetaData.Controls.Count; i++)
			{
				string txt = ((System.Web.UI.LiteralControl)phMetaData.Controls[i]).Text.ToLower();
				if (txt.IndexOf(tagname)>=0)
				{
					return (System.Web.UI.LiteralControl)phMetaData.Controls[i];
				}
			}
			return null;
		}

		/// <summary>
		/// A title goes to Page.Header.Title. Any other name becomes a meta tag with
		/// HTML-attribute-encoded content, replacing the matching literal when FindInHead finds
		/// one.
		/// </summary>
		private void AddSpecialTag(string tagname , string val)
		{
			tagname = tagname.ToLower().Trim();
			if (tagname=="title")
			{
				Page.Header.Title = val;
				return;
			}
			string tag = "<meta name=\"" + tagname + "\" content=\"" + HttpUtility.HtmlAttributeEncode(val) + "\">";
			LiteralControl ltr = FindInHead(tagname);
			if (ltr!=null) ltr.Text = tag;
			else phMetaData.Controls.Add(new LiteralControl("\r\n" + tag));
		}

		/// <summary>
		/// Strips backtick, backslash, double quote, single quote, slash, CR, LF and tab, e.g.
		/// "Don't/Do" becomes "DontDo".
		/// </summary>
		private string RemoveSpecialChar(string txt)
		{
			string inval = "`\\\"'/\r\n\t";
			for (int i=0; i<inval.Length; i++) txt = txt.Replace(inval[i].ToString() , "");
			return txt;
		}

		private string GetTitle()
		{
			return RemoveSpecialChar(CommonFunction.HtmlTitle);
		}

		/// <summary>
		/// Text longer than 256 characters is rebuilt word by word, skipping empty pieces, and
		/// stops as soon as it passes 250 characters. So the result can exceed 250 by one word. For
		/// example, with 10-letter words, 22 words give 241 characters and 23 give 252, where it
		/// stops.
		/// </summary>
		private string GetMeta(string meta)
		{
			meta = RemoveSpecialChar(meta);
			if (meta.Length>256)
			{
				string[] Data = meta.Split(' ');
				meta = "";
				for (int i=0; i<Data.Length; i++)
				{
					if (Data[i].Trim().Length>0) meta += (meta == "" ? "" : " ") + Data[i];
					if (meta.Length>250) break;
				}
			}
			return meta;
		}

		/// <summary>
		/// Runs when CommonFunction raises its title-change event. It refreshes the title and
		/// replaces the description and keywords meta tags with cleaned, shortened values.
		/// </summary>
		private void CommonFunction_HtmlTitleChange(object sender, EventArgs e)
		{
			AddSpecialTag("title", GetTitle());
			AddSpecialTag("description" , GetMeta(CommonFunction.HtmlDescription));
			AddSpecialTag("keywords" , GetMeta(CommonFunction.HtmlKeyword));
		}		
	}
}
