/*
 * Holds the forum module's shared data routines: building the forum picker list, cached name
 * lookups, page counting, and the writes for topics and replies. InsertTopic and
 * InsertReplyContent run every step on one DataTransaction. This keeps the reply rows, the
 * FORUM_Forum and FORUM_Topic counters and the member post count in step, and rolls all of them
 * back on any error. DeleteTopic likewise removes a topic and its replies together. Reply edits
 * and single-reply deletes run directly through DataFactory. Lookup helpers return an empty string
 * or 0 when the row is missing.
 */
using System;
using System.Data;
using System.Web;
using cylaria.Core;
using cylaria.Authentication;
namespace Forum
{
	/// <summary>
	/// Lop nay cung cap phuong thuc cho viec hien thi cac trang nguon cap cho module dien dan
	/// </summary>
	internal class engine_forum
	{
		/// <summary>
		/// Page size that CountPageForum uses to turn a topic count into a page count.
		/// </summary>
		public const int TOPIC_PER_PAGE=10;
		public const int REPLY_PER_PAGE=10;

		public engine_forum()
		{
		}

		/// <summary>
		/// Appends one name/val pair; the table must already have those two string columns, as
		/// CreateForumTree sets up.
		/// </summary>
		private void addrow(string name, string val, DataTable dt)
		{
			DataRow dr = dt.NewRow();
			dr["name"]=name;
			dr["val"]=val;
			dt.Rows.Add(dr);
		}

		/// <summary>
		/// Adds every forum of one category, prefixing its name with five dots per level. The whole
		/// forum table is scanned on each call, so the forums keep the OrderIndex order of that
		/// table.
		/// </summary>
		private void addtree(string catID, string parentID, int level,DataTable dt,
			DataTable dtF, string forumdesk)
		{
			string sp="";
			for (int i=0;i<level;i++) 
			{
				sp+=".....";
			}
			for (int i=0;i<dtF.Rows.Count;i++)
			{
				// The ids are compared as strings, so matching is exact and case-sensitive.
				if (dtF.Rows[i]["CategoryID"].ToString()==catID)
				{
					string id=dtF.Rows[i]["ForumID"].ToString();
					string link=cylaria.Core.UrlProvider.DesktopUrl(forumdesk,id);
					addrow(sp+dtF.Rows[i]["ForumName"].ToString(), link,dt);
				}
			}

		}
		/// <summary>
		/// Tao dataview hien thi danh sach cac category trong he thong
		/// </summary>
		/// <returns></returns>
		public DataTable CreateForumTree(string forumdesk)
		{
			// Both queries are ordered by OrderIndex, which fixes the order of the categories and
			// of the forums within each category.
			DataTable dtC=cylaria.Core.DataFactory.SelectTable("SELECT CategoryID, CategoryName FROM FORUM_Category ORDER BY OrderIndex");
			DataTable dt = cylaria.Core.DataFactory.SelectTable("SELECT ForumID, ForumName, CategoryID FROM FORUM_Forum ORDER BY OrderIndex");
			DataTable dt1=new DataTable();
			dt1.Columns.Add(new DataColumn("name", typeof(string)));
			dt1.Columns.Add(new DataColumn("val", typeof(string)));
			// A leading prompt row with an empty value, so a list bound to this table starts with
			// no forum selected.
			addrow("chon dien dan","", dt1);
			for (int i=0;i<dtC.Rows.Count;i++)
			{
				// Category rows carry an empty value, and only forum rows get a link. For category
				// A with forums X and Y the rows are A (empty), .....X (link), .....Y (link).
				// Forums whose CategoryID matches no category are never listed.
				addrow(dtC.Rows[i]["CategoryName"].ToString(),"",dt1);
				addtree(dtC.Rows[i]["CategoryID"].ToString(),"",1,dt1,dt,forumdesk);
			}
			return dt1;
		}

