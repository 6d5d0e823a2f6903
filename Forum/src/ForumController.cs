/*
 * Maps forum records between ForumInfo objects and the FORUM_Forum table through DataFactory,
 * using the parameterized SQL constants below. Insert, Update and Delete bind the object's fields
 * or the key to named parameters and return the affected row count. Load fetches one row by key
 * and hands it to Converting, while LoadTable returns the raw table. Every method rethrows any
 * exception it catches, so callers see database errors directly.
 */
using System;
using System.Data;
using cylaria.Core;

namespace Forum
{
	/// <summary>
	/// Business Class ForumController
	/// </summary>
	public class ForumController
	{
		#region SQL constants
		/// <summary>
		/// Writes all eight columns, including ForumID, so the key comes from the caller and the
		/// three counters start at whatever values the passed object holds.
		/// </summary>
		private const string INSERT_FORUM_FORUM = "INSERT INTO FORUM_Forum (ForumID, ForumName, CategoryID, Description, OrderIndex, TotalTopic, TotalView, TotalReply) " +
			" VALUES (@ForumID, @ForumName, @CategoryID, @Description, @OrderIndex, @TotalTopic, @TotalView, @TotalReply)"; 
		/// <summary>
		/// Leaves TotalTopic, TotalView and TotalReply untouched, so editing the name, category,
		/// description or order never resets the counters that the topic and reply code maintain.
		/// </summary>
		private const string UPDATE_FORUM_FORUM = "UPDATE FORUM_Forum SET  ForumName = @ForumName,  CategoryID = @CategoryID,  Description = @Description,  OrderIndex = @OrderIndex " +
			" WHERE (ForumID = @ForumID)"; 
		private const string DELETE_FORUM_FORUM = "DELETE FROM FORUM_Forum WHERE (ForumID = @ForumID)"; 
		private const string LOAD_FORUM_FORUM = "SELECT * FROM FORUM_Forum WHERE (ForumID = @ForumID)"; 
		private const string LOAD_LIST_FORUM_FORUM = "SELECT * FROM FORUM_Forum"; 
		#endregion
		#region Public Methods
		/// <summary>
		/// Insert into the FORUM_Forum. Returns the number of rows affected.
		/// </summary>
		public int Insert(ForumInfo forum)
		{
			int ret = 0;
			try
			{    
				// One parameter per placeholder in INSERT_FORUM_FORUM; each name must match the
				// SQL text exactly.
				DataParameter[] dbParams = new DataParameter[8];
				dbParams[0] = new DataParameter("@ForumID", forum.ForumID);
				dbParams[1] = new DataParameter("@ForumName", forum.ForumName);
				dbParams[2] = new DataParameter("@CategoryID", forum.CategoryID);
				dbParams[3] = new DataParameter("@Description", forum.Description);
				dbParams[4] = new DataParameter("@OrderIndex", forum.OrderIndex);
				dbParams[5] = new DataParameter("@TotalTopic", forum.TotalTopic);
				dbParams[6] = new DataParameter("@TotalView", forum.TotalView);
				dbParams[7] = new DataParameter("@TotalReply", forum.TotalReply);
			
				ret = DataFactory.Execute(INSERT_FORUM_FORUM, dbParams);
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return ret;
		}

		/// <summary>
		/// Update the FORUM_Forum. Returns the number of rows affected.
		/// </summary>
		public int Update(ForumInfo forum)
		{			
			int ret = 0;
			try 
			{
				System.Collections.ArrayList dbParams = new System.Collections.ArrayList();
				dbParams.Add(new DataParameter("@ForumName", forum.ForumName));
				dbParams.Add(new DataParameter("@CategoryID", forum.CategoryID));
				dbParams.Add(new DataParameter("@Description", forum.Description));
				dbParams.Add(new DataParameter("@OrderIndex",forum.OrderIndex));
				// ForumID binds only the WHERE clause; when no row has that key the result is 0
				// and nothing changes.
				dbParams.Add(new DataParameter("@ForumID",forum.ForumID));
				ret = DataFactory.Execute(UPDATE_FORUM_FORUM, dbParams);
			}
			catch(Exception ex)
			{
				throw ex;
			}						
			return ret;			
		}

		/// <summary>
		/// Delete the FORUM_Forum based on the primary key. Returns the number of rows affected.
		/// </summary>
		public int Delete(string ForumID)
		{
			int ret = 0;			
			try
			{
				DataParameter dbParam = new DataParameter("@ForumID",ForumID);
				// A result of 0 means no forum had that key.
				ret = DataFactory.Execute(DELETE_FORUM_FORUM, dbParam);
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return ret;
		}

		/// <summary>
		/// Converting from DataRow to ForumInfo
		/// </summary>
		/// <param name="drFORUM_Forum">DataRow in the entity table.</param>
		/// <returns>ForumInfo.</returns>
		public ForumInfo Converting(DataRow drFORUM_Forum)
		{
			ForumInfo forum = null;
			try
			{
				// Each column is cast directly, so a DBNull cell or a column of another type
				// throws InvalidCastException, which is rethrown; the row must hold all eight
				// columns with non-null values.
				forum = new ForumInfo();	
				forum.ForumID		=	(string) drFORUM_Forum["ForumID"];
				forum.ForumName		=	(string) drFORUM_Forum["ForumName"];
				forum.CategoryID	=	(string) drFORUM_Forum["CategoryID"];
				forum.Description	=	(string) drFORUM_Forum["Description"];
				forum.OrderIndex	=	(int) drFORUM_Forum["OrderIndex"];
				forum.TotalTopic	=	(int) drFORUM_Forum["TotalTopic"];
				forum.TotalView		=	(int) drFORUM_Forum["TotalView"];
				forum.TotalReply	=	(int) drFORUM_Forum["TotalReply"];
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return forum;		
		}

		/// <summary>
		/// Search on the FORUM_Forum based on the primary key. Returns the ForumInfo.
		/// </summary>
		public ForumInfo Load(string ForumID)
		{
			ForumInfo forum = null;						
			try
			{				
				DataParameter[] dbParams = new DataParameter[1];		
				dbParams[0] = new DataParameter("@ForumID",ForumID);
				DataTable dt = DataFactory.SelectTable(LOAD_FORUM_FORUM, dbParams);													
				// When no row matches, forum stays null, so callers must check for null before
				// reading its fields.
				if(dt.Rows.Count > 0)
					forum = Converting(dt.Rows[0]);				
			}
			catch(Exception ex)
			{
				throw ex;
			}						
			return forum;
		}		
				
		/// <summary>
		/// List all the FORUM_Forum. Returns DataTable.
		/// </summary>
		public DataTable LoadTable()
		{
			DataTable dt = null;
			try
			{											
				// Returns every column of every forum, with no filter and no ORDER BY.
				dt = DataFactory.SelectTable(LOAD_LIST_FORUM_FORUM);			
			}
			catch(Exception ex)
			{
				throw ex;
			}						
			return dt;	
		}				
		#endregion
	}
}
