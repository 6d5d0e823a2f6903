/*
 * Reads and writes USR_Users through DataFactory with named parameters, mapping rows to User. Load
 * is the base of the other lookups: CheckLogin hashes the given password and compares it with the
 * stored hash, and Authenticate caches Load's result for each request. Update rewrites only the
 * password, full name and e-mail of the row found by user name, so in this class the flags and
 * registration date are set only by Insert.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using cylaria.Core;

namespace cylaria.Authentication
{
	/// <summary>
	/// The users of the portal (USR_Users).
	/// </summary>
	public class UserDB
	{
		private const string INSERT_USR_USERS = "INSERT INTO USR_Users (UserName, Password, Fullname, Email, RegistedDate, IsSuperAdmin, Staff)" +
			"  VALUES (@UserName, @Password, @Fullname, @Email, @RegistedDate, @IsSuperAdmin, @Staff)";

		public int Insert(User user)
		{
			DataParameter[] param = new DataParameter[7];
			param[0] = new DataParameter("@UserName", user.UserName);
			param[1] = new DataParameter("@Password", user.Password);
			param[2] = new DataParameter("@Fullname", user.Fullname);
			param[3] = new DataParameter("@Email", user.Email);
			param[4] = new DataParameter("@RegistedDate", user.RegistedDate);
			param[5] = new DataParameter("@IsSuperAdmin", user.IsSuperAdmin);
			param[6] = new DataParameter("@Staff", user.Staff);
			return DataFactory.Execute(INSERT_USR_USERS, param);
		}

		private const string LOAD_USR_USERS = "SELECT * FROM USR_Users WHERE (UserName = @UserName)";

		/// <summary>
		/// The user, or null when there is none of that name.
		/// </summary>
		public User Load(string userName)
		{
			DataTable table = DataFactory.SelectTable(LOAD_USR_USERS, new DataParameter("@UserName", userName));
			if (table.Rows.Count == 0) return null;
			DataRow row = table.Rows[0];
			User user = new User();
			user.UserName = row["UserName"].ToString();
			user.Password = row["Password"].ToString();
			user.Fullname = row["Fullname"].ToString();
			user.Email = row["Email"].ToString();
			// A null flag column reads as false, because the DBNull check comes before
			// Convert.ToBoolean.
			user.IsSuperAdmin = row["IsSuperAdmin"] != DBNull.Value && Convert.ToBoolean(row["IsSuperAdmin"]);
			user.Staff = row["Staff"] != DBNull.Value && Convert.ToBoolean(row["Staff"]);
			// A null date keeps the User default, which is the time the object was made.
			if (row["RegistedDate"] != DBNull.Value) user.RegistedDate = Convert.ToDateTime(row["RegistedDate"]);
			return user;
		}

		/// <summary>
		/// True when the user exists and the password is right.
		/// </summary>
		public bool CheckLogin(string userName, string password)
		{
			User user = Load(userName);
			// The comparison is between hex strings from HashPassword; an unknown user and a wrong
			// password both give false.
			return user != null && user.Password == Authenticate.HashPassword(password);
		}

		private const string UPDATE_USR_USERS = "UPDATE USR_Users SET Password = @Password, Fullname = @Fullname, Email = @Email" +
			" WHERE (UserName = @UserName)";

		public int Update(User user)
		{
			DataParameter[] param = new DataParameter[4];
			param[0] = new DataParameter("@Password", user.Password);
			param[1] = new DataParameter("@Fullname", user.Fullname);
			param[2] = new DataParameter("@Email", user.Email);
			param[3] = new DataParameter("@UserName", user.UserName);
			return DataFactory.Execute(UPDATE_USR_USERS, param);
		}

		public DataTable LoadTable()
		{
			// The password column is left out of this list.
			return DataFactory.SelectTable("SELECT UserName, Fullname, Email, RegistedDate, IsSuperAdmin, Staff FROM USR_Users ORDER BY UserName");
		}

		public static int CountUser()
		{
			// COUNT gives 0 on an empty table, so the conversion always receives a number.
			return Convert.ToInt32(DataFactory.ExecuteScalar("SELECT COUNT(UserName) FROM USR_Users"));
		}

		/// <summary>
		/// Fills the list with the user names of the staff.
		/// </summary>
		public static void FillStaff(DropDownList list)
		{
			// Staff = 1 selects users with the staff flag; adding a string makes each name both
			// the text and the value of its item.
			DataTable table = DataFactory.SelectTable("SELECT UserName FROM USR_Users WHERE (Staff = 1) ORDER BY UserName");
			foreach (DataRow row in table.Rows) list.Items.Add(row["UserName"].ToString());
		}
	}
}
