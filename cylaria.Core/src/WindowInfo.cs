/*
 * Holds one SYS_Window row as plain get/set properties with no checks, in the shape that
 * WindowController.Insert binds as parameters; numbers start at 0 and UseFrame at false.
 */
namespace cylaria.Core
{
	/// <summary>
	/// One row of SYS_Window; strings start empty, never null.
	/// </summary>
	public class WindowInfo
	{
		/// <summary>
		/// ID stays 0 until a caller sets it, and WindowController.Insert never reads it, so a new
		/// row's ID has to come from the database.
		/// </summary>
		private int _ID = 0;
		private int _DesktopID = 0;
		private int _ActionID = 0;
		private string _Title = "";
		private string _PanelSide = "";
		private int _OrderIndex = 0;
		private bool _UseFrame = false;
		private string _FramePath = "";

		public int ID
		{
			get { return _ID; }
			set { _ID = value; }
		}

		public int DesktopID
		{
			get { return _DesktopID; }
			set { _DesktopID = value; }
		}

		public int ActionID
		{
			get { return _ActionID; }
			set { _ActionID = value; }
		}

		public string Title
		{
			get { return _Title; }
			set { _Title = value; }
		}

		public string PanelSide
		{
			get { return _PanelSide; }
			set { _PanelSide = value; }
		}

		public int OrderIndex
		{
			get { return _OrderIndex; }
			set { _OrderIndex = value; }
		}

		public bool UseFrame
		{
			get { return _UseFrame; }
			set { _UseFrame = value; }
		}

		public string FramePath
		{
			get { return _FramePath; }
			set { _FramePath = value; }
		}
	}
}