		/// <summary>
		/// Lay ten Category
		/// </summary>
		/// <param name="catID"></param>
		/// <returns></returns>
		public string getCatName(string catID)
		{
			// The prefix keeps category entries apart from forum-name entries in the same cache.
			string cacheKey="CategoryName"+catID;
			object cached=DataCache.GetCache(cacheKey);
			if (cached!=null) return (string)cached;
			string sql="SELECT CategoryName FROM FORUM_Category WHERE CategoryID=@CategoryID";
			DataParameter par=new DataParameter("@CategoryID",catID);
			object val =DataFactory.ExecuteScalar(sql, par);
			// Only found names are cached; a missing category returns "" and is queried again on
			// the next call.
			if (val!=null)
			{
				cylaria.Core.DataCache.SetCache(cacheKey,val.ToString());
				return val.ToString();
			}
			else return "";
		}

		/// <summary>
		/// Lay ten forum
		/// </summary>
		/// <param name="forumID"></param>
		/// <returns></returns>
		public string getForumName(string forumID)
		{
			// Same caching as getCatName but under a ForumName prefix; this class only writes
			// these entries and never removes them.
			string cacheKey="ForumName"+forumID;
			object cached=DataCache.GetCache(cacheKey);
			if (cached!=null) return (string)cached;
			string sql="SELECT ForumName FROM FORUM_Forum WHERE ForumID=@ForumID";
			DataParameter par=new DataParameter("@ForumID", forumID);
			object val=DataFactory.ExecuteScalar(sql,par);
			if (val!=null)
			{
				cylaria.Core.DataCache.SetCache(cacheKey,val.ToString());
				return val.ToString();
			}
			return "";
		}

		/// <summary>
		/// Tinh so trang trong Forum
		/// </summary>
		/// <param name="forumID"></param>
		/// <returns></returns>
		public int CountPageForum(string forumID)
		{
			string sql="SELECT Count(TopicID) FROM FORUM_Topic WHERE ForumID=@ForumID";
			DataParameter par=new DataParameter("@ForumID", forumID);
			object val=DataFactory.ExecuteScalar(sql,par);
			if (val!=null)
			{
				int totalTopic=Convert.ToInt32(val);
				// Ceiling division: 25 topics give 25/10 = 2, and since 2*10 < 25 the result
				// becomes 3. 20 topics give exactly 2, and 0 topics give 0.
				int pagenum=totalTopic/TOPIC_PER_PAGE;
				if (pagenum*TOPIC_PER_PAGE<totalTopic) pagenum++;
				return pagenum;
			}
			return 0;
		}

