/*
 * Reads and writes rows of the FORUM_Member table, which holds each user's forum post count,
 * slogan, avatar image URL and signature, keyed by user name. Insert, Update, Load and Exist come
 * in pairs: the overload without a transaction opens its own DataTransaction, calls the overload
 * that takes one, then commits, or rolls back and rethrows on any exception. The transaction
 * overloads let a caller such as UpdatePostCount join a larger unit of work. Delete instead runs
 * directly through DataFactory. Two static helpers supply an avatar-picker script and an
 * edit-permission check.
 */
using System;
using System.Data;
using cylaria.Core;

namespace Forum
{
	public class MemberController
	{

		/// <summary>
		/// Posts is written here on insert, while UPDATE_FORUM_MEMBER leaves it alone, so within
		/// this class the count changes afterwards only through UpdatePostCount.
		/// </summary>
		private const string INSERT_FORUM_MEMBER = "INSERT INTO FORUM_Member (UserName, Posts, Slogan, ImageUrl, Sign) "+
										" VALUES (@UserName, @Posts, @Slogan, @ImageUrl, @Sign)";

		private const string UPDATE_FORUM_MEMBER = "UPDATE FORUM_Member SET "+
										" Slogan = @Slogan, "+
										" ImageUrl = @ImageUrl, "+
										" Sign = @Sign "+
										" WHERE (UserName = @UserName)";

		private const string DELETE_FORUM_MEMBER = "DELETE FROM FORUM_Member WHERE (UserName = @UserName)";

		/// <summary>
		/// Converting reads the result of SELECT * by column name, so the table must keep the
		/// UserName, Posts, Slogan, ImageUrl and Sign columns.
		/// </summary>
		private const string LOAD_FORUM_MEMBER = "SELECT * FROM FORUM_Member WHERE (UserName = @UserName)";

		/// <summary>
		/// Constructor
		/// </summary>
		public MemberController()
		{
		}
		
		/// <summary>
		/// Insert method
		/// </summary>
		///	<param name="mem">A MemberInfo</param>
		/// <returns>A void value</returns>
		public void Insert(MemberInfo mem)
		{
            // The transaction is created before the try so the catch can roll it back; a failure
            // inside the inner Insert undoes the statement and reaches the caller as the same
            // exception.
            DataTransaction trans = new DataTransaction();
			try
			{
                trans.BeginTransaction();
                Insert(mem, trans);
                trans.Commit();
			}
			catch (Exception ex)
			{
                trans.Rollback();
				throw ex;
			}
		}

