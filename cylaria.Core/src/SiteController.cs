/*
 * Stores site records in the SYS_Site table through parameterized SQL sent via DataFactory, and
 * maps result rows back into SiteInfo objects. Insert and Update return the value
 * DataFactory.Execute reports. Load reads one site by name through Converting, and LoadTable
 * returns all rows. Delete runs in one DataTransaction so that a site's windows, their settings,
 * the site row and its desktops are removed together or rolled back. Every method rethrows any
 * exception it catches.
 */
using System;
using System.Data;
using cylaria.Log;
using cylaria;

namespace cylaria.Core
{
	public class SiteController
	{
		public SiteController()
		{
		}

		private const string INSERT_SYS_SITE = "INSERT INTO SYS_Site (SiteName, Title, Description, Skin, Nick, Transfer)" +
			"  VALUES (@SiteName, @Title, @Description, @Skin, @Nick, @Transfer)";

		/// <summary>
		/// Binds all six SiteInfo fields by parameter name. SiteName is the key that Update, Delete
		/// and Load match on.
		/// </summary>
		public int Insert(SiteInfo site)
		{
			int result = 0;
			try
			{
				DataParameter[] param = new DataParameter[6];
				param[0] = new DataParameter("@SiteName", site.SiteName);
				param[1] = new DataParameter("@Title", site.Title);
				param[2] = new DataParameter("@Description", site.Description);
				param[3] = new DataParameter("@Skin", site.Skin);
				param[4] = new DataParameter("@Nick", site.Nick);
				param[5] = new DataParameter("@Transfer", site.Transfer);                
				result = DataFactory.Execute(INSERT_SYS_SITE, param);
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return result;
		}

		private const string UPDATE_SYS_SITE = "UPDATE SYS_Site SET " 
			+ " Title = @Title, " 
			+ " Description = @Description, " 
			+ " Skin = @Skin, "
			+ " Nick = @Nick, "
			+ " Transfer = @Transfer "
			+ " WHERE (SiteName = @SiteName)"; 
		/// <summary>
		/// SiteName appears only in the WHERE clause, so it picks the row and is never changed. A
		/// site cannot be renamed through this method.
		/// </summary>
		public int Update(SiteInfo site)
		{
			int result = 0;
			try
			{
				DataParameter[] param = new DataParameter[6];
				param[0] = new DataParameter("@Title", site.Title);
				param[1] = new DataParameter("@Description", site.Description);
				param[2] = new DataParameter("@Skin", site.Skin);
				param[3] = new DataParameter("@SiteName", site.SiteName);
				param[4] = new DataParameter("@Nick", site.Nick);
				param[5] = new DataParameter("@Transfer", site.Transfer);
				result = DataFactory.Execute(UPDATE_SYS_SITE, param);
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return result;            
		}

		private const string DELETE_SYS_SITE = "DELETE FROM SYS_Site WHERE (SiteName = @SiteName)";

		public void Delete( string sitename)
		{
			DataTransaction MyTransaction = new DataTransaction();
			try
			{
				MyTransaction.BeginTransaction();
				// The window IDs are collected first because the later deletes of SYS_Site and
				// SYS_Desktop remove the rows this join walks through. Run after those deletes,
				// the query would find nothing.
				string sql = "SELECT SYS_Window.ID FROM SYS_Window INNER JOIN " 
					+ " SYS_Desktop ON SYS_Window.DesktopID = SYS_Desktop.ID INNER JOIN " 
					+ " SYS_Site ON SYS_Desktop.SiteName = SYS_Site.SiteName " 
					+ " WHERE     (SYS_Site.SiteName = @SiteName)";

				DataParameter param = new DataParameter("@SiteName", sitename);
				DataTable table = MyTransaction.Select(sql, param);

				for(int i = 0; i < table.Rows.Count; i++)
				{
					//Xoá trong bảng sys_window
					DataParameter param1 = new DataParameter("@ID", table.Rows[i]["ID"].ToString());
					MyTransaction.Execute("DELETE FROM SYS_Window WHERE ID=@ID", param1);
					DataParameter param2 = new DataParameter("@WindowID", table.Rows[i]["ID"].ToString());
					// Each window's settings are deleted by the same ID, passed as WindowID.
					MyTransaction.Execute("DELETE FROM SYS_Setting WHERE WindowID=@WindowID", param2);
				}

				// The site row and its desktops are removed only after all windows and settings
				// under those desktops are gone.
				DataParameter param3 = new DataParameter("@SiteName", sitename);
				// Delete Site
				MyTransaction.Execute(DELETE_SYS_SITE, param3);

				//delete profile desktop
				string sql5 = "delete from sys_desktop where (SiteName = @SiteName)";
				DataParameter param5 = new DataParameter("@SiteName", sitename);
				MyTransaction.Execute(sql5, param5);

				MyTransaction.Commit();
			}
			catch (Exception ex)
			{
				// Undoes any deletes already executed, so a failure part way leaves the site
				// intact. The exception then goes to the caller.
				MyTransaction.Rollback();
				throw ex;				
			}
		}
		

		#region Event Managment
		/// <summary>
		/// SiteName, Title and Description are cast directly, so a DBNull in any of them throws.
		/// Skin, Nick and Transfer are null-checked and keep SiteInfo's defaults when DBNull.
		/// </summary>
		public SiteInfo Converting(DataRow row)
		{
			SiteInfo site = null;            
			try{
				site = new SiteInfo();
				site.SiteName = (string)row["SiteName"];
				site.Title = (string)row["Title"];
				site.Description = (string)row["Description"];
				if(row["Skin"] != System.DBNull.Value)
					site.Skin = (string)row["Skin"];
				if(row["Nick"] != System.DBNull.Value)
					site.Nick = (string)row["Nick"];
				if(row["Transfer"] != System.DBNull.Value)
					site.Transfer = (string)row["Transfer"];

			}
			catch(Exception ex)
			{
				throw ex;
			}
			return site;
		}
        
		#endregion

		#region Site managment
        
		private const string LOAD_SYS_SITE = "SELECT * FROM SYS_Site WHERE (SiteName = @SiteName)";
		public SiteInfo Load(string SiteName)
		{
			SiteInfo site = null;
			try
			{
				DataParameter[] param = new DataParameter[1];
				param[0] = new DataParameter("@SiteName", SiteName);
				DataTable table = DataFactory.SelectTable(LOAD_SYS_SITE, param);
				// Returns null when no site matches. If several rows matched, only the first would
				// be used.
				if (table.Rows.Count >0)
                    site = Converting(table.Rows[0]);
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return site;
		}

		private const string LOAD_LIST_SYS_SITE = "SELECT * FROM SYS_Site";
		/// <summary>
		/// Returns every SYS_Site row as a raw DataTable, without converting rows to SiteInfo.
		/// </summary>
		public DataTable LoadTable()
		{
			DataTable table = null;
			try
			{
				table = DataFactory.SelectTable(LOAD_LIST_SYS_SITE);                
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return table;
		}

		#endregion
	}
}