		/// <summary>
		/// Insert topic: id se duoc gan tu dong.
		/// </summary>
		/// <param name="topic"></param>
		/// <returns></returns>
		public int InsertTopic(string topicname, string content, string forumID, string username)			
		{
			int topicID=0;
			// Every statement below shares this transaction, so the topic, its first reply, the
			// counters and the post count commit together or not at all.
			DataTransaction trans=new DataTransaction();
			try
			{			
				trans.BeginTransaction();	
				int number=0;
				string sql="INSERT INTO FORUM_Topic " +
					"(ForumID, PostedDate, Creator, TopicName, " +
					"TotalView, TotalReply, AlwayTop, Locked, " +
					"ModifyUser, ModifyDate) " +
					" VALUES " +
					"(@ForumID, @PostedDate, @Creator, @TopicName, " +
					"@TotalView, @TotalReply, @AlwayTop, @Locked, " +
					"@ModifyUser, @ModifyDate)";
				DataParameter[] permTopic =new DataParameter[10];
				permTopic[0]=new DataParameter("@ForumID",forumID);
				permTopic[1]=new DataParameter("@Creator",username);
				permTopic[2]=new DataParameter("@PostedDate",cylaria.Core.CommonFunction.Now);
				permTopic[3]=new DataParameter("@TopicName",topicname);
				permTopic[4]=new DataParameter("@TotalView",number);
				permTopic[5]=new DataParameter("@TotalReply",number);
				permTopic[6]=new DataParameter("@AlwayTop",false);
				permTopic[7]=new DataParameter("@Locked",false);
				permTopic[8]=new DataParameter("@ModifyUser",username);
				permTopic[9]=new DataParameter("@ModifyDate",cylaria.Core.CommonFunction.Now);
				// A new topic starts with zero views and replies, not pinned and not locked; the
				// poster is both Creator and ModifyUser.
				trans.Execute(sql,permTopic);
			

				//Lay topicID vua tao				
				sql= "SELECT TopicID FROM FORUM_Topic WHERE Creator=@Creator ORDER BY TopicID DESC";
				// Reads back the new id as the highest TopicID for this creator inside the same
				// transaction, which sees the uncommitted row. This relies on TopicID growing with
				// each insert.
				DataTable dt = trans.Select(sql,new DataParameter("@Creator",username));
				topicID=Convert.ToInt32(dt.Rows[0]["TopicID"]);

				//Neu User co su dung dang ki Sign. Thi them vao human dang ki
				sql="SELECT Sign FROM FORUM_Member WHERE UserName=@UserName";
				DataParameter par=new DataParameter("@UserName",username);
				DataTable userinfo=trans.Select(sql,par);
				// When the member has a row, the signature is appended after a CRLF, "---", CRLF
				// separator; for content "Hi" and sign "S" the stored text is "Hi\r\n---\r\nS".
				if (userinfo.Rows.Count>0)
				{
					string sign=userinfo.Rows[0]["Sign"].ToString();
					content=content+"\r\n---\r\n"+sign;
				}

				//insert tin noi dung
				sql="INSERT INTO FORUM_Reply " +
					"(TopicID, Content, UserName, PostedDate, " +
					"ModifyUser, ModifyDate) " +
					" VALUES " +
					"(@TopicID, @Content, @UserName, @PostedDate, " +
					"@ModifyUser, @ModifyDate)";
				// The topic's opening text is stored as its first FORUM_Reply row.
				DataParameter[] reply =new DataParameter[6];
				reply[0]=new DataParameter("@TopicID",topicID);
				reply[1]=new DataParameter("@Content",content);
				reply[2]=new DataParameter("@UserName",username);
				reply[3]=new DataParameter("@PostedDate",cylaria.Core.CommonFunction.Now);
				reply[4]=new DataParameter("@ModifyUser",username);
				reply[5]=new DataParameter("@ModifyDate",cylaria.Core.CommonFunction.Now);
				reply[1].NText=true;
				trans.Execute(sql,reply);

				//Update bang FORUM_Forum;
				sql="UPDATE FORUM_Forum " +
					"SET TotalReply = (TotalReply + 1), TotalTopic=(TotalTopic + 1) " + 
					" WHERE (ForumID=@ForumID)";
				// TotalTopic and TotalReply both rise by one, because the opening post counts as
				// one of the forum's replies.
				DataParameter par1=new DataParameter("@ForumID", forumID);
				trans.Execute(sql,par1);

				//Update Post count
				MemberController ctl=new MemberController();
				// Passing trans puts the post-count update inside this same transaction.
				ctl.UpdatePostCount(username,trans);

				trans.Commit();
				
			}
			catch (Exception ex)
			{
				// Rollback undoes every step above, and the exception is then rethrown to the
				// caller.
				trans.Rollback();
				throw ex;
			}
			return topicID;
		}

