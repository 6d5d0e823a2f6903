/*
 * Page with an empty Load handler, so it renders only what its own markup contains.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace cylaria.Control
{
    public class vsBlankPage : Page
    {
        protected override void OnInit(EventArgs e)
        {
            this.Load += new EventHandler(vsBlankPage_Load);
            base.OnInit(e);
        }
        private void vsBlankPage_Load(object sender, EventArgs e)
        {

        }
    }
}
