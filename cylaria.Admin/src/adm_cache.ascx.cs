/*
 * Lists the keys held by DataCache and lets an administrator drop selected entries or wipe the
 * whole cache. On first load the list box is filled from DataCache.CacheKeyList. Both button
 * handlers change the cache and then redirect to the same URL, so the next request is a fresh GET
 * that rebuilds the list from the updated cache.
 */
using System;
using System.Collections;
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
	public class adm_cache : System.Web.UI.UserControl
	{
		protected Button btnClearCache;
		protected ListBox lstKey;
		protected Button btnRemoveCache;

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			this.Load += new EventHandler(adm_cache_Load);
			btnClearCache.Click += new EventHandler(btnClearCache_Click);
			btnRemoveCache.Click += new EventHandler(btnRemoveCache_Click);
			
			base.OnInit(e);
		}

		#endregion

		/// <summary>
		/// Removes each selected key by its item value, which the load handler set to the key text.
		/// With nothing selected, no entry is removed but the page still reloads.
		/// </summary>
		private void btnRemoveCache_Click(object sender, EventArgs e)
		{
			try
			{
				for (int i = 0; i < lstKey.Items.Count; i++)
				{
					if (lstKey.Items[i].Selected)
						DataCache.RemoveCache(lstKey.Items[i].Value);
				}
				Response.Redirect(Request.RawUrl);
			}
			catch (Exception ex)
			{
				Response.Write(ex.Message);
			}
		}

		private void btnClearCache_Click(object sender, EventArgs e)
		{
			DataCache.Reset();
			Response.Redirect(Request.RawUrl);
		}

		private void adm_cache_Load(object sender, System.EventArgs e)
		{
			try
			{
				if (!this.Page.IsPostBack)
				{
					ArrayList cacheKeyList = DataCache.CacheKeyList();
					for (int i = 0; i < cacheKeyList.Count; i++)
					{
						lstKey.Items.Add(new ListItem(cacheKeyList[i].ToString(), cacheKeyList[i].ToString()));
					}
				}
			}
			catch (Exception error)
			{
				Response.Write(error.Message);
			}
		}
	}
}
