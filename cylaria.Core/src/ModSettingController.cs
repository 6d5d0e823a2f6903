/*
 * Stores module settings as key/value rows in SYS_ModSetting and keeps the values it reads in
 * DataCache. GetModuleSetting reads through that cache and falls back to Load when the entry is
 * missing. Save writes the row and then removes the cache entry, so the next read loads the new
 * value.
 */
namespace cylaria.Core
{
	/// <summary>
	/// The settings of a module (SYS_ModSetting), shared by all its windows.
	/// </summary>
	public class ModSettingController
	{
		public static string GetCacheKey(string moduleID, string key)
		{
			// For example, module "news" and key "size" give "ModSetting_news_size".
			return "ModSetting_" + moduleID + "_" + key;
		}

		private const string LOAD_SYS_MODSETTING = "SELECT SettingValue FROM SYS_ModSetting WHERE (ModuleID = @ModuleID) AND (SettingKey = @SettingKey)";

		/// <summary>
		/// The stored value, "" when there is none.
		/// </summary>
		public string Load(string moduleID, string key)
		{
			DataParameter[] param = new DataParameter[2];
			param[0] = new DataParameter("@ModuleID", moduleID);
			param[1] = new DataParameter("@SettingKey", key);
			object obj = DataFactory.ExecuteScalar(LOAD_SYS_MODSETTING, param);
			// A missing row and a NULL value both come back as "", so callers cannot tell the two
			// apart.
			if (obj == null || obj == System.DBNull.Value) return "";
			return obj.ToString();
		}

		private const string UPDATE_SYS_MODSETTING = "UPDATE SYS_ModSetting SET SettingValue = @SettingValue WHERE (ModuleID = @ModuleID) AND (SettingKey = @SettingKey)";
		private const string INSERT_SYS_MODSETTING = "INSERT INTO SYS_ModSetting (ModuleID, SettingKey, SettingValue) VALUES (@ModuleID, @SettingKey, @SettingValue)";

		public void Save(string moduleID, string key, string value)
		{
			DataParameter[] param = new DataParameter[3];
			param[0] = new DataParameter("@SettingValue", value);
			param[1] = new DataParameter("@ModuleID", moduleID);
			param[2] = new DataParameter("@SettingKey", key);
			// Runs the UPDATE first and inserts a new row only when the update matched none; both
			// statements share the same parameter array.
			if (DataFactory.Execute(UPDATE_SYS_MODSETTING, param) == 0)
				DataFactory.Execute(INSERT_SYS_MODSETTING, param);
			DataCache.RemoveCache(GetCacheKey(moduleID, key));
		}

		/// <summary>
		/// The module's setting, read through the cache.
		/// </summary>
		public static string GetModuleSetting(string key, string moduleID)
		{
			// The parameters are in the order key, moduleID, which is the reverse of Load and
			// Save.
			string cacheKey = GetCacheKey(moduleID, key);
			object cached = DataCache.GetCache(cacheKey);
			if (cached != null) return cached.ToString();
			string value = new ModSettingController().Load(moduleID, key);
			// An empty value is cached as well, so a missing setting is not queried again until
			// Save removes the entry.
			DataCache.SetCache(cacheKey, value);
			return value;
		}
	}
}