		/// <summary>
		/// Them moi noi dung 
		/// </summary>
		/// <param name="content"></param>
		/// <param name="topicID"></param>
		/// <param name="username"></param>
		public void InsertReplyContent(string content, int topicID, string username)
		{
			DataTransaction trans=new DataTransaction();
			try
			{			
				trans.BeginTransaction();	

				//Neu User co su dung dang ki Sign. Thi them vao human dang ki
				string sql="SELECT Sign FROM FORUM_Member WHERE UserName=@UserName";
				DataParameter par=new DataParameter("@UserName",username);
				// Same signature handling as in InsertTopic.
				DataTable userinfo=trans.Select(sql,par);
				if (userinfo.Rows.Count>0)
				{
					string sign=userinfo.Rows[0]["Sign"].ToString();
					content=content+"\r\n---\r\n"+sign;
				}
				//insert tin noi dung
				sql="INSERT INTO FORUM_Reply " +
					"(TopicID, Content, UserName, PostedDate, " +
					"ModifyUser, ModifyDate) " +
					" VALUES " +
					"(@TopicID, @Content, @UserName, @PostedDate, " +
					"@ModifyUser, @ModifyDate)";
				DataParameter[] reply =new DataParameter[6];
				reply[0]=new DataParameter("@TopicID",topicID);
				reply[1]=new DataParameter("@Content",content);
				reply[2]=new DataParameter("@UserName",username);
				reply[3]=new DataParameter("@PostedDate",cylaria.Core.CommonFunction.Now);
				reply[4]=new DataParameter("@ModifyUser",username);
				reply[5]=new DataParameter("@ModifyDate",cylaria.Core.CommonFunction.Now);

				reply[1].NText=true;
				trans.Execute(sql,reply);

				//update bang FORUM_Forum
				DataTable dt = trans.Select("SELECT ForumID FROM FORUM_Topic WHERE TopicID=@TopicID",
					new DataParameter("@TopicID",topicID));
				// The topic must exist: an empty result makes Rows[0] throw, which rolls back the
				// reply just inserted.
				string tempForumID = dt.Rows[0]["ForumID"].ToString();

				sql="UPDATE FORUM_Forum " +
					"SET TotalReply = (TotalReply + 1) " + 
					"WHERE (ForumID=@ForumID)";
				DataParameter par1=new DataParameter("@ForumID", tempForumID);
				// The forum counter is incremented by one, while the topic counter below is
				// recounted.
				trans.Execute(sql,par1);
				

				//update bang FORUM_Topic;
				sql="UPDATE FORUM_Topic " +
					"SET TotalReply = " +
					" (SELECT Count(ReplyID) FROM FORUM_Reply WHERE (TopicID=@TopicID)), " +
					" ModifyUser = @ModifyUser, " +
					" ModifyDate = @ModifyDate " +
					" WHERE (TopicID=@TopicID)";
				DataParameter[] par2 =new DataParameter[3];
				par2[0]=new DataParameter("@ModifyUser",username);
				par2[1]=new DataParameter("@ModifyDate",cylaria.Core.CommonFunction.Now);
				par2[2]=new DataParameter("@TopicID",topicID);
				// TotalReply is recounted from FORUM_Reply inside the transaction, so it includes
				// the reply just added and the opening post. ModifyUser and ModifyDate record this
				// latest reply.
				trans.Execute(sql,par2);

				//Update Post count
				MemberController ctl=new MemberController();
			    ctl.UpdatePostCount(username,trans);

				trans.Commit();
				
			}
			catch (Exception ex)
			{
				trans.Rollback();
				throw ex;
			}			
		}
		
		/// <summary>
		/// Kiem tra xem user hien tai co la suport hoac la super admin hay khong.
		/// </summary>
		/// <param name="forumID"></param>
		/// <returns></returns>
		public bool IsMOD(string forumID)
		{
			// Anonymous requests get false without reading CurrentUser; a signed-in user needs
			// super-admin or staff status.
			if (HttpContext.Current.User.Identity.IsAuthenticated)
			{
				User usr = Authenticate.CurrentUser;
				if (usr.IsSuperAdmin || usr.Staff) return true;
			}
			return false;
		}
		
		/// <summary>
		/// Tra ForumID cua mot topic
		/// </summary>
		/// <param name="topicID"></param>
		/// <returns></returns>
		public string TopicForumID(int topicID) 
		{
			string sql="SELECT ForumID FROM FORUM_Topic WHERE (TopicID = @TopicID)";
			DataParameter par = new DataParameter("@TopicID",topicID);
			object m=DataFactory.ExecuteScalar(sql,par);
			if (m!=null) return m.ToString();
			else return "";
		}

