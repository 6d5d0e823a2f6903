/*
 * An admin-only control with two views. With action "setting" it loads the settings control of the
 * window whose ID is in the query, found through that window's action. Otherwise it lists the
 * installed modules and offers, in a drop-down, each XML definition in the setup folder whose root
 * id is not yet in SYS_Module. Installing imports the chosen definition through GenDefinition and
 * reloads the page so both lists show the change. Errors raised during load are written into the
 * response.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using System.Web.UI.WebControls;
using System.Xml;
using cylaria.Core;
using cylaria.Authentication;

namespace cylaria.Admin
{
	/// <summary>
	/// admin.aspx?domain=module. setting: the settings control of window ID; list: the modules,
	/// and the definition files of web/setup/ that are not installed yet.
	/// </summary>
	public class moduledesktop : System.Web.UI.UserControl
	{
		protected PlaceHolder placePortlet;
		protected Panel pnlList;
		protected Literal ltrModules;
		protected DropDownList ddlDefinition;
		protected Button btnInstall;

		override protected void OnInit(EventArgs e)
		{
			this.Load += new EventHandler(moduledesktop_Load);
			btnInstall.Click += new EventHandler(btnInstall_Click);
			base.OnInit(e);
		}

		private void LoadList()
		{
			pnlList.Visible = true;
			string html = "";
			foreach (DataRow row in DataFactory.SelectTable("SELECT * FROM SYS_Module ORDER BY ModuleID").Rows)
				html += "<li>" + HttpUtility.HtmlEncode(row["ModuleID"] + " - " + row["Description"]) + "</li>";
			ltrModules.Text = "<ul>" + html + "</ul>";
			// The drop-down is filled only on the first request; on a postback its items come back
			// from view state, and filling it again would list them twice.
			if (Page.IsPostBack) return;
			foreach (string file in Directory.GetFiles(Server.MapPath(UrlProvider.RootFolder + "/setup/"), "*.xml"))
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(file);
				string id = doc.DocumentElement.GetAttribute("id");
				if (DataFactory.ExecuteScalar("SELECT ModuleID FROM SYS_Module WHERE (ModuleID = @ModuleID)", new DataParameter("@ModuleID", id)) == null)
					ddlDefinition.Items.Add(new ListItem(id, Path.GetFileName(file)));
			}
			btnInstall.Visible = ddlDefinition.Items.Count > 0;
		}

		private void btnInstall_Click(object sender, EventArgs e)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(Server.MapPath(UrlProvider.RootFolder + "/setup/" + Path.GetFileName(ddlDefinition.SelectedValue)));
			new GenDefinition().ImportDefinition(doc);
			Response.Redirect(Request.RawUrl);
		}

		private void moduledesktop_Load(object sender, EventArgs e)
		{
			if (!Authenticate.IsAdmin)
			{
				Response.Redirect(UrlProvider.HomeUrl);
				return;
			}
			try
			{
				// Convert.ToInt32 turns a missing ID into 0; an ID that is not a number throws,
				// and the catch writes the message.
				if (Request["action"] == "setting") LoadSetting(Convert.ToInt32(Request["ID"]));
				else LoadList();
			}
			catch (Exception ex)
			{
				Response.Write(ex.Message);
			}
		}

		private void LoadSetting(int windowID)
		{
			string sql = "SELECT a.SettingPath FROM SYS_Window w INNER JOIN SYS_Action a ON w.ActionID = a.ID WHERE (w.ID = @ID)";
			object path = DataFactory.ExecuteScalar(sql, new DataParameter("@ID", windowID));
			// A window with no settings path, or an ID that matches no window, shows nothing.
			if (path == null || path.ToString() == "") return;
			WindowSetting setting = (WindowSetting)LoadControl(UrlProvider.RootFolder + path.ToString());
			setting.WindowID = windowID;
			placePortlet.Controls.Add(setting);
		}
	}
}
