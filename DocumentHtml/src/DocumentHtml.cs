/*
 * Shows one window's stored HTML in a label, reading it through a per-window cache and falling
 * back to DocumentHtmlController on a miss. Admins also get an edit link set to SettingUrl; for
 * everyone else the link is hidden. GetCacheKey is shared with DocumentEdit so that a save can
 * evict the cached copy.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using cylaria.Core;
using cylaria.Authentication;
using FreeTextBoxControls;

namespace DocumentHtml
{
    public class DocumentHtml : Window
    {
        #region  -------------------------    Properties    --------------------------

        /// <summary>
        /// The key joins a fixed prefix and the window id, so window 7 gives "DocHtml_7" and each
        /// window caches separately.
        /// </summary>
        public static string GetCacheKey(int winid)
        {
            return "DocHtml_" + winid.ToString();
        }

        #endregion  -------------------------    Methods    --------------------------

        private string LoadDoc()
        {
            string key = GetCacheKey(WindowID);
            object cache = DataCache.GetCache(key);
            // A hit is returned as is. On a miss, the stored content is cached and then returned;
            // if no row exists, that content is the empty default.
            if (cache != null)
            {
                return cache.ToString();
            }
            DocumentHtmlController dc = new DocumentHtmlController();
            DocumentHtmlInfo doc = dc.LoadContent(WindowID);
            DataCache.SetCache(key,doc.Content );
            return doc.Content;
           
        }

        #region  -------------------------    Controls    --------------------------

        protected System.Web.UI.WebControls.HyperLink lnkEdit;
        protected System.Web.UI.WebControls.Label lblContent;
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Content and link state are set only on the first request, not on postbacks.
                if (!this.Page.IsPostBack)
                {
                    lblContent.Text = LoadDoc();
                    if (Authenticate.IsAdmin)
                    {
                        GetDomainKeyword(ActionID);
                        lnkEdit.NavigateUrl = SettingUrl;
                        lnkEdit.Visible = true;
                       
                    }
                    else
                    {
                        lnkEdit.Visible = false;
                    }
                   
                }
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }
        }

    }
}
