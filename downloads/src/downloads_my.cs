using System;

namespace downloads
{
	/// <summary>
	/// Summary description for downloads_my.
	/// </summary>
	public class downloads_my : System.Web.UI.UserControl
	{
		#region Page events
	
		/// <summary>
		/// Does nothing on load; this class adds no server-side logic.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}

		#endregion
	}
}