		/// <summary>
		/// Tra ForumID cua 1 reply
		/// </summary>
		/// <param name="replyID"></param>
		/// <returns></returns>
		public string ForumID(int replyID)
		{
			// Joins the reply to its topic to reach the forum; returns "" when no reply matches.
			string sql="SELECT FORUM_Topic.ForumID FROM FORUM_Reply INNER JOIN " +
				" FORUM_Topic ON FORUM_Reply.TopicID = FORUM_Topic.TopicID " +
				" WHERE (FORUM_Reply.ReplyID = @ReplyID)";
			DataParameter par = new DataParameter("@ReplyID",replyID);
			object m=DataFactory.ExecuteScalar(sql,par);
			if (m!=null) return m.ToString();
			return "";
		}
		/// <summary>
		/// Tra ve TopicID cua 1 reply
		/// </summary>
		/// <param name="replyID"></param>
		/// <returns></returns>
		public int TopicID(int replyID)
		{
			string sql="SELECT TopicID FROM FORUM_Reply WHERE ReplyID=@ReplyID";
			DataParameter par = new DataParameter("@ReplyID",replyID);
			object m=DataFactory.ExecuteScalar(sql,par);
			// Returns 0 when the reply does not exist.
			if (m!=null) return Convert.ToInt32(m);
			return 0;
		}
		
		/// <summary>
		/// Lay noi dung cua replyID
		/// </summary>
		/// <param name="replyID"></param>
		/// <returns></returns>
		public string ReplyContent(string replyID)
		{
			string sql="SELECT Content FROM FORUM_Reply WHERE ReplyID=@ReplyID";
			DataParameter par = new DataParameter("@ReplyID",replyID);
			object m = DataFactory.ExecuteScalar(sql,par);
			if (m!=null) return m.ToString();
			return "";
		}

		/// <summary>
		/// Cap nhat reply
		/// </summary>
		/// <param name="replyID"></param>
		/// <param name="content"></param>
		/// <param name="username"></param>
		public void UpdateReplyContent(int replyID, string content,string username)
		{
			// Replaces only the text and the modify fields. No signature is appended, no counter
			// changes, and the statement runs outside any transaction.
			string sql="UPDATE FORUM_Reply SET Content=@Content, ModifyUser=@ModifyUser, " +
				"ModifyDate=@ModifyDate WHERE ReplyID=@ReplyID";
			DataParameter[] par=new DataParameter[4];
			par[0]=new DataParameter("@Content",content);
			par[1]=new DataParameter("@ModifyUser",username);
			par[2]=new DataParameter("@ModifyDate",cylaria.Core.CommonFunction.Now);
			par[3]=new DataParameter("@ReplyID",replyID);
			par[0].NText=true;
			DataFactory.Execute(sql,par);
		}

		/// <summary>
		/// Xoa mot reply nao do.
		/// </summary>
		/// <param name="replyID"></param>
		public void DeleteReply(int replyID)
		{
			string sql="DELETE FROM FORUM_Reply WHERE ReplyID=@ReplyID";
			DataParameter par = new DataParameter("@ReplyID",replyID);
			// Only the reply row is removed; the forum and topic counters are left as they are.
			DataFactory.Execute(sql,par);
		}

		/// <summary>
		/// Xoa mot topic nao do.
		/// </summary>
		/// <param name="id"></param>
		public void DeleteTopic(int id)
		{
			DataTransaction trans=new DataTransaction();
			try
			{
				// Replies are deleted first so no reply row is left pointing at a removed topic,
				// and both deletes commit together. Forum counters are not changed here.
				trans.BeginTransaction();	
				//Xoa reply trong topic				
				string sql="DELETE FROM FORUM_Reply WHERE TopicID=@TopicID";
				DataParameter par = new DataParameter("@TopicID",id);
				trans.Execute(sql,par);
				//xoa topic;
				sql="DELETE FROM FORUM_Topic WHERE TopicID=@TopicID";
				DataParameter par1 = new DataParameter("@TopicID",id);
				trans.Execute(sql,par1);
				trans.Commit();
			}
			catch (Exception ex)
			{
				trans.Rollback();
				throw ex;
			}
		}
		
	}
}
