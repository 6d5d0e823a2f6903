/*
 * Page that sets up a new portal installation from a form. On first load it fills the site name
 * from the host name and, except on Oracle, sends the visitor home if the user table already
 * exists. The setup button checks the form and repeats that existence check. On platforms other
 * than mysql and ora it then runs the bundled SQL script. Next it creates the super admin user,
 * the site with its Home desktop, and a welcome-text window, then redirects home. Errors are shown
 * in lblError.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
using cylaria.Core;
using cylaria.Authentication;

namespace cylaria.Control
{
	public class vsSetup : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lblError;
		protected System.Web.UI.WebControls.Label lblSiteName;
		protected System.Web.UI.WebControls.TextBox txtTitle;
		protected System.Web.UI.WebControls.TextBox txtDescription;
		protected System.Web.UI.WebControls.TextBox txtUserAdmin;
		protected System.Web.UI.WebControls.TextBox txtPassword;
		protected System.Web.UI.WebControls.TextBox txtConfirm;
		protected System.Web.UI.WebControls.TextBox txtFullName;
		protected System.Web.UI.WebControls.TextBox txtEmail;
		protected System.Web.UI.WebControls.Button btnSetup;

		protected override void OnInit(EventArgs e)
		{
			btnSetup.Click += new System.EventHandler(this.btnSetup_Click);
			this.Load += new System.EventHandler(this.vsSetup_Load);
			base.OnInit(e);
		}

		/// <summary>
		/// Requires validate_key to accept the admin name and the password to equal its
		/// confirmation; on failure it shows the message and returns false.
		/// </summary>
		private bool validating()
		{
			if (!CommonFunction.validate_key(txtUserAdmin.Text))
			{
				lblError.Text = "User Admin is not valided! you have to enter the key from 0..9 a..z";
                lblError.Visible = true;
				return false;
			}
			if (txtPassword.Text != txtConfirm.Text)
			{
				lblError.Text = "Password is not math!";
                lblError.Visible = true;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Looks for a USR_Users entry in SQL Server's sysobjects; a query error is shown in
		/// lblError and counted as the table being absent.
		/// </summary>
		private bool CheckUserTableExist()
		{
            try
            {
                string sql = "select name from dbo.sysobjects where id = object_id(N'[USR_Users]')";
                object obj = DataFactory.ExecuteScalar(sql);
                if (obj != null)
                    return true;
            }
            catch (Exception ex)
            {
                lblError.Text = ex.Message;
                lblError.Visible = true;
            }
			return false;
				
		}
		
		private void CreateAdminUser()
		{
			UserDB ac = new UserDB();
			User u = new User();
			u.UserName = txtUserAdmin.Text;
			u.IsSuperAdmin = true;
			u.Email = txtEmail.Text;
			u.Fullname = txtFullName.Text;
			// Only the HashPassword result is stored, never the typed password.
			u.Password = Authenticate.HashPassword(txtPassword.Text);
			ac.Insert(u);
		}

		/// <summary>
		/// Creates the site under the host name shown on the form, then a Home desktop for it
		/// marked as home with order index 1.
		/// </summary>
		private void CreateDesktopHome()
		{
			//create new site
			SiteInfo newSite = new SiteInfo();
			newSite.SiteName = lblSiteName.Text;
			newSite.Title = txtTitle.Text.Trim();
			newSite.Description = txtDescription.Text.Trim();
			SiteController sc = new SiteController();
			sc.Insert(newSite);

			//Create new desktop
			DesktopInfo dinfo = new DesktopInfo();
			dinfo.Description = txtDescription.Text.Trim();
			dinfo.Title = txtTitle.Text.Trim();
			dinfo.DesktopName = "Home";
			dinfo.SiteName = lblSiteName.Text;
			dinfo.IsHome = true;
			dinfo.OrderIndex = 1;
			DesktopController dctl = new DesktopController();
			dctl.Insert(dinfo);

			// Clears the cached homepage desktop name so the new Home desktop is looked up again.
			PortalUtils.RemoveHomepageDesktopNameCache(PortalUtils.SiteName);
		}

		/// <summary>
		/// Registers a module, a domain and an action, all keyed DocumentHtml. The domain and
		/// action are reloaded by keyword to obtain their generated IDs, and the action ID is
		/// returned for the welcome window.
		/// </summary>
		private int AddModuleDocumentHtml()
		{
			ModuleInfo md = new ModuleInfo();
			md.ModuleID = "DocumentHtml";
			md.Name = "DocumentHtml";
			md.Description = "DocumentHtml";
			ModuleController mc = new ModuleController();
			mc.Insert(md);

			DomainInfo di = new DomainInfo();
			di.Keyword = "DocumentHtml";
			di.ModuleID = "DocumentHtml";
			di.Name = "DocumentHtml";
			di.Description = "DocumentHtml";
			DomainController dc = new DomainController();
			dc.Insert(di);

			DomainInfo dif = dc.LoadByKeyword("DocumentHtml");
			ActionInfo ainfo = new ActionInfo();
			ainfo.DomainID = dif.ID;
			ainfo.IsView = true;
			ainfo.Keyword = "DocumentHtml";
			ainfo.SettingPath = "/Desktops/DocumentHtml/DocumentEdit.ascx";
			ainfo.ControlPath = "/Desktops/DocumentHtml/DocumentHtml.ascx";
			ActionController ac = new ActionController();
			ac.Insert(ainfo);
			ActionInfo childinfo = ac.LoadByKeyword("DocumentHtml");

			return childinfo.ID;
			
		}
		private void InsertHtml(string file, int winid)
		{
			string content = CommonFunction.ReadFile(file);
			string sql = "insert into DocumentHtml (WindowID, Content, CacheTime) VALUES (@WindowID, @Content, @CacheTime)";
			DataParameter[] ps = new DataParameter[3];
			ps[0] = new DataParameter("@WindowID",winid);
			ps[1] = new DataParameter("@Content",content);
			// A cache time of 0 is stored for the welcome content.
			ps[2] = new DataParameter("@CacheTime","0");
			DataFactory.Execute(sql, ps);

		}
		//prepare to add a module to show welcome text
		private void AddWelcomeText()
		{
			// Places the window on desktop 1 in CenterPanel, then reads back the newest window ID
			// so the welcome HTML is attached to it.
			int actionID = AddModuleDocumentHtml();
			WindowInfo wininfo = new WindowInfo();
			wininfo.DesktopID = 1;
			wininfo.ActionID = actionID;
			wininfo.Title = "New Windows";
			wininfo.PanelSide = "CenterPanel";
			WindowController wc = new WindowController();
			wc.Insert(wininfo);
			int winid = wc.GetLastestWindowID();
			string path = Server.MapPath(ResolveUrl("~/setup/welcome.htm"));
			InsertHtml(path, winid);
		
		}
		
		private void RunScript()
		{
			string file = Server.MapPath("~/setup/alvibex_setup11.sql");
			string sql = CommonFunction.ReadFile(file);
			// Line breaks and tabs become spaces so the script is a single line before the GO
			// separators are replaced.
			sql = sql.Replace("\r", " ");
			sql = sql.Replace("\n", " ");
			sql = sql.Replace("\t", " ");
			// Each GO standing alone between whitespace or the text's ends becomes ';', so the
			// file runs as one command. Words such as GOTO and a lowercase go are left untouched.
			sql = Regex.Replace(sql, "(?<=^|\\s)GO(?=\\s|$)", ";");
			DataFactory.Execute(sql);
		}
        private void OracleRunScript()
        {
            string file = Server.MapPath("~/setup/oracle9i.sql");
            string sql = CommonFunction.ReadFile(file);
            // Runs each ';'-separated piece as its own statement and skips blank pieces, such as
            // the one after a trailing ';'.
            string[] ss = sql.Split(';');
            for (int i = 0; i < ss.Length; i++)
            {
                if (!ss[i].Trim().Equals(""))
                    DataFactory.Execute(ss[i]);
            }
        }
        private bool OracleWindowTableExist()
        {
            string sql = "select count(table_name) from all_tables where table_name = 'SYS_WINDOW'";
            object obj = DataFactory.ExecuteScalar(sql);
            bool result = false;
            // True only when exactly one matching table is counted.
            if (obj != null) result = (Convert.ToInt32(obj) == 1);
            return result;
        }

		private void btnSetup_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (!validating())
                    return;
                string platform = System.Web.Configuration.WebConfigurationManager.AppSettings["db_platform"];
                // On any platform but ora, an existing USR_Users table means setup already ran, so
                // the visitor goes home with nothing changed.
                if (platform != "ora" && CheckUserTableExist())
                {
                    Response.Redirect(UrlProvider.HomeUrl);
                    return;
                }
                // Only platforms other than mysql and ora run the bundled script; for those two,
                // no schema script runs here.
                switch (platform)
                {
                    case "mysql":
                    case "ora":
                        break;
                    default:
                        RunScript();
                        break;
                }
                // The admin user, site, desktop and welcome window are created in this order,
                // after the schema step.
                CreateAdminUser();
			    CreateDesktopHome();
			    AddWelcomeText();
                Response.Redirect(UrlProvider.HomeUrl);
		    }
		    catch(Exception ex)
		    {
			    lblError.Text = ex.Message;
			    lblError.Visible = true;
		    }
		}

		private void vsSetup_Load(object sender, System.EventArgs e)
		{
			try
			{
				if (!Page.IsPostBack)
				{
					string platform = System.Web.Configuration.WebConfigurationManager.AppSettings["db_platform"];
					// The host name becomes the site name used by CreateDesktopHome.
					lblSiteName.Text = PortalUtils.HostName;
                    switch (platform)
                    {
                        case "ora":
                            //skip
                            break;
                        default:
                            // Except on Oracle, a portal whose user table already exists is sent
                            // home instead of showing the setup form.
                            if (CheckUserTableExist()) Response.Redirect(UrlProvider.HomeUrl);
                            break;
                    }
					
				}
			}
			catch(Exception ex)
			{
				lblError.Text = ex.Message;
                lblError.Visible = true;
			}
		}
	}
}
