/*
 * An admin-only control with two views, chosen by the action query value. With "sitelist" it lists
 * every site as a link back to this view and, when ID names a site, shows that site's fields in
 * pnlSite so they can be saved or deleted. With any other action it lists the current site's
 * desktops in their order. Load builds the list on every request but fills the edit boxes only on
 * the first one, so a postback keeps what the admin typed for btnSave_Click to read. Both button
 * handlers take the site name from ID again and return to the site list.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using cylaria.Core;
using cylaria.Authentication;

namespace cylaria.Admin
{
	/// <summary>
	/// admin.aspx?domain=desktop|site. list: the desktops of the site; sitelist: the sites, and the
	/// one named by ID to edit or delete.
	/// </summary>
	public class desktop : System.Web.UI.UserControl
	{
		protected Literal ltrList;
		protected Panel pnlSite;
		protected Label lblSiteName;
		protected TextBox txtTitle;
		protected TextBox txtDescription;
		protected TextBox txtSkin;
		protected TextBox txtNick;
		protected TextBox txtTransfer;
		protected Button btnSave;
		protected Button btnDelete;

		override protected void OnInit(EventArgs e)
		{
			this.Load += new EventHandler(desktop_Load);
			btnSave.Click += new EventHandler(btnSave_Click);
			btnDelete.Click += new EventHandler(btnDelete_Click);
			base.OnInit(e);
		}

		/// <summary>
		/// One list item; the URL and the text are encoded here, so callers pass raw values.
		/// </summary>
		private static string Link(string url, string text)
		{
			return "<li><a href=\"" + HttpUtility.HtmlAttributeEncode(url) + "\">" + HttpUtility.HtmlEncode(text) + "</a></li>";
		}

		private void desktop_Load(object sender, EventArgs e)
		{
			if (!Authenticate.IsAdmin)
			{
				Response.Redirect(UrlProvider.HomeUrl);
				return;
			}
			string html = "";
			if (Request["action"] == "sitelist")
			{
				SiteController sc = new SiteController();
				foreach (DataRow row in sc.LoadTable().Rows)
					html += Link(UrlProvider.AdminUrl("desktop", "sitelist", HttpUtility.UrlEncode(row["SiteName"].ToString())), row["SiteName"] + " - " + row["Title"]);
				// pnlSite is shown only when ID is present and Load returns a site.
				SiteInfo site = Request["ID"] == null ? null : sc.Load(Request["ID"]);
				pnlSite.Visible = site != null;
				if (site != null && !Page.IsPostBack)
				{
					lblSiteName.Text = site.SiteName;
					txtTitle.Text = site.Title;
					txtDescription.Text = site.Description;
					txtSkin.Text = site.Skin;
					txtNick.Text = site.Nick;
					txtTransfer.Text = site.Transfer;
				}
			}
			else
			{
				DataTable desktops = DataFactory.SelectTable("SELECT DesktopName, Title FROM SYS_Desktop WHERE (SiteName = @SiteName) ORDER BY OrderIndex", new DataParameter("@SiteName", PortalUtils.SiteName));
				foreach (DataRow row in desktops.Rows)
					html += Link(UrlProvider.DesktopUrl(row["DesktopName"].ToString()), row["DesktopName"] + " - " + row["Title"]);
				pnlSite.Visible = false;
			}
			ltrList.Text = "<ul>" + html + "</ul>";
		}

		private void btnSave_Click(object sender, EventArgs e)
		{
			SiteInfo site = new SiteInfo();
			// The site name comes from the query, not from the form; lblSiteName only displays it.
			site.SiteName = Request["ID"];
			site.Title = txtTitle.Text.Trim();
			site.Description = txtDescription.Text.Trim();
			site.Skin = txtSkin.Text.Trim();
			site.Nick = txtNick.Text.Trim();
			site.Transfer = txtTransfer.Text.Trim();
			new SiteController().Update(site);
			Response.Redirect(UrlProvider.AdminUrl("desktop", "sitelist"));
		}

		private void btnDelete_Click(object sender, EventArgs e)
		{
			new SiteController().Delete(Request["ID"]);
			// The cached homepage desktop name of the deleted site is dropped as well.
			PortalUtils.RemoveHomepageDesktopNameCache(Request["ID"]);
			Response.Redirect(UrlProvider.AdminUrl("desktop", "sitelist"));
		}
	}
}
