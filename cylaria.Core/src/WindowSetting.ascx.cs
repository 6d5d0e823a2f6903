/*
 * Gives a user control, tied to one window by its WindowID, access to that window's settings and
 * to the settings of the module behind it. Window settings come from SettingController as one
 * table per window, loaded on the first GetSetting call and kept for the life of the control
 * instance. Module settings are looked up through ModuleID, which maps the window to a module and
 * caches that mapping in DataCache. Reads fill DataCache entries, and saves write through the
 * controllers and then remove the matching cache entry. WindowID must be set before any lookup,
 * since every key is built from it.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Collections;
using System.Configuration;

namespace cylaria.Core
{
    public class WindowSetting : System.Web.UI.UserControl
    {
        private int _windowID = 0;
        /// <summary>
        /// Stays null until the first GetSetting call fills it.
        /// </summary>
        private Hashtable settings = null;

        protected override void OnInit(EventArgs e)
        { 
            this.Load += new EventHandler(WindowSetting_Load);
            base.OnInit(e);
        }
        private void WindowSetting_Load(object sender, EventArgs e)
        {   
        }

        /// ------------------------------------
        public int WindowID
        {
            get { return _windowID; }
            set{ _windowID = value; }
        }
        /// ------------------------------------
        public string WindowDesktopUrl()
        {
            string desktopName = PortalUtils.GetDesktopNameByWindowID(WindowID);
            return UrlProvider.DesktopUrl(desktopName);
        }
        /// ------------------------------------
        public string GetSetting(string name)
        {
          // init
          if (settings == null) settings = SettingController.GetSettingHashTable(_windowID);

	      // A name missing from the table yields an empty string rather than null, so callers
	      // cannot tell an absent setting from an empty one.
	      if (settings.ContainsKey(name))
            return settings[name].ToString();
        else
		    return "";
	    }
        /// ------------------------------------
        public void SaveSetting(string name, string val)
        {
            SettingController.SaveSetting(name, _windowID, val);

            // Dropping the per-window cache entry lets the next load of this window's table pick
            // up the saved value.
            string cacheKey = SettingController.GetCacheKey(_windowID);
            DataCache.RemoveCache(cacheKey);
        }
        //=====================================================
        /// <summary>
        /// module id of this window
        /// </summary>
        public string ModuleID
        {
            get
            {
                // For example, window 7 caches its module ID under "ModID_7".
                string cacheKey = "ModID_" + WindowID.ToString();
                object cachedValue = DataCache.GetCache(cacheKey);
                if (cachedValue != null)
                    return cachedValue.ToString();

                string moduleId = PortalUtils.GetModuleIDByWindowID(WindowID);
                DataCache.SetCache(cacheKey, moduleId);

                return moduleId;
            }
        }
        //=====================================================
        /// <summary>
        /// read module setting from database
        /// </summary>
        /// <returns>string value</returns>
        public string GetModuleSetting(string key)
        {
            string moduleId = this.ModuleID;
            string cacheKey = ModSettingController.GetCacheKey(moduleId, key);
            object cachedValue = DataCache.GetCache(cacheKey);
            if (cachedValue != null)
                return cachedValue.ToString();

            ModSettingController ctrl = new ModSettingController();
            string setting = ctrl.Load(moduleId, key);
            DataCache.SetCache(cacheKey, setting);
            return setting;
        }
        //=====================================================
        /// <summary>
        /// save module setting
        /// </summary>
        /// <param name="key">Setting name</param>
        /// <param name="val">Setting value</param>
        public void SaveModuleSetting(string key, string val)
        {
            string moduleId = this.ModuleID;
            ModSettingController ctrl = new cylaria.Core.ModSettingController();
            ctrl.Save(moduleId, key, val);

            // Removing the entry rather than updating it means the next GetModuleSetting call for
            // this key reloads the value from the controller.
            string cacheKey = ModSettingController.GetCacheKey(moduleId, key);
            DataCache.RemoveCache(cacheKey);
        }
    }
}
