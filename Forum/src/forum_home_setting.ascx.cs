/*
 * Edits a window's forum settings: which desktop serves the home, forum, topic and search views,
 * and which template skin is used. On first load the dropdowns are filled, with skins taken from
 * the subfolders of the forum template directory and desktops from PortalUtils.FillDesktops. Each
 * dropdown is then preselected from its stored module setting. Saving writes all five values back
 * and hands off to the cancel handler, which redirects to the desktop hosting this window.
 * GetModuleSetting, SaveModuleSetting and WindowID come from the WindowSetting base class.
 */
namespace Forum
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

    using cylaria.Core;

	/// <summary>
	///		Summary description for forum_home_setting.
	/// </summary>
	public class forum_home_setting : WindowSetting
	{		
        protected DropDownList ddlHome;
        protected DropDownList ddlForum;
        protected DropDownList ddlTopic;
        protected DropDownList ddlSearch;
        protected DropDownList ddlSkin;
        protected Button btnSave;
        protected Button btnCancel;

        //Desc: Bind danh sách skin
        //The day : 5/2007
        private void BindSkin()
        {
            // Skins are the subfolders of the forum template directory; the virtual path is
            // resolved and mapped to a physical one so DirectoryInfo can enumerate it.
            string tmp = this.ResolveUrl("~/desktops/forum/template/");
            string path = Server.MapPath(tmp);
            System.IO.DirectoryInfo info = new System.IO.DirectoryInfo(path);
            System.IO.DirectoryInfo[] arrDirInfo = info.GetDirectories();
            //Adding none
            ddlSkin.Items.Add(new ListItem("", ""));
            // The blank item added just before lets a window store an empty skin, which Page_Load
            // treats as having no stored skin.
            for (int i = 0; i < arrDirInfo.Length; i++)
            {
                // Both the text and the value are the folder name, cut from the full path using
                // backslash as the separator.
                string tmpName = ImageLib.GetFileName(arrDirInfo[i].FullName, '\\');
                ddlSkin.Items.Add(new ListItem(tmpName, tmpName));
            }
        }
        
		protected void Page_Load(object sender, System.EventArgs e)
		{
            try
            {
                if (!this.Page.IsPostBack)
                {
                    this.BindSkin();
                    PortalUtils.FillDesktops(ddlHome);
                    PortalUtils.FillDesktops(ddlForum);
                    PortalUtils.FillDesktops(ddlTopic);
                    PortalUtils.FillDesktops(ddlSearch);
                    //Load data
                    string homedesk = GetModuleSetting("homedesk");
                    // An empty stored value leaves the first item selected. A stored value missing
                    // from the list makes SelectedValue throw, which skips the remaining settings
                    // and is reported by the catch below.
                    if (homedesk != "") ddlHome.SelectedValue = homedesk;
                    string forumdesk = GetModuleSetting("forumdesk");
                    if (forumdesk != "") ddlForum.SelectedValue = forumdesk;
                    string topicdesk = GetModuleSetting("topicdesk");
                    if (topicdesk != "") ddlTopic.SelectedValue = topicdesk;
                    string searchdesk = GetModuleSetting("searchdesk");
                    if (searchdesk != "") ddlSearch.SelectedValue = searchdesk;
                    string skin = GetModuleSetting("skin");
                    if (skin != "") ddlSkin.SelectedValue = skin;
                }
            }
            catch(Exception ex)
            {
                Response.Write(HttpUtility.HtmlEncode(ex.Message));
            }
		}

		protected void btnSave_Click(object sender, System.EventArgs e)
		{
            try
            {
                // All five selections are saved as they stand, including a blank skin; the cancel
                // handler is then reused so that saving and cancelling leave the page the same
                // way.
                SaveModuleSetting("homedesk", ddlHome.SelectedValue);
                SaveModuleSetting("forumdesk", ddlForum.SelectedValue);
                SaveModuleSetting("topicdesk", ddlTopic.SelectedValue);
                SaveModuleSetting("searchdesk", ddlSearch.SelectedValue);
                SaveModuleSetting("skin", ddlSkin.SelectedValue);
                
                //Load lai trang di chuyen               
                btnCancel_Click(null, new EventArgs());
            }
            catch(Exception ex)
            {
                Response.Write(HttpUtility.HtmlEncode(ex.Message));
            }
		}

		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
            //Di chuyen des van de~ gio'ng
            string desktopName = PortalUtils.GetDesktopNameByWindowID(WindowID);
            // The desktop is resolved from this window's WindowID, so the user returns to the page
            // that hosts the window being configured.
            string url = UrlProvider.DesktopUrl(desktopName);
            Response.Redirect(url);
		}
	}
}
