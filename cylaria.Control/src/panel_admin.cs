/*
 * Drives the admin bar shown above a desktop. On the first request Load fills the links and the
 * list of viewable actions. OnPreRender runs after the desktop has registered its panels; it fills
 * the panel list and hides the new-window form when there are no panels. Adding a window appends
 * it at the end of the chosen panel, and saving the drag layout rewrites the panel and order of
 * every listed window. Both actions clear the cached window list of each panel they touch and
 * redirect, so the desktop reloads with the new layout.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using cylaria.Core;

namespace cylaria.Control
{
	/// <summary>
	/// The admin panel over a desktop: admin functions, a new window on this desktop, and the drag
	/// mode whose layout (hidDrag, written by vsdesktop's script) is saved here.
	/// </summary>
	public class panel_admin : UserControl
	{
		protected HyperLink lnkFunctions;
		protected HyperLink lnkDrag;
		protected TextBox txtTitle;
		protected DropDownList ddlAction;
		protected DropDownList ddlPanel;
		protected CheckBox chkFrame;
		protected Button btnAdd;
		protected PlaceHolder phNew;
		protected HtmlInputHidden hidDrag;
		protected Button btnSaveLayout;

		protected override void OnInit(EventArgs e)
		{
			this.Load += new EventHandler(panel_admin_Load);
			btnAdd.Click += new EventHandler(btnAdd_Click);
			btnSaveLayout.Click += new EventHandler(btnSaveLayout_Click);
			base.OnInit(e);
		}

		private void panel_admin_Load(object sender, EventArgs e)
		{
			if (Page.IsPostBack) return;
			lnkFunctions.NavigateUrl = UrlProvider.AdminUrl("admin", "functions");
			lnkDrag.NavigateUrl = UrlProvider.DesktopUrl(PortalUtils.CurrentDesktopName) + "?mode=drag";
			string sql = "SELECT a.ID, d.Keyword + '/' + a.Keyword AS Name FROM SYS_Action a INNER JOIN SYS_Domain d ON a.DomainID = d.ID WHERE (a.IsView = 1) ORDER BY d.Keyword, a.Keyword";
			DataTable actions = DataFactory.SelectTable(sql);
			foreach (DataRow row in actions.Rows) ddlAction.Items.Add(new ListItem(row["Name"].ToString(), row["ID"].ToString()));
		}

		/// <summary>
		/// The desktop sets PortalUtils.Panels when it loads, after this panel; in drag mode it sets
		/// none, and a new window is offered only where there are panels to put it in.
		/// </summary>
		protected override void OnPreRender(EventArgs e)
		{
			phNew.Visible = PortalUtils.Panels.Count > 0;
			if (!Page.IsPostBack)
				foreach (HtmlControl panel in PortalUtils.Panels) ddlPanel.Items.Add(panel.ID);
			base.OnPreRender(e);
		}

		private void btnAdd_Click(object sender, EventArgs e)
		{
			WindowInfo win = new WindowInfo();
			win.DesktopID = PortalUtils.CurrentDesktopID;
			win.ActionID = Convert.ToInt32(ddlAction.SelectedValue);
			win.Title = txtTitle.Text.Trim();
			win.PanelSide = ddlPanel.SelectedValue;
			win.UseFrame = chkFrame.Checked;
			// Only a framed window gets a frame path, and the frame control is frame.ascx.
			win.FramePath = chkFrame.Checked ? "frame.ascx" : "";
			DataParameter[] p = new DataParameter[2];
			p[0] = new DataParameter("@DesktopID", win.DesktopID);
			p[1] = new DataParameter("@PanelSide", win.PanelSide);
			// The new window goes last: with three windows already in the panel it gets OrderIndex
			// 4.
			win.OrderIndex = Convert.ToInt32(DataFactory.ExecuteScalar("SELECT COUNT(ID) FROM SYS_Window WHERE (DesktopID = @DesktopID) AND (PanelSide = @PanelSide)", p)) + 1;
			new WindowController().Insert(win);
			// The cached window list of that panel is dropped so that the desktop reads the new
			// window.
			DataCache.RemoveCache(PortalUtils.PortletListCacheKey(win.DesktopID, win.PanelSide));
			Response.Redirect(Request.RawUrl);
		}

		/// <summary>
		/// hidDrag holds "zoneClientID:dragdrop_module_ID,...;" for each panel, windows in order.
		/// </summary>
		private void btnSaveLayout_Click(object sender, EventArgs e)
		{
			int deskID = PortalUtils.CurrentDesktopID;
			foreach (string zone in hidDrag.Value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] parts = zone.Split(':');
				// The panel name is whatever follows the last '_' of the zone's client ID, so
				// "ctl00_pane_left" gives "left".
				string panel = parts[0].Substring(parts[0].LastIndexOf('_') + 1);
				string[] items = parts[1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				// Positions are numbered from 1, in the order the script wrote the windows.
				for (int i = 0; i < items.Length; i++)
				{
					DataParameter[] p = new DataParameter[4];
					p[0] = new DataParameter("@PanelSide", panel);
					p[1] = new DataParameter("@OrderIndex", i + 1);
					// The window ID is the number after the last '_', so "dragdrop_module_42"
					// gives 42; the DesktopID condition limits the update to windows of this
					// desktop.
					p[2] = new DataParameter("@ID", Convert.ToInt32(items[i].Substring(items[i].LastIndexOf('_') + 1)));
					p[3] = new DataParameter("@DesktopID", deskID);
					DataFactory.Execute("UPDATE SYS_Window SET PanelSide = @PanelSide, OrderIndex = @OrderIndex WHERE (ID = @ID) AND (DesktopID = @DesktopID)", p);
				}
				DataCache.RemoveCache(PortalUtils.PortletListCacheKey(deskID, panel));
			}
			Response.Redirect(UrlProvider.DesktopUrl(PortalUtils.CurrentDesktopName));
		}
	}
}
