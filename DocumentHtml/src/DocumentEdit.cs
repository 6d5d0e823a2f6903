/*
 * Admin-only editor for one window's HTML content and cache time. On the first request it fills
 * the editor and textbox from DocumentHtmlController.LoadContent, which gives defaults if no row
 * exists. On save it builds a record, hands it to the controller's upsert, drops the cached copy
 * under the key DocumentHtml uses, then redirects to WindowDesktopUrl. Any exception is written to
 * the response as text.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using cylaria.Authentication;
using cylaria.Core;
using FreeTextBoxControls;

namespace DocumentHtml
{
    public class DocumentEdit : WindowSetting
    {
       

        #region  -------------------------    Controls    --------------------------

        protected FreeTextBoxControls.FreeTextBox ftbContent;
        protected System.Web.UI.WebControls.TextBox txtCacheTime;
        protected System.Web.UI.WebControls.Button btnSave;
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Non-admins get a message instead of a filled editor; the return only ends this
                // handler.
                if (!Authenticate.IsAdmin)
                {
                    Response.Write("You have not enough right to acces this action");
                    return;
                }
                // On postback the fields must not be reloaded, or the admin's edits would be
                // overwritten before btnSave_Click reads them.
                if (!this.Page.IsPostBack)
                {
                    DocumentHtmlController c = new DocumentHtmlController();
                    DocumentHtmlInfo html = c.LoadContent(WindowID);
                    ftbContent.Text = html.Content;
                    txtCacheTime.Text = html.CacheTime.ToString();
                }
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                if (!Authenticate.IsAdmin) return;
                DocumentHtmlInfo html = new DocumentHtmlInfo();
                html.WindowID = WindowID;
                html.Content = ftbContent.Text;
                // Non-numeric text throws here, before anything is saved, and the catch writes the
                // message.
                html.CacheTime = Convert.ToInt32(txtCacheTime.Text);

                DocumentHtmlController c = new DocumentHtmlController();
                c.Save(html);

                // Without this removal, DocumentHtml.LoadDoc would keep serving the old cached
                // content.
                string key = DocumentHtml.GetCacheKey(WindowID);
                DataCache.RemoveCache(key);

                string url = WindowDesktopUrl();
                Response.Redirect(url);

            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }
        }

    }
}
