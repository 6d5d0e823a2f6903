// Module ID, Utils

using System;

namespace Forum
{
    public class Utils
    {
        /// <summary>
        /// Trims first, then swaps each angle bracket for its entity; other characters pass
        /// through, and a null argument throws.
        /// </summary>
        public static string KillScript(string txt)
        {
            txt = txt.Trim();
            txt = txt.Replace("<", "&lt;");
            txt = txt.Replace(">", "&gt;");
            return txt;
        }


        public static string ModuleID 
        {
            get { return "Forum";}
        }

        /// <summary>
        /// Parses only the part before the first underscore, so an ID of 42_3 yields 42; a missing
        /// ID throws.
        /// </summary>
        public static int RequestID() 
        {
            string id = System.Web.HttpContext.Current.Request["ID"];
            string[] argv = id.Split('_');
            return Convert.ToInt32(argv[0]);
        }
    }
}
