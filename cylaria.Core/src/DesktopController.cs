/*
 * Maps SYS_Desktop rows to and from DesktopInfo. Insert binds each field to a named parameter and
 * runs a single INSERT through DataFactory. Converting builds a DesktopInfo from a row read
 * elsewhere, as PortalUtils.CurrentDesktop does.
 */
using System;
using System.Data;

namespace cylaria.Core
{
	public class DesktopController
	{
		/// <summary>
		/// ID is not part of the insert; it only comes back through Converting.
		/// </summary>
		private const string INSERT_SYS_DESKTOP = "INSERT INTO SYS_Desktop (SiteName, DesktopName, Title, Description, DesktopPath, IsHome, OrderIndex)" +
			"  VALUES (@SiteName, @DesktopName, @Title, @Description, @DesktopPath, @IsHome, @OrderIndex)";

		public int Insert(DesktopInfo desk)
		{
			DataParameter[] param = new DataParameter[7];
			param[0] = new DataParameter("@SiteName", desk.SiteName);
			param[1] = new DataParameter("@DesktopName", desk.DesktopName);
			param[2] = new DataParameter("@Title", desk.Title);
			param[3] = new DataParameter("@Description", desk.Description);
			param[4] = new DataParameter("@DesktopPath", desk.DesktopPath);
			param[5] = new DataParameter("@IsHome", desk.IsHome);
			param[6] = new DataParameter("@OrderIndex", desk.OrderIndex);
			return DataFactory.Execute(INSERT_SYS_DESKTOP, param);
		}

		public DesktopInfo Converting(DataRow row)
		{
			DesktopInfo desk = new DesktopInfo();
			// Every column must exist in the row. Convert.ToInt32 and Convert.ToBoolean throw on
			// DBNull, while ToString() turns a DBNull text column into an empty string.
			desk.ID = Convert.ToInt32(row["ID"]);
			desk.SiteName = row["SiteName"].ToString();
			desk.DesktopName = row["DesktopName"].ToString();
			desk.Title = row["Title"].ToString();
			desk.Description = row["Description"].ToString();
			desk.DesktopPath = row["DesktopPath"].ToString();
			desk.IsHome = Convert.ToBoolean(row["IsHome"]);
			desk.OrderIndex = Convert.ToInt32(row["OrderIndex"]);
			return desk;
		}
	}
}
