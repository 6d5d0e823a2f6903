/*
 * Admin start menu. On first load each hyperlink gets its target from UrlProvider.AdminUrl with a
 * section and action pair, and a label shows the requester's address. A button clears the whole
 * data cache and reports with a browser alert instead of reloading the page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using cylaria.Core;
using cylaria.Authentication;

namespace cylaria.Admin
{
	public class adm_functions : System.Web.UI.UserControl
	{
		protected HyperLink lnkUser;
		protected HyperLink lnkDesktop;
		protected HyperLink lnkModule;
		protected HyperLink lnkSQL;
		protected HyperLink lnkData;
		protected HyperLink lnkEmail;
		protected HyperLink lnkMigration;
		protected HyperLink lnkSite;
		protected HyperLink lnkCache;
		protected HyperLink lnkLog;
		protected Label lblIP;
		protected Button btnClearCache;

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			this.Load += new EventHandler(adm_functions_Load);
			btnClearCache.Click += new EventHandler(btnClearCache_Click);
			base.OnInit(e);
		}

		#endregion

		/// <summary>
		/// Unlike the cache page, this handler does not redirect, so the page posts back in place.
		/// The alert is registered under type string and key "succ", so registering it twice in one
		/// request still emits it once.
		/// </summary>
		private void btnClearCache_Click(object sender, EventArgs e)
		{
			try
			{
                DataCache.Reset();
                
				this.Page.ClientScript.RegisterClientScriptBlock(typeof(string), "succ", "<script>alert('Xoa cache thanh cong');</script>");
			}
			catch (Exception ex)
			{
				Response.Write(ex.Message);
			}
		}

		private void adm_functions_Load(object sender, System.EventArgs e)
		{
			// URLs and the label are set only on the first GET. On postback they keep their values
			// through view state.
			if (!this.Page.IsPostBack)
			{
				try
				{
					lnkUser.NavigateUrl = UrlProvider.AdminUrl("user", "list");
					lnkSQL.NavigateUrl = UrlProvider.AdminUrl("admin", "sql");
					lnkLog.NavigateUrl = UrlProvider.AdminUrl("admin", "log");
					lnkEmail.NavigateUrl = UrlProvider.AdminUrl("admin", "sendemail");
					lnkDesktop.NavigateUrl = UrlProvider.AdminUrl("desktop", "list");
					lnkSite.NavigateUrl = UrlProvider.AdminUrl("desktop", "sitelist");
					lnkModule.NavigateUrl = UrlProvider.AdminUrl("module", "list");
					lnkMigration.NavigateUrl = UrlProvider.AdminUrl("admin", "migration");
					lnkCache.NavigateUrl = UrlProvider.AdminUrl("admin", "cache");
                    // UserHostAddress is the address the server sees for this request, which can
                    // be a proxy rather than the end client.
                    lblIP.Text = Request.UserHostAddress;
				}
				catch (Exception ex)
				{
					Response.Write(ex.Message);
				}
			}
		}

	}
}
