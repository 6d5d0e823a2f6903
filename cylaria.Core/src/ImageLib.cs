namespace cylaria.Core
{
	public class ImageLib
	{
		/// <summary>
		/// The part of the path after its last separator or '/'; the whole path when it has none.
		/// </summary>
		public static string GetFileName(string path, char separator)
		{
			int i = System.Math.Max(path.LastIndexOf(separator), path.LastIndexOf('/'));
			return path.Substring(i + 1);
		}

		/// <summary>
		/// The text after the last '.', "" when there is none.
		/// </summary>
		public static string GetExtension(string name)
		{
			int i = name.LastIndexOf('.');
			return i < 0 ? "" : name.Substring(i + 1);
		}
	}
}
