/*
 * A one-time installer page. When its button is clicked and no USR_Users table exists yet, it
 * writes web.config from a template using a connection string built from the text boxes. It then
 * runs two SQL scripts and seeds the database with an admin user, a site with four desktops,
 * modules, module settings, windows placed on those desktops, and a sample forum with one post.
 * The desk name fields are shared state: CreateDesktops inserts desktops under those names,
 * ModuleSetting stores them, and InsertWindows looks their IDs back up by name, so the steps must
 * run in the order btnInstall_Click calls them. Any exception skips the remaining steps and writes
 * its message to the response.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using cylaria.Core;
using cylaria.Authentication;
using System.Xml;
using System.IO;
using System.Text.RegularExpressions;

namespace cylaria.Control
{
	/// <summary>
	/// Summary description for ForumInstall.
	/// </summary>
	public class ForumInstall : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtHost;
		protected System.Web.UI.WebControls.TextBox txtDB;
		protected System.Web.UI.WebControls.TextBox txtUser;
		protected System.Web.UI.WebControls.TextBox txtPassword;
		protected System.Web.UI.WebControls.TextBox txtAdminPwd;
		protected System.Web.UI.WebControls.Button btnInstall;

		/// <summary>
		/// The four desktop names serve three purposes: they are the DesktopName values inserted by
		/// CreateDesktops, the values saved as Forum module settings, and the lookup keys passed to
		/// getDesktopID.
		/// </summary>
		private string homedesk = "Home";
		private string forumdesk = "Forum";
		private string topicdesk = "Topic";
		private string searchdesk = "Search";

		override protected void OnInit(EventArgs e)
		{
			btnInstall.Click += new EventHandler(btnInstall_Click);
			this.Load += new System.EventHandler(this.ForumInstall_Load);
			base.OnInit(e);
		}

		private void WriteWebConfig()
		{
			string data = CommonFunction.ReadFile(Server.MapPath("/setup/forum.config"));
			string connstring = "server=" + txtHost.Text + ";database=" + txtDB.Text + ";uid=" + txtUser.Text + ";pwd=" + txtPassword.Text + ";";
			data = data.Replace("@@connstring" , connstring);

			string filename = Server.MapPath("/web.config");
			FileInfo fi = new FileInfo(filename);
			StreamWriter sw = fi.CreateText();
			sw.WriteLine(data);
			sw.Close();
		}

		/// <summary>
		/// Each script is flattened onto one line by turning CR, LF and tab into spaces, so it can
		/// go to DataFactory.Execute as a single batch. The setup script runs before the forum
		/// script.
		/// </summary>
		private void RunScript()
		{
			// create all table if not exist
			string file = Server.MapPath("~/setup/verysmart_setup11.sql");
			string strsql = CommonFunction.ReadFile(file);
			strsql = strsql.Replace("\r"," ");
			strsql = strsql.Replace("\n"," ");
			strsql = strsql.Replace("\t"," ");
			// Swaps every GO that stands alone between whitespace or the string ends for a
			// semicolon. For example, "CREATE TABLE A (x int)\r\nGO\r\n" becomes "CREATE TABLE A
			// (x int)  ;  ". A word like GOTO is left alone because the lookahead needs whitespace
			// or the end.
			strsql = Regex.Replace(strsql, "(?<=^|\\s)GO(?=\\s|$)", ";");
			DataFactory.Execute(strsql);

			// execute forum script
			file = Server.MapPath("~/setup/forum.sql");
			strsql = CommonFunction.ReadFile(file);
			strsql = strsql.Replace("\r"," ");
			strsql = strsql.Replace("\n"," ");
			strsql = strsql.Replace("\t"," ");
			strsql = Regex.Replace(strsql, "(?<=^|\\s)GO(?=\\s|$)", ";");
			DataFactory.Execute(strsql);
		}

		/// <summary>
		/// Inserts the user "admin" as super admin with an empty email and full name. The password
		/// is stored as Authenticate.HashPassword of the typed text. This must run after RunScript,
		/// which creates the tables.
		/// </summary>
		private void CreateAdminUser()
		{
			UserDB db = new UserDB();
			User us = new User();
			us.UserName = "admin";
			us.IsSuperAdmin = true;
			us.Email = "";
			us.Fullname = "";
			us.Password = Authenticate.HashPassword(txtAdminPwd.Text);
			db.Insert(us);
		}

		/// <summary>
		/// Doubles each single quote so the value can sit inside a '...' SQL literal, e.g. "it's"
		/// becomes "it''s". A null value is returned unchanged.
		/// </summary>
		private string SqlQuote(string value)
		{
			if (value == null) return value;
			return value.Replace("'", "''");
		}

		/// <summary>
		/// Joins SYS_Domain to SYS_Action and matches both keywords. It returns the first row's ID,
		/// or 0 when no action matches.
		/// </summary>
		private int getActionID(string domain , string action)
		{
			string strSql = "SELECT     SYS_Action.ID  FROM         SYS_Domain INNER JOIN SYS_Action ON SYS_Domain.ID = SYS_Action.DomainID  WHERE     (SYS_Domain.Keyword = '"
				+ SqlQuote(domain) + "') AND (SYS_Action.Keyword = '" + SqlQuote(action) + "')";
			DataTable dt = DataFactory.SelectTable(strSql);
			if (dt.Rows.Count>0) return Convert.ToInt32(dt.Rows[0][0]);
			return 0;
		}

		/// <summary>
		/// Returns the ID of the first desktop with that exact name, or 0 when none exists.
		/// </summary>
		private int getDesktopID(string deskname)
		{
			string strSql = "select ID FROM SYS_Desktop WHERE (DesktopName = '" + SqlQuote(deskname) + "')";
			DataTable dt = DataFactory.SelectTable(strSql);
			if (dt.Rows.Count>0) return Convert.ToInt32(dt.Rows[0][0]);
			return 0;
		}

		/// <summary>
		/// Inserts a SiteInfo record for PortalUtils.SiteName with the "forum" skin, then four
		/// desktops under that site. Only Home has IsHome set, and Forum and Topic share OrderIndex
		/// 3. Afterwards the cached homepage desktop name for the site is removed, so later reads
		/// do not return the value cached before these inserts.
		/// </summary>
		private void CreateDesktops()
		{
			SiteInfo st = new SiteInfo();
			st.SiteName = PortalUtils.SiteName;
			st.Title = "Forum VSP (VerySmart Portal Solution)";
			st.Description = "Forum VSP (VerySmart Portal Solution)";
			st.Skin = "forum";
			SiteController sc = new SiteController();
			sc.Insert(st);

			DesktopController dc = new DesktopController();

			DesktopInfo desk = new DesktopInfo();
			desk.Description = "VSP Forum HomePage";
			desk.Title = "VSP Forum HomePage";
			desk.DesktopName = homedesk;
			desk.SiteName = PortalUtils.SiteName;
			desk.IsHome = true;
			desk.OrderIndex = 1;
			dc.Insert(desk);

			desk = new DesktopInfo();
			desk.Description = "VSP Topic Page";
			desk.Title = "VSP Topic Page";
			desk.DesktopName = forumdesk;
			desk.SiteName = PortalUtils.SiteName;
			desk.IsHome = false;
			desk.OrderIndex = 3;
			dc.Insert(desk);

			desk = new DesktopInfo();
			desk.Description = "VSP Topic Page";
			desk.Title = "VSP Topic Page";
			desk.DesktopName = topicdesk;
			desk.SiteName = PortalUtils.SiteName;
			desk.IsHome = false;
			desk.OrderIndex = 3;
			dc.Insert(desk);

			desk = new DesktopInfo();
			desk.Description = "VSP Forum Search";
			desk.Title = "VSP Forum Search";
			desk.DesktopName = searchdesk;
			desk.SiteName = PortalUtils.SiteName;
			desk.IsHome = false;
			desk.OrderIndex = 4;
			dc.Insert(desk);

			PortalUtils.RemoveHomepageDesktopNameCache(PortalUtils.SiteName);
		}

		/// <summary>
		/// Stores the four desktop names, plus an empty skin value, as settings of the "Forum"
		/// module under the keys homedesk, forumdesk, topicdesk, searchdesk and skin.
		/// </summary>
		private void ModuleSetting()
		{
			ModSettingController es = new ModSettingController();
			es.Save("Forum" , "homedesk" , homedesk);
			es.Save("Forum" , "forumdesk" , forumdesk);
			es.Save("Forum" , "topicdesk" , topicdesk);
			es.Save("Forum" , "skin" , "");
			es.Save("Forum" , "searchdesk" , searchdesk);
		}

		/// <summary>
		/// Inserts a DocumentHtml module record, then imports the definitions in forum.xml and
		/// downloads.xml through one GenDefinition instance. InsertWindows later looks up actions
		/// under the domain keywords fr_forum, fr_topic and downloads; an action that is not found
		/// gives ActionID 0.
		/// </summary>
		private void InstallModules()
		{
			ModuleInfo mi = new ModuleInfo();
			mi.ModuleID = "DocumentHtml";
			mi.Name = "DocumentHtml";
			mi.Description = "DocumentHtml";
			ModuleController mc = new ModuleController();
			mc.Insert(mi);

			GenDefinition gen = new GenDefinition();
			XmlDocument doc = new XmlDocument();
			doc.Load(Server.MapPath("/setup/forum.xml"));
			gen.ImportDefinition(doc);

			doc = new XmlDocument();
			doc.Load(Server.MapPath("/setup/downloads.xml"));
			gen.ImportDefinition(doc);
		}

		/// <summary>
		/// Places nine windows, all in CenterPanel. Home gets forum home, search box and downloads
		/// list at orders 1 to 3. Forum gets breadcrumb then forum show, Topic gets breadcrumb then
		/// topic show, and Search gets search box then search. Every desktop ID is resolved by
		/// name, so a desktop missing from CreateDesktops yields DesktopID 0.
		/// </summary>
		private void InsertWindows()
		{
			WindowController wc = new WindowController();

			WindowInfo win = new WindowInfo();
			win.DesktopID = getDesktopID(homedesk);
			win.ActionID = getActionID("fr_forum" , "home");
			win.Title = "";
			win.PanelSide = "CenterPanel";
			win.OrderIndex = 1;
			wc.Insert(win);

			win = new WindowInfo();
			win.DesktopID = getDesktopID(homedesk);
			win.ActionID = getActionID("fr_forum" , "searchbox");
			win.Title = "";
			win.PanelSide = "CenterPanel";
			win.OrderIndex = 2;
			wc.Insert(win);

			win = new WindowInfo();
			win.DesktopID = getDesktopID(homedesk);
			win.ActionID = getActionID("downloads" , "list");
			win.Title = "";
			win.PanelSide = "CenterPanel";
			win.OrderIndex = 3;
			wc.Insert(win);

			win = new WindowInfo();
			win.DesktopID = getDesktopID(forumdesk);
			win.ActionID = getActionID("fr_forum" , "breadcrumb");
			win.Title = "";
			win.PanelSide = "CenterPanel";
			win.OrderIndex = 1;
			wc.Insert(win);

			win = new WindowInfo();
			win.DesktopID = getDesktopID(forumdesk);
			win.ActionID = getActionID("fr_forum" , "show");
			win.Title = "";
			win.PanelSide = "CenterPanel";
			win.OrderIndex = 2;
			wc.Insert(win);

			win = new WindowInfo();
			win.DesktopID = getDesktopID(topicdesk);
			win.ActionID = getActionID("fr_forum" , "breadcrumb");
			win.Title = "";
			win.PanelSide = "CenterPanel";
			win.OrderIndex = 1;
			wc.Insert(win);

			win = new WindowInfo();
			win.DesktopID = getDesktopID(topicdesk);
			win.ActionID = getActionID("fr_topic" , "show");
			win.Title = "";
			win.PanelSide = "CenterPanel";
			win.OrderIndex = 2;
			wc.Insert(win);

			win = new WindowInfo();
			win.DesktopID = getDesktopID(searchdesk);
			win.ActionID = getActionID("fr_forum" , "searchbox");
			win.Title = "";
			win.PanelSide = "CenterPanel";
			win.OrderIndex = 1;
			wc.Insert(win);

			win = new WindowInfo();
			win.DesktopID = getDesktopID(searchdesk);
			win.ActionID = getActionID("fr_forum" , "search");
			win.Title = "";
			win.PanelSide = "CenterPanel";
			win.OrderIndex = 2;
			wc.Insert(win);

		}

		/// <summary>
		/// Seeds category 'Introduce', forum 'VSPForum' inside it, one welcome topic and one reply,
		/// all credited to 'admin'. The reply is tied to TopicID 1, so it attaches to the welcome
		/// topic only when that topic received ID 1.
		/// </summary>
		private void InsertData()
		{
			string strsql = "INSERT  INTO  FORUM_Category (CategoryID, CategoryName, Description, ParentID, OrderIndex) VALUES ('Introduce', 'Introduce', 'Introduce', '', 1)";
			DataFactory.Execute(strsql);

			strsql = "INSERT INTO FORUM_Forum (ForumID, ForumName, CategoryID, Description, OrderIndex, TotalTopic, TotalView, TotalReply)" +
				"  VALUES ('VSPForum', 'Announcements', 'Introduce', 'Public Announcements', 1, 1, 1, 1) ";
			DataFactory.Execute(strsql);

			DateTime Now = DateTime.Now;
			// Both the posted and modified dates use this one text value. It has an abbreviated
			// month name formatted under the current culture.
			string datestring = Now.ToString("yyyy-MMM-dd HH:mm:ss");
			strsql = "INSERT INTO FORUM_Topic (ForumID, TopicName, TotalView, TotalReply, AlwayTop, Locked, Creator, PostedDate, ModifyUser, ModifyDate) " +
				" VALUES ('VSPForum', 'Welcome to VSP Forum', 1, 1, 0, 0, 'admin', '" + datestring + "', 'admin', '" + datestring + "')";
			DataFactory.Execute(strsql);
			strsql = "INSERT INTO FORUM_Reply (TopicID, Content, UserName, PostedDate, ModifyUser, ModifyDate) VALUES (1, 'Welcome to VSP Forum, Have fun!', 'admin', '" + 
				datestring + "', 'admin', '" + datestring + "')";
			DataFactory.Execute(strsql);
		}

		/// <summary>
		/// The existence check stops a second install: if USR_Users is already present, the page
		/// redirects home and nothing is rewritten. Otherwise the steps run in order. Later steps
		/// read desktops, actions and the admin name that earlier steps create.
		/// </summary>
		private void btnInstall_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (CheckUserTableExist())
				{
					Response.Redirect(UrlProvider.HomeUrl);
					return;
				}
				WriteWebConfig();
				RunScript();
				CreateAdminUser();
				CreateDesktops();
				InstallModules();
				ModuleSetting();
				InsertWindows();
				InsertData();

				Response.Redirect(UrlProvider.HomeUrl);
			}
			catch (Exception ex)
			{
				Response.Write(ex.Message);
			}
		}

		private bool CheckUserTableExist()
		{
			// object_id returns NULL for an unknown name, so no sysobjects row matches.
			// ExecuteScalar then yields null and the method returns false.
			string sql = "select name from dbo.sysobjects where id = object_id(N'[USR_Users]')";
			object data = DataFactory.ExecuteScalar(sql);
			if (data!=null) return true;
			return false;
		}

		private void ForumInstall_Load(object sender, System.EventArgs e)
		{

		}
	}
}
