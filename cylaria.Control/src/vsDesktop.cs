/*
 * Builds a portal desktop from the panels in its own markup. Each direct child HTML element with
 * an ID and a TD, DIV, SPAN or P tag names a panel. For each panel the window rows for the current
 * desktop are read through a cache. Each row becomes either a Window control or a skinned Frame
 * that wraps one. For an admin site with mode=drag in the query string, the windows are instead
 * listed as draggable boxes. The page header then gets the script and style files plus JavaScript
 * that reports the window layout into a hidden field.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using cylaria.Core;
namespace cylaria.Control
{
    public class vsdesktop : UserControl
    {
        /// <summary>
        /// Turns the skin's desktop folder into its frame folder: skin /skins/blue/desktop/ with
        /// path box.ascx gives /skins/blue/frame/box.ascx. Every "desktop" in the skin path is
        /// replaced.
        /// </summary>
        private string GetFramePath(string skin, string path)
        {
            skin = skin.Replace("desktop", "frame");
            return skin + path;
        }
        /// <summary>
        /// Returns the panel's window rows with their action path and domain and action keywords,
        /// ordered by OrderIndex. The result is cached per desktop and panel, so repeat calls skip
        /// the query.
        /// </summary>
        private DataTable LoadData(int deskID, string panel)
        {
            string key = PortalUtils.PortletListCacheKey(deskID, panel);
            object obj = DataCache.GetCache(key);
            if (obj != null)
                return (DataTable)obj;
            string sql = "SELECT     w.*, a.ControlPath, a.DomainID, a.Keyword AS Action, d.Keyword AS Domain " +
                " FROM         SYS_Window w INNER JOIN " +
                " SYS_Action a ON w.ActionID = a.ID INNER JOIN " +
                " SYS_Domain d ON a.DomainID = d.ID " +
                " WHERE     (w.DesktopID = @DesktopID) AND (w.PanelSide = @PanelSide) order by w.OrderIndex";
            DataParameter[] p = new DataParameter[2];
            p[0] = new DataParameter("@DesktopID", deskID);
            p[1] = new DataParameter("@PanelSide", panel);
            DataTable wl = DataFactory.SelectTable(sql, p);
            //add cache
            DataCache.SetCache(key, wl);
            return wl;
        }
        private void AddPortlet(int deskID, string panel, HtmlControl area, bool isadmin)
        {
            if (isadmin)
            {
                // Admin sites outline each panel and label it with its ID so empty panels stay
                // visible.
                area.Attributes["style"] = "border:1px dotted;";
                area.Controls.Add(new LiteralControl("<div class='panel_header'>" + panel + "</div>"));
            }
            DataTable dt = LoadData(deskID,panel);
            int i = 0;
            while (i < dt.Rows.Count)
            {
                // UseFrame chooses between loading the window control directly and wrapping it in
                // a skinned frame.
                bool useframe = Convert.ToBoolean(dt.Rows[i]["UseFrame"]);
                string ctrl = UrlProvider.RootFolder + dt.Rows[i]["ControlPath"].ToString();
                if (!useframe)
                {
                    Window w = (Window)LoadControl(ctrl);
                    w.ActionID = Convert.ToInt32(dt.Rows[i]["ActionID"]);
                    w.WindowID = Convert.ToInt32(dt.Rows[i]["ID"]);
                    w.Panel = dt.Rows[i]["PanelSide"].ToString();
                    w.ControlPath = dt.Rows[i]["ControlPath"].ToString();
                    // DesktopID is passed on as text, taken straight from the row.
                    w.DesktopID = dt.Rows[i]["DesktopID"].ToString();
                    w.Domain = dt.Rows[i]["Domain"].ToString();
                    w.Action = dt.Rows[i]["Action"].ToString();
                    if (isadmin)
                        w.ShowAdminMenu();
                    area.Controls.Add(w);
                }
                else
                {
                    // A row with UseFrame set but an empty FramePath adds nothing to the panel.
                    string frame = GetFramePath(PortalUtils.CurrentSkinPath, dt.Rows[i]["FramePath"].ToString());
                    if (dt.Rows[i]["FramePath"].ToString() != "")
                    {
                        Frame pframe = (Frame)LoadControl(frame);
                        pframe.ActionID = Convert.ToInt32(dt.Rows[i]["ActionID"]);
                        pframe.WindowID = Convert.ToInt32(dt.Rows[i]["ID"]);
                        pframe.Panel = dt.Rows[i]["PanelSide"].ToString();
                        // Frame loads this path itself, so RootFolder is prefixed here and the
                        // frame copies the prefixed path onto its window.
                        pframe.ControlPath = UrlProvider.RootFolder + dt.Rows[i]["ControlPath"].ToString();
                        pframe.DesktopID = dt.Rows[i]["DesktopID"].ToString();
                        pframe.Domain = dt.Rows[i]["Domain"].ToString();
                        pframe.Action = dt.Rows[i]["Action"].ToString();
                        // Set before the frame joins the panel, because Frame_Load copies this
                        // title onto the window it creates.
                        pframe.SetTitle(dt.Rows[i]["Title"].ToString());
                       
                        area.Controls.Add(pframe);
                    }
                }
                i++;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            this.Load += new EventHandler(vsdesktop_Load);
            base.OnInit(e);
        }

        /// <summary>
        /// Marks the panel as a drag container and adds one box per window. Action News with ID 7
        /// gives box id dragdrop_module_7 with text News_7.
        /// </summary>
        private void AddDragItem(int deskID, string panel, HtmlControl area)
        {
            area.Attributes["class"] = "DragContainer";
            area.Controls.Add(new LiteralControl(panel));
            DataTable dt = LoadData(deskID, panel);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string item = "<div class=\"DragBox\" id=\"@@Item\"  overClass=\"OverDragBox\" dragClass=\"DragDragBox\">@@ItemName</div>";
                // @@ItemName is replaced first because @@Item is its prefix; in the other order
                // @@ItemName would become dragdrop_module_7Name.
                item = item.Replace("@@ItemName", dt.Rows[i]["Action"].ToString() + "_" + dt.Rows[i]["ID"].ToString());
                item = item.Replace("@@Item", "dragdrop_module_" + dt.Rows[i]["ID"].ToString());
                area.Controls.Add(new LiteralControl(item));
            }
        }

        /// <summary>
        /// Runs only on the first request. It adds the drag script and stylesheet, fills every
        /// panel with drag boxes, and writes JavaScript that creates the drag containers on window
        /// load. The script also defines updateDragState, which writes each panel's layout into the
        /// hidden field.
        /// </summary>
        private void DragDrop()
        {
            //li drag and drop
            if (!Page.IsPostBack)
            {
                // Add our JavaScript code to the page header our page (script library)
                string script = "<script type=\"text/javascript\" src=\"" + ResolveUrl("~/js/drag.js") + "\"></script>" ;
                this.Page.Header.Controls.Add(new LiteralControl(script));

                //add css
                string style = "<link href=\"" + ResolveUrl("~/js/drag.css") + "\" rel=\"stylesheet\" />";
                this.Page.Header.Controls.Add(new LiteralControl(style));
                
                System.Collections.ArrayList als = this.GetAllControls(this);
                string ids ="";
                string dragstate = "";
                int deskID = PortalUtils.CurrentDesktopID;
                for (int i = 0; i < als.Count; i++)
                {
                    
                    HtmlControl hc = (HtmlControl)als[i];
                    AddDragItem(deskID,hc.ID, hc);
                    // Collects one getElementById call per panel; together they become the
                    // arguments to CreateDragContainer.
                    string idtag = "document.getElementById('@@ID'),\r\n".Replace("@@ID", hc.ClientID);
                    ids += idtag;

                    // For panel X this adds a line appending "X:", then portletsInZone('X'), then
                    // ";" to drag_state.
                    dragstate += "drag_state += \"" + hc.ClientID + ":\" + portletsInZone('" + hc.ClientID + "') + \";\";\r\n";
                }
                // Removes the final comma, CR and LF (3 characters), so the list ends at the last
                // closing parenthesis.
                if (ids.Length >0) ids = ids.Substring(0, ids.Length - 3); //remove ','

                //add javascript
                string js = "\r\n<script>\r\n" +
                            "window.onload = function(){\r\n" +
                            "// Create our helper object that will show the item while dragging\r\n" +
                            "dragHelper = document.createElement('DIV');\r\n" +
                            "dragHelper.style.cssText = 'position:absolute;display:none;';\r\n" +
                            "document.body.appendChild(dragHelper);\r\n" +
                            "CreateDragContainer(@@IDs);\r\n" +
                            "}\r\n\r\n" +
                            "function updateDragState()\r\n{\r\n" +
                            "var hidDrag = document.getElementById('ctl01_hidDrag');\r\n" +
                            "var drag_state = \"\";\r\n" +
                            "@@dragstate\r\n" +
                            "hidDrag.value = drag_state;\r\n" +
                            "}\r\n" + 
                            "</script>\r\n";
                // @@IDs is replaced before @@dragstate; neither token contains the other.
                js = js.Replace("@@IDs", ids);
                js = js.Replace("@@dragstate", dragstate);

                this.Page.Header.Controls.Add(new LiteralControl(js));
            }
        }
        /// <summary>
        /// Scans only the container's direct children, not nested ones. HTML controls without an ID
        /// are skipped, as are tags other than TD, DIV, SPAN and P.
        /// </summary>
        public System.Collections.ArrayList GetAllControls(UserControl container)
        {

            // First get all controls that are in the container
            System.Collections.ArrayList colAllControls = new System.Collections.ArrayList();
            System.Collections.IEnumerator ienum = container.Controls.GetEnumerator();

            while (ienum.MoveNext())
            {
                System.Web.UI.Control c = (System.Web.UI.Control)ienum.Current;

                if (c is HtmlControl)
                {
                    HtmlControl h = (HtmlControl)c;

                    if (h.ID != null) // in case we are in a form
                    {
                        //check td, div or p
                        string tag = h.TagName.ToUpper();
                        if (tag == "TD" || tag == "DIV" || tag == "SPAN" || tag == "P")
                        {
                            colAllControls.Add(c);

                        }
                    }
                }
            }

            return colAllControls;
        }

        private void vsdesktop_Load(object sender, EventArgs e)
        {
            try
            {
                bool isadmin = cylaria.Authentication.Authenticate.IsAdminSite;
                // Drag mode needs both mode=drag, in any case, and an admin site; otherwise the
                // portlets are rendered normally.
                if ((Request.QueryString["mode"] != null)
                    && (Request.QueryString["mode"].ToLower() == "drag")
                    && isadmin
                    )
                {
                    DragDrop();
                    // In drag mode the panels show only drag boxes, and PortalUtils.Panels is left
                    // unset.
                    return;
                }
                System.Collections.ArrayList als = this.GetAllControls(this);
                // The panel list is published on PortalUtils before the panels are filled.
                PortalUtils.Panels = als;

                int deskID = PortalUtils.CurrentDesktopID;
                for (int i = 0; i < als.Count; i++)
                {
                    HtmlControl hc = (HtmlControl)als[i];
                    AddPortlet(deskID,hc.ID, hc, isadmin);
                }
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }
        }
    }
}
