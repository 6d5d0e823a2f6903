/*
 * Keeps per-window settings from SYS_Setting. GetSettingHashTable loads all of a window's
 * name/value pairs into a Hashtable and caches it under WinSetting_<windowID>. SaveSetting updates
 * the row for one name, or inserts it when no row exists.
 */
using System.Collections;
using System.Data;

namespace cylaria.Core
{
	/// <summary>
	/// The settings of one window (SYS_Setting), cached per window.
	/// </summary>
	public class SettingController
	{
		public static string GetCacheKey(int windowID)
		{
			return "WinSetting_" + windowID.ToString();
		}

		private const string LOAD_SYS_SETTING = "SELECT SettingName, SettingValue FROM SYS_Setting WHERE (WindowID = @WindowID)";

		public static Hashtable GetSettingHashTable(int windowID)
		{
			string key = GetCacheKey(windowID);
			Hashtable settings = (Hashtable)DataCache.GetCache(key);
			// Returns the cached Hashtable object itself, so any change a caller makes to it shows
			// up in later reads.
			if (settings != null) return settings;
			settings = new Hashtable();
			DataTable table = DataFactory.SelectTable(LOAD_SYS_SETTING, new DataParameter("@WindowID", windowID));
			// If a SettingName appears twice, the value from the later row wins.
			foreach (DataRow row in table.Rows)
				settings[row["SettingName"].ToString()] = row["SettingValue"].ToString();
			DataCache.SetCache(key, settings);
			return settings;
		}

		private const string UPDATE_SYS_SETTING = "UPDATE SYS_Setting SET SettingValue = @SettingValue WHERE (WindowID = @WindowID) AND (SettingName = @SettingName)";
		private const string INSERT_SYS_SETTING = "INSERT INTO SYS_Setting (WindowID, SettingName, SettingValue) VALUES (@WindowID, @SettingName, @SettingValue)";

		public static void SaveSetting(string name, int windowID, string value)
		{
			DataParameter[] param = new DataParameter[3];
			param[0] = new DataParameter("@SettingValue", value);
			param[1] = new DataParameter("@WindowID", windowID);
			param[2] = new DataParameter("@SettingName", name);
			// A row count of zero means no row exists for that window and name, so the INSERT adds
			// one.
			if (DataFactory.Execute(UPDATE_SYS_SETTING, param) == 0)
				DataFactory.Execute(INSERT_SYS_SETTING, param);
		}
	}
}
