/*
 * Hosts one window control inside a framed table cell and wires up its maximise/minimise control.
 * A desktop or other caller sets the frame's identifying properties and title before the frame
 * loads. Frame_Load then loads the window from ControlPath and copies those values onto it. It
 * adds the window to the Body cell, then searches the frame's whole control tree for a vsMaxMin.
 * If one is found, it is told the Body cell's client ID so it can act on that cell.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using cylaria.Core;
using cylaria.Authentication;

namespace cylaria.Control
{
    #region "Frame"
    /// <summary>
    /// Frame change when click maximum
    /// </summary>
    public class Frame : UserControl
    {
        protected override void OnInit(EventArgs e)
        {
            // Frame_Load runs during Load, so the properties and title must be set before the
            // frame joins the page's control tree.
            this.Load += new EventHandler(Frame_Load);
            base.OnInit(e);
        }
        /// <summary>
        /// Table cell that receives the loaded window; its ClientID is also what the max/min
        /// control is given.
        /// </summary>
        protected HtmlTableCell Body;
        /// <summary>
        /// Holds the text set through SetTitle; Frame_Load copies it onto the window as its title.
        /// </summary>
        protected Label lblTitle;

        private void Frame_Load(object sender, EventArgs e)
        {
            try
            {
                // With an empty ControlPath no window is loaded, but the max/min search below
                // still runs over the frame's own markup.
                if (_ControlPath != "")
                {
                    Window w = (Window)LoadControl(_ControlPath);
                    w.ActionID = this.ActionID;
                    w.WindowID = this.WindowID;
                    w.Panel = this.Panel;
                    w.ControlPath = this.ControlPath;
                    w.DesktopID = this.DesktopID;
                    w.Domain = this.Domain;
                    w.Action = this.Action;
                    w.Title = lblTitle.Text;
                    if (Authenticate.IsAdmin)
                        w.ShowAdminMenu();
                    Body.Controls.Add(w);

                }
                // Runs after the window is added to Body, so the search also reaches a vsMaxMin
                // placed inside the window.
                ProcessMaxMin();
            }

            catch (Exception ex)
            {
                // Failures while loading or configuring the window are written into the page as
                // text instead of being thrown.
                Response.Write(ex.Message);
            }

        }
        #region if found maxmin on controls --> add to frame
        /// <summary>
        /// Zero means unset; the WindowID getter then falls back to the ID query string value.
        /// </summary>
        private int _windowID = 0;
        private string _DesktopID = "";
        private string _Panel = "";
        private int _ActionID = 0;
        private string _ControlPath = "";
        private string _Domain = "";
        private string _Action = "";

        /// <summary>
        /// Depth-first search: each child is checked, then its whole subtree, before the next
        /// sibling. A child matches when its lowercased full type name contains vsmaxmin past the
        /// first character. The first match is returned, or null if nothing in the tree matches.
        /// </summary>
        private vsMaxMin FindMaxMin(System.Web.UI.Control control)
        {
            vsMaxMin hasMaxMin = null;
            for (int i = 0; i < control.Controls.Count; i++)
            {
                System.Web.UI.Control parentCtrl = control.Controls[i];
                if (parentCtrl.GetType().ToString().ToLower().IndexOf("vsmaxmin") > 0)
                {
                    hasMaxMin = (vsMaxMin)parentCtrl;
                }
                if (hasMaxMin != null)
                {
                    return hasMaxMin;
                }
                hasMaxMin = FindMaxMin(parentCtrl);
                if (hasMaxMin != null)
                {
                    return hasMaxMin;
                }
            }
            return hasMaxMin;
        }
        private void ProcessMaxMin()
        {
            // Starts from the frame itself, so the search covers the frame markup and the window
            // added to Body.
            vsMaxMin maxmin = this.FindMaxMin(this);
            if (maxmin != null)
                maxmin.ShowMaxMin(Body.ClientID);

        }
        #endregion
        public void SetTitle(string title)
        {
            lblTitle.Text = title;
        }
        #region Properties
        public int WindowID
        {
            get
            {
                // Convert.ToInt32 of a missing query value gives 0, so without an ID the field
                // stays 0 and the query string is read again on each get.
                if (_windowID == 0)
                    _windowID = Convert.ToInt32(Request.QueryString["ID"]);
                return _windowID;
            }
            set
            {
                _windowID = value;
            }
        }
        public string DesktopID
        {
            get
            {
                return _DesktopID;
            }
            set
            {
                _DesktopID = value;
            }
        }
        public string Panel
        {
            get
            {
                return _Panel;
            }
            set
            {
                _Panel = value;
            }
        }

        public int ActionID
        {
            get
            {
                return _ActionID;
            }
            set
            {
                _ActionID = value;
            }
        }

        public string ControlPath
        {
            get
            {
                return _ControlPath;
            }
            set
            {
                _ControlPath = value;
            }
        }


        public string Domain
        {
            get
            {
                return _Domain;
            }
            set
            {
                _Domain = value;
            }
        }
        public string Action
        {
            get
            {
                return _Action;
            }
            set
            {
                _Action = value;
            }
        }
        #endregion
    }
    #endregion
}
