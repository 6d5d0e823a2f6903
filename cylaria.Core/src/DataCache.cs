/*
 * Wraps HttpRuntime.Cache as a process-wide store whose entries have no expiry; values can be read
 * and written by key, and removed one at a time, by key prefix, or all at once.
 */
using System.Collections;
using System.Web;
using System.Web.Caching;

namespace cylaria.Core
{
	/// <summary>
	/// Application-wide cache of the portal, kept in HttpRuntime.Cache without expiry.
	/// </summary>
	public class DataCache
	{
		public static object GetCache(string key)
		{
			return HttpRuntime.Cache[key];
		}

		public static void SetCache(string key, object value)
		{
			if (value == null) return;
			HttpRuntime.Cache.Insert(key, value);
		}

		public static void RemoveCache(string key)
		{
			HttpRuntime.Cache.Remove(key);
		}

		public static ArrayList CacheKeyList()
		{
			ArrayList keys = new ArrayList();
			IDictionaryEnumerator en = HttpRuntime.Cache.GetEnumerator();
			while (en.MoveNext()) keys.Add(en.Key.ToString());
			return keys;
		}

		public static void Reset()
		{
			ResetPrefix("");
		}

		public static void ResetPrefix(string prefix)
		{
			// Loops over a copied list of keys, so removing entries does not disturb the cache's
			// own enumerator. An empty prefix matches every key, which is how Reset clears
			// everything.
			foreach (string key in CacheKeyList())
			{
				if (key.StartsWith(prefix)) HttpRuntime.Cache.Remove(key);
			}
		}
	}
}
