/*
 * Search box that sends the trimmed search text, URL-encoded, as the w query parameter to the
 * desktop named by the module's searchdesk setting.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Forum
{
    public class forum_searchbox : cylaria.Core.Window
    {
        protected TextBox txtWhat;
        protected Button btnSearch;

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            try
            {
                if (txtWhat.Text.Trim() == "") return;//không cho di chuyển sang dắt neestu không nhập từ khóa

                string desktop = GetModuleSetting("searchdesk");     
                string UrlFormat = cylaria.Core.UrlProvider.DesktopUrl(desktop);

                // UrlEncode keeps spaces and characters such as & from breaking the query string;
                // for example, "a b&c" is sent as w=a+b%26c.
                string SearchUrl = UrlFormat + "?w=" + HttpUtility.UrlEncode(txtWhat.Text.Trim());
                Response.Redirect(SearchUrl);
            }
            catch (Exception er)
            {
                Response.Write(er.Message);
            }
        }
    }
}
