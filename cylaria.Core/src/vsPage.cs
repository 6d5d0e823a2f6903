namespace cylaria.Core
{
	/// <summary>
	/// The base of the portal's pages.
	/// </summary>
	public class vsPage : System.Web.UI.Page
	{
	}
}
