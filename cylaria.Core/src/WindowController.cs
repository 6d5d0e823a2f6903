/*
 * Stores module windows in the SYS_Window table. Insert writes one WindowInfo as a new row through
 * seven named parameters. GetLastestWindowID reads the highest ID in the table.
 */
using System;

namespace cylaria.Core
{
	public class WindowController
	{
		private const string INSERT_SYS_WINDOW = "INSERT INTO SYS_Window (DesktopID, ActionID, Title, PanelSide, OrderIndex, UseFrame, FramePath)" +
			"  VALUES (@DesktopID, @ActionID, @Title, @PanelSide, @OrderIndex, @UseFrame, @FramePath)";

		/// <summary>
		/// Binds every WindowInfo field except ID, which it neither reads nor sets. The method
		/// returns whatever DataFactory.Execute gives back for the insert.
		/// </summary>
		public int Insert(WindowInfo window)
		{
			DataParameter[] param = new DataParameter[7];
			param[0] = new DataParameter("@DesktopID", window.DesktopID);
			param[1] = new DataParameter("@ActionID", window.ActionID);
			param[2] = new DataParameter("@Title", window.Title);
			param[3] = new DataParameter("@PanelSide", window.PanelSide);
			param[4] = new DataParameter("@OrderIndex", window.OrderIndex);
			param[5] = new DataParameter("@UseFrame", window.UseFrame);
			param[6] = new DataParameter("@FramePath", window.FramePath);
			return DataFactory.Execute(INSERT_SYS_WINDOW, param);
		}

		/// <summary>
		/// The highest window ID, 0 when there is no window.
		/// </summary>
		public int GetLastestWindowID()
		{
			object obj = DataFactory.ExecuteScalar("SELECT MAX(ID) FROM SYS_Window");
			if (obj == null || obj == DBNull.Value) return 0;
			return Convert.ToInt32(obj);
		}
	}
}