        /// <summary>
        /// Runs the INSERT in a transaction the caller owns and neither commits nor rolls back, so
        /// the caller decides when the row becomes permanent.
        /// </summary>
        public void Insert(MemberInfo mem, DataTransaction trans)
        {
            try
            {
                DataParameter[] par = new DataParameter[5];
                par[0] = new DataParameter("@UserName", mem.UserName);
                par[1] = new DataParameter("@Posts", mem.Posts);
                par[2] = new DataParameter("@Slogan", mem.Slogan);
                par[3] = new DataParameter("@ImageUrl", mem.ImageUrl);
                par[4] = new DataParameter("@Sign", mem.Sign);

                trans.Execute(INSERT_FORUM_MEMBER, par);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

		/// <summary>
		/// Update method
		/// </summary>
		///	<param name="mem">A MemberInfo</param>
		/// <returns>A void value</returns>
        public void Update(MemberInfo mem)
        {
            DataTransaction trans = new DataTransaction();
            try
            {
                trans.BeginTransaction();
                Update(mem, trans);
                trans.Commit();
            }
            catch (Exception ex)
            {
                trans.Rollback();
                throw ex;
            }
        }

		/// <summary>
		/// Update method, using transaction
		/// </summary>
		///	<param name="mem">A MemberInfo</param>
		///	<param name="trans">A DataTransaction</param>
		/// <returns>An int value</returns>
		public int Update(MemberInfo mem, DataTransaction trans)
		{
			// Whatever trans.Execute returns is passed back to the caller; the Update overload
			// without a transaction discards it.
			int result = 0;
			try
			{
				// Only Slogan, ImageUrl and Sign are written; the Posts value on the MemberInfo is
				// ignored, and UserName picks the row rather than being changed.
				DataParameter[] par = new DataParameter[4];
				par[0] = new DataParameter("@Slogan", mem.Slogan);
				par[1] = new DataParameter("@ImageUrl", mem.ImageUrl);
				par[2] = new DataParameter("@Sign", mem.Sign);
				par[3] = new DataParameter("@UserName", mem.UserName);

				result = trans.Execute(UPDATE_FORUM_MEMBER, par);
			}
			catch (Exception ex)
			{
                throw ex;
			}
			return result;
		}

		/// <summary>
		/// Delete method
		/// </summary>
		///	<param name="userName">A string key</param>
		/// <returns>An int value</returns>
        public int Delete(string userName)
        {
            int result = 0;
            try
            {
                // This runs straight through DataFactory and not through a DataTransaction, so it
                // cannot join a caller's unit of work.
                DataParameter par = new DataParameter("@UserName", userName);
                result = DataFactory.Execute(DELETE_FORUM_MEMBER, par);
            }
            catch (Exception ex)
            {
                throw ex;
            }


            return result;
        }


		/// <summary>
		/// Converting method
		/// </summary>
		///	<param name="drFORUM_Member">A DataRow</param>
		/// <returns>A MemberInfo</returns>
		public MemberInfo Converting(DataRow drFORUM_Member)
		{
			// Each column is cast directly, so a DBNull in any of them, or a Posts column that is
			// not an int, makes the cast throw InvalidCastException, which is rethrown.
			MemberInfo FORUM_Member = null;
			try
			{
				FORUM_Member = new MemberInfo();
				FORUM_Member.UserName = (string) drFORUM_Member["UserName"];
				FORUM_Member.Posts = (int) drFORUM_Member["Posts"];
				FORUM_Member.Slogan = (string) drFORUM_Member["Slogan"];
				FORUM_Member.ImageUrl = (string) drFORUM_Member["ImageUrl"];
				FORUM_Member.Sign = (string) drFORUM_Member["Sign"];
			}
			catch (Exception ex)
			{
                throw ex;
			}
			return FORUM_Member;
		}

		/// <summary>
		/// Load method
		/// </summary>
		///	<param name="userName">A string key</param>
		/// <returns>A MemberInfo</returns>
        public MemberInfo Load(string userName)
        {
            // Returns null when no row matches. The read-only select still runs inside a
            // transaction that is committed afterwards.
            MemberInfo Mem = null;
            DataTransaction trans = new DataTransaction();
            try
            {
                trans.BeginTransaction();
                Mem = Load(userName, trans);
                trans.Commit();
            }
            catch (Exception ex)
            {
                trans.Rollback();
                throw ex;
            }
            return Mem;
        }

		/// <summary>
		/// Load method, using transaction
		/// </summary>
		///	<param name="userName">A string key</param>
		///	<param name="trans">A DataTransaction</param>
		/// <returns>A MemberInfo</returns>
		public MemberInfo Load(string userName, DataTransaction trans)
		{
			MemberInfo Mem = null;
			try
			{
				DataParameter par = new DataParameter("@UserName", userName);

				// When several rows come back only the first is converted; when none come back,
				// Mem stays null.
				DataTable dt = trans.Select(LOAD_FORUM_MEMBER, par);
				if (dt.Rows.Count > 0)
					Mem = Converting(dt.Rows[0]);
			}
			catch (Exception ex)
			{
                throw ex;
			}
			return Mem;
		}

		public bool Exist(string userName)
		{
			bool exist = false;
			DataTransaction trans = new DataTransaction();
			try
			{
                trans.BeginTransaction();
                exist = Exist(userName, trans);

                trans.Commit();
			}
			catch (Exception ex)
			{
                trans.Rollback();
				throw ex;
			}

			return exist;
		}

        public bool Exist(string userName, DataTransaction trans)
        {
            string sql = "select UserName from FORUM_Member where (UserName = @UserName) ";
            DataParameter par = new DataParameter("@UserName", userName);

            DataTable dt = trans.Select(sql, par);
            // The returned name is compared with == in C#, which is exact and case-sensitive. A
            // row the database matched but whose name differs in case or trailing spaces therefore
            // gives false.
            if (dt.Rows.Count > 0)
                return dt.Rows[0][0].ToString() == userName;

            return false;
        }

        /// <summary>
        /// Keeps a member's Posts in step with the forum. A user with no FORUM_Member row gets one
        /// with Posts set to 1; an existing member has Posts recomputed from FORUM_Reply. Both
        /// paths use the caller's transaction, so their changes commit or roll back with the
        /// caller's other work.
        /// </summary>
        public void UpdatePostCount(string username, DataTransaction trans)
        {
            if (!Exist(username, trans))
            {
                MemberInfo Mem = new MemberInfo();
                Mem.UserName = username;
                Mem.Posts = 1;

                Insert(Mem, trans);
            }
            else
            {
                // The subquery recounts rather than adding one, so repeated calls give the same
                // value. For example, a user with 7 rows in FORUM_Reply gets Posts = 7 whatever
                // the old value was.
                string SQL = "UPDATE FORUM_Member SET "+
                    " Posts = (SELECT count(ReplyID) FROM FORUM_Reply WHERE UserName = @UserName)" +
                    " WHERE (UserName = @UserName)";


                DataParameter par = new DataParameter("@UserName", username);
                trans.Execute(SQL, par);
            }

        }

        /// <summary>
        /// Returns a script block with two functions. popup2 opens a window of the given size, and
        /// SetImage writes a value into the element whose id is clientID. clientID is placed into
        /// the script text as given.
        /// </summary>
        public static string jsImage(string clientID)
        {
            string str =
            @"
<script language=javascript>
    function popup2 (name,width,height) { 
         var options = ""toolbar=1,location=1,directories=1,status=1,menubar=1,scrollbars=1,resizable=1, width=""+width+"",height=""+height; 
         Cal2=window.open(name,""popup"",options); 
    }

    function SetImage(val)
    {
        var img = document.getElementById('" + clientID + @"');
        if(img) img.value = val;
    }
</script>
";
            return str;
        }


        /// <summary>
        /// Editors may edit any member's info. Anyone else may edit only their own, matched by an
        /// exact, case-sensitive comparison of the signed-in user name with dataUserName.
        /// </summary>
        public static bool EditMemberInfoRight(string dataUserName)
        {
            bool IsEditor = cylaria.Authentication.Authenticate.IsEditor;
            if (IsEditor) return true;
            else
            {
                if (cylaria.Authentication.Authenticate.UserName == dataUserName) return true;
                return false;
            }
        }
	}
}
