/*
 * Carries one user between UserDB and the pages. RegistedDate starts at the time the object is
 * constructed, so a user built for insertion has a date even if none is set.
 */
using System;

namespace cylaria.Authentication
{
	/// <summary>
	/// One row of USR_Users; Password holds the hash from Authenticate.HashPassword.
	/// </summary>
	public class User
	{
		private string _UserName = "";
		private string _Password = "";
		private string _Fullname = "";
		private string _Email = "";
		private bool _IsSuperAdmin = false;
		/// <summary>
		/// Staff users count as editors in Authenticate, alongside super admins.
		/// </summary>
		private bool _Staff = false;
		private DateTime _RegistedDate = DateTime.Now;

		public string UserName
		{
			get { return _UserName; }
			set { _UserName = value; }
		}

		public string Password
		{
			get { return _Password; }
			set { _Password = value; }
		}

		public string Fullname
		{
			get { return _Fullname; }
			set { _Fullname = value; }
		}

		public string Email
		{
			get { return _Email; }
			set { _Email = value; }
		}

		public bool IsSuperAdmin
		{
			get { return _IsSuperAdmin; }
			set { _IsSuperAdmin = value; }
		}

		public bool Staff
		{
			get { return _Staff; }
			set { _Staff = value; }
		}

		public DateTime RegistedDate
		{
			get { return _RegistedDate; }
			set { _RegistedDate = value; }
		}
	}
}
