using System;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace cylaria.Authentication
{
	/// <summary>
	/// Who is signed in (forms authentication) and what the user may do. The user is read once
	/// per request.
	/// </summary>
	public class Authenticate
	{
		/// <summary>
		/// The signed-in user's name, "" when nobody is signed in.
		/// </summary>
		public static string UserName
		{
			get
			{
				HttpContext context = HttpContext.Current;
				if (context == null || context.User == null || !context.User.Identity.IsAuthenticated) return "";
				return context.User.Identity.Name;
			}
		}

		/// <summary>
		/// The signed-in user, or null.
		/// </summary>
		public static User CurrentUser
		{
			get
			{
				if (UserName == "") return null;
				HttpContext context = HttpContext.Current;
				if (!context.Items.Contains("Authenticate.CurrentUser"))
					context.Items["Authenticate.CurrentUser"] = new UserDB().Load(UserName);
				return (User)context.Items["Authenticate.CurrentUser"];
			}
		}

		public static bool IsAdmin
		{
			get { return CurrentUser != null && CurrentUser.IsSuperAdmin; }
		}

		/// <summary>
		/// There is no admin of a single site: the super admins administer every site.
		/// </summary>
		public static bool IsAdminSite
		{
			get { return IsAdmin; }
		}

		public static bool IsStaff
		{
			get { return CurrentUser != null && CurrentUser.Staff; }
		}

		public static bool IsEditor
		{
			get { return IsAdmin || IsStaff; }
		}

		/// <summary>
		/// The hash of a password as USR_Users stores it (SHA-256, hex).
		/// </summary>
		public static string HashPassword(string text)
		{
			using (SHA256 sha = SHA256.Create())
			{
				byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text));
				return BitConverter.ToString(hash).Replace("-", "");
			}
		}
	}
}
