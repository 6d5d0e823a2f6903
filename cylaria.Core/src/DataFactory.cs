using System;
using System.Data.SqlClient;
using System.Data;
using System.Web.Configuration;
using System.Data.OracleClient;
using System.Collections;

namespace cylaria.Core
{
	/// <summary>
	/// This class help to connect and manage database
	/// </summary>
	public class DataFactory
	{
		#region Variables
		/// <summary>
		/// thiet lap so ky tu cho dien NText
		/// </summary>
		private const int len_ntext=1073741823;
		/// <summary>
		/// Holds the last value read by GetConnection. The static field is shared by all requests
		/// and is overwritten on every data call.
		/// </summary>
		private static string strConn = "";

		/// <summary>
		/// Empty until GetConnection runs, so DBPlatform and ConnectionString read "" before the
		/// first data call.
		/// </summary>
		private static string db_platform = "";

		#endregion

		#region Public Properties

		/// <summary>
		/// get database connection string
		/// </summary>
		public static string ConnectionString
		{
			get
			{
				return strConn;
			}
		}
		/// <summary>
		/// Get type of Database platform(MSSQL, ORACLE...)
		/// </summary>
		public static string DBPlatform
		{
			get
			{
				return db_platform;
			}
		}

		/// <summary>
		/// Gets the leng n text.
		/// </summary>
		/// <value></value>
		public static int LengNText
		{
			get
			{
				return len_ntext;
			}
		}
		#endregion

		#region Connection Methods

		/// <summary>
		/// Get connection
		/// </summary>
		public static void GetConnection()
		{
			// Runs at the start of every public method, so changes to AppSettings are picked up
			// per call. A missing key leaves strConn or db_platform null.
			strConn = WebConfigurationManager.AppSettings["ConnectionString"];
			// Expected values are "sql" or "ora"; the switches below compare against these exact
			// strings.
			db_platform = WebConfigurationManager.AppSettings["db_platform"];
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Thuc hien cau lenh SQL
		/// </summary>
		/// <param name="strSQL">Cau lenh SQL</param>
		/// <returns>So dong bi thay doi</returns>
		public static int Execute(string strSQL)
		{
			int count = 0;
			try
			{
				GetConnection();

				// Only "sql" and "ora" are matched, case-sensitively. Any other value, including
				// an empty or missing setting, runs nothing and returns 0 without raising an
				// error.
				switch(db_platform)
				{
					case "sql":
						using (SqlConnection cnn = new SqlConnection(strConn))							//tao Connection
						{
						cnn.Open();
								SqlCommand cmd = new SqlCommand(strSQL,cnn);				//tao Command
								count = cmd.ExecuteNonQuery();							//thuc hien Command
						// The using block closes the connection also when Open or ExecuteNonQuery
						// throws.
						cnn.Close();
						}
						break;
					case "ora":
						// Every '@' in the statement becomes ':' so SQL Server style "@name"
						// markers bind as Oracle ":name" markers. Every '@' in string literals or
						// other text is replaced as well.
						strSQL = strSQL.Replace("@",":");
						using (OracleConnection cnn_ora = new OracleConnection(strConn))							//tao Connection Oracle
						{
						cnn_ora.Open();
							OracleCommand cmd_ora = new OracleCommand(strSQL,cnn_ora);			//tao Command Oracle
							count = cmd_ora.ExecuteNonQuery();							//thuc hien Command
						cnn_ora.Close();
						}
						break;
				}
			}
			catch(Exception er)
			{
				// "throw er" rethrows the same exception but resets its stack trace to this line,
				// so the original failure point inside ADO.NET is lost.
				throw er;
			}
			return count;
		}
		
		/// <summary>
		/// Thuc hien cau lenh SQL
		/// </summary>
		/// <param name="strSQL">Cau lenh SQL</param>
		/// <param name="param">Tham so</param>
		/// <returns>So dong bi thay doi</returns>
		public static int Execute(string strSQL, DataParameter param)
		{
			int count = 0;
			try
			{
				GetConnection();

				switch(db_platform)
				{
					case "sql":
						using (SqlConnection cnn = new SqlConnection(strConn))							//tao Connection
						{
						cnn.Open();
								SqlCommand cmd = new SqlCommand(strSQL,cnn);				//tao Command
								if (param.NText)
								{
									SqlParameter prm = new SqlParameter();
									// NText parameters are sent with a fixed size of len_ntext
									// characters; Value.ToString() throws when Value is null, so
									// an NText parameter must carry a non-null value. This NText
									// handling exists only in the Execute overloads on SQL Server.
									prm.ParameterName=param.ParameterName;prm.SqlDbType=SqlDbType.NText;prm.Size=len_ntext;prm.Value=param.Value.ToString();
									cmd.Parameters.Add(prm);
								}
								else
									cmd.Parameters.Add(new SqlParameter(param.ParameterName, param.Value));	//them tham so vao
								count = cmd.ExecuteNonQuery();							//thuc hien Command
						cnn.Close();
						}
						break;
					case "ora":
						strSQL = strSQL.Replace("@",":");
						using (OracleConnection cnn_ora = new OracleConnection(strConn))							//tao Connection Oracle
						{
						cnn_ora.Open();
							OracleCommand cmd_ora = new OracleCommand(strSQL,cnn_ora);			//tao Command Oracle
							// The caller's DataParameter is renamed in place, so after this call
							// its name starts with ':'. Passing the same object again later,
							// including to the "sql" branch, sends the changed name.
							param.ParameterName = param.ParameterName.Replace("@",":");	//doi ten cho phu hop voi ORACLE
							cmd_ora.Parameters.Add(new OracleParameter(param.ParameterName, param.Value));	//them tham so vao
							count = cmd_ora.ExecuteNonQuery();							//thuc hien Command
						cnn_ora.Close();
						}
						break;
				}
			}
			catch(Exception er)
			{
				throw er;
			}
			return count;
		}

		/// <summary>
		/// Thuc hien cau lenh SQL
		/// </summary>
		/// <param name="strSQL">Cau lenh SQL</param>
		/// <param name="param">Tham so</param>
		/// <returns>So dong bi thay doi</returns>
		public static int Execute(string strSQL, DataParameter[] param)
		{
			int count = 0;
			try
			{
				GetConnection();

				switch(db_platform)
				{
					case "sql":
						using (SqlConnection cnn = new SqlConnection(strConn))							//tao Connection
						{
						cnn.Open();
								SqlCommand cmd = new SqlCommand(strSQL,cnn);				//tao Command
								for (int i = 0; i < param.Length; i++ )
								{
									if (param[i].NText)
									{
										SqlParameter prm = new SqlParameter();
										prm.ParameterName=param[i].ParameterName;prm.SqlDbType=SqlDbType.NText;prm.Size=len_ntext;prm.Value=param[i].Value.ToString();
										cmd.Parameters.Add(prm);
									}
									else
										cmd.Parameters.Add(new SqlParameter(param[i].ParameterName, param[i].Value));	//them tham so vao
								}
								count = cmd.ExecuteNonQuery();							//thuc hien Command
						cnn.Close();
						}
						break;
					case "ora":
						strSQL = strSQL.Replace("@",":");
						using (OracleConnection cnn_ora = new OracleConnection(strConn))							//tao Connection Oracle
						{
						cnn_ora.Open();
							OracleCommand cmd_ora = new OracleCommand(strSQL,cnn_ora);			//tao Command Oracle
							for (int i = 0; i < param.Length; i++ )
							{
								param[i].ParameterName = param[i].ParameterName.Replace("@",":");	//doi ten cho phu hop voi ORACLE
								cmd_ora.Parameters.Add(new OracleParameter(param[i].ParameterName, param[i].Value));	//them tham so vao
							}
							count = cmd_ora.ExecuteNonQuery();							//thuc hien Command
						cnn_ora.Close();
						}
						break;
				}
			}
			catch(Exception er)
			{
				throw er;
			}
			return count;
		}

		/// <summary>
		/// Thuc hien cau lenh SQL
		/// </summary>
		/// <param name="strSQL">Cau lenh SQL</param>
		/// <param name="param">Tham so</param>
		/// <returns>So dong bi thay doi</returns>
		public static int Execute(string strSQL, ArrayList param)
		{
			int count = 0;
			try
			{
				GetConnection();

				switch(db_platform)
				{
					case "sql":
						using (SqlConnection cnn = new SqlConnection(strConn))							//tao Connection
						{
						cnn.Open();
								SqlCommand cmd = new SqlCommand(strSQL,cnn);				//tao Command
								for (int i = 0; i < param.Count; i++ )
								{
									DataParameter p = (DataParameter)param[i];
									if (p.NText)
									{
										SqlParameter prm = new SqlParameter();
										// The ArrayList overloads cast every element to
										// DataParameter; any other element type throws
										// InvalidCastException before the command runs.
										prm.ParameterName=p.ParameterName;prm.SqlDbType=SqlDbType.NText;prm.Size=len_ntext;prm.Value=p.Value.ToString();
										cmd.Parameters.Add(prm);
									}
									else
										cmd.Parameters.Add(new SqlParameter(p.ParameterName, p.Value));	//them tham so vao
								}
								count = cmd.ExecuteNonQuery();							//thuc hien Command
						cnn.Close();
						}
						break;
					case "ora":
						strSQL = strSQL.Replace("@",":");
						using (OracleConnection cnn_ora = new OracleConnection(strConn))							//tao Connection Oracle
						{
						cnn_ora.Open();
							OracleCommand cmd_ora = new OracleCommand(strSQL,cnn_ora);			//tao Command Oracle
							for (int i = 0; i < param.Count; i++ )
							{
								DataParameter p = (DataParameter)param[i];
								// Mutates the DataParameter stored in the caller's list, as in the
								// array overloads.
								p.ParameterName = p.ParameterName.Replace("@",":");	//doi ten cho phu hop voi ORACLE
								cmd_ora.Parameters.Add(new OracleParameter(p.ParameterName, p.Value));	//them tham so vao
							}
							count = cmd_ora.ExecuteNonQuery();							//thuc hien Command
						cnn_ora.Close();
						}
						break;
				}
			}
			catch(Exception er)
			{
				throw er;
			}
			return count;
		}
		
		/// <summary>
		/// Dung de tra ve mot gia tri
		/// </summary>
		/// <param name="strSQL">Cau lenh SQL</param>
		/// <returns>GIA TRI</returns>
		public static object ExecuteScalar(string strSQL)
		{
			object obj = null;
			try
			{
				GetConnection();

				switch(db_platform)
				{
					case "sql":
						using (SqlConnection cnn = new SqlConnection(strConn))							//tao Connection
						{
						cnn.Open();
						SqlCommand cmd = new SqlCommand(strSQL,cnn);				//tao Command
						// Returns the first column of the first row; null when no row comes back,
						// DBNull.Value when that cell is NULL.
						obj = cmd.ExecuteScalar();							//thuc hien Command
						cnn.Close();
						}
						break;
					case "ora":
						strSQL = strSQL.Replace("@",":");
						using (OracleConnection cnn_ora = new OracleConnection(strConn))							//tao Connection Oracle
						{
						cnn_ora.Open();
						OracleCommand cmd_ora = new OracleCommand(strSQL,cnn_ora);			//tao Command Oracle
						obj = cmd_ora.ExecuteScalar();							//thuc hien Command
						cnn_ora.Close();
						}
						break;
				}
			}
			catch(Exception er)
			{
				throw er;
			}
			return obj;
		}
		
		/// <summary>
		/// Dung de tra ve mot gia tri
		/// </summary>
		/// <param name="strSQL">Cau lenh SQL</param>
		/// <param name="param">Tham so</param>
		/// <returns>GIA TRI</returns>
		public static object ExecuteScalar(string strSQL, DataParameter param)
		{
			object obj = null;
			try
			{
				GetConnection();

				switch(db_platform)
				{
					case "sql":
						using (SqlConnection cnn = new SqlConnection(strConn))							//tao Connection
						{
						cnn.Open();
							SqlCommand cmd = new SqlCommand(strSQL,cnn);				//tao Command
							// Unlike Execute, the ExecuteScalar, SelectTable, LoadPage and SP
							// overloads ignore the NText flag and let SqlParameter infer the type
							// from Value.
							cmd.Parameters.Add(new SqlParameter(param.ParameterName, param.Value));	//them tham so vao
							obj = cmd.ExecuteScalar();							//thuc hien Command
						cnn.Close();
						}
						break;
					case "ora":
						strSQL = strSQL.Replace("@",":");
						using (OracleConnection cnn_ora = new OracleConnection(strConn))							//tao Connection Oracle
						{
						cnn_ora.Open();
							OracleCommand cmd_ora = new OracleCommand(strSQL,cnn_ora);			//tao Command Oracle
							param.ParameterName = param.ParameterName.Replace("@",":");	//doi ten cho phu hop voi ORACLE
							cmd_ora.Parameters.Add(new OracleParameter(param.ParameterName, param.Value));	//them tham so vao
							obj = cmd_ora.ExecuteScalar();							//thuc hien Command
						cnn_ora.Close();
						}
						break;
				}
			}
			catch(Exception er)
			{
				throw er;
			}
			return obj;
		}

		/// <summary>
		/// Dung de tra ve mot gia tri
		/// </summary>
		/// <param name="strSQL">Cau lenh SQL</param>
		/// <param name="param">Tham so</param>
		/// <returns>GIA TRI</returns>
		public static object ExecuteScalar(string strSQL, DataParameter[] param)
		{
			object obj = null;
			try
			{
				GetConnection();

				switch(db_platform)
				{
					case "sql":
						using (SqlConnection cnn = new SqlConnection(strConn))							//tao Connection
						{
						cnn.Open();
							SqlCommand cmd = new SqlCommand(strSQL,cnn);				//tao Command
							for (int i = 0; i < param.Length; i++ )
							{
								cmd.Parameters.Add(new SqlParameter(param[i].ParameterName, param[i].Value));	//them tham so vao
							}
							obj = cmd.ExecuteScalar();							//thuc hien Command
						cnn.Close();
						}
						break;
					case "ora":
						strSQL = strSQL.Replace("@",":");
						using (OracleConnection cnn_ora = new OracleConnection(strConn))							//tao Connection Oracle
						{
						cnn_ora.Open();
							OracleCommand cmd_ora = new OracleCommand(strSQL,cnn_ora);			//tao Command Oracle
							for (int i = 0; i < param.Length; i++ )
							{
								param[i].ParameterName = param[i].ParameterName.Replace("@",":");	//doi ten cho phu hop voi ORACLE
								cmd_ora.Parameters.Add(new OracleParameter(param[i].ParameterName, param[i].Value));	//them tham so vao
							}
							obj = cmd_ora.ExecuteScalar();							//thuc hien Command
						cnn_ora.Close();
						}
						break;
				}
			}
			catch(Exception er)
			{
				throw er;
			}
			return obj;
		}

		/// <summary>
		/// Dung de tra ve mot gia tri
		/// </summary>
		/// <param name="strSQL">Cau lenh SQL</param>
		/// <param name="param">Tham so</param>
		/// <returns>GIA TRI</returns>
		public static object ExecuteScalar(string strSQL, ArrayList param)
		{
			object obj = null;
			try
			{
				GetConnection();

				switch(db_platform)
				{
					case "sql":
						using (SqlConnection cnn = new SqlConnection(strConn))							//tao Connection
						{
						cnn.Open();
							SqlCommand cmd = new SqlCommand(strSQL,cnn);				//tao Command
							for (int i = 0; i < param.Count; i++ )
							{
								DataParameter p = (DataParameter)param[i];
								cmd.Parameters.Add(new SqlParameter(p.ParameterName, p.Value));	//them tham so vao
							}
							obj = cmd.ExecuteScalar();							//thuc hien Command
						cnn.Close();
						}
						break;
					case "ora":
						strSQL = strSQL.Replace("@",":");
						using (OracleConnection cnn_ora = new OracleConnection(strConn))							//tao Connection Oracle
						{
						cnn_ora.Open();
							OracleCommand cmd_ora = new OracleCommand(strSQL,cnn_ora);			//tao Command Oracle
							for (int i = 0; i < param.Count; i++ )
							{
								DataParameter p = (DataParameter)param[i];
								p.ParameterName = p.ParameterName.Replace("@",":");	//doi ten cho phu hop voi ORACLE
								cmd_ora.Parameters.Add(new OracleParameter(p.ParameterName, p.Value));	//them tham so vao
							}
							obj = cmd_ora.ExecuteScalar();							//thuc hien Command
						cnn_ora.Close();
						}
						break;
				}
			}
			catch(Exception er)
			{
				throw er;
			}
			return obj;
		}

		/// <summary>
		/// Thuc hien cau lenh SQL
		/// </summary>
		/// <param name="strSQL">Cau lenh SQL</param>
		/// <returns>Bang ket qua</returns>
		public static DataTable SelectTable(string strSQL)
		{
			// Created before the try block, so an unknown db_platform returns this empty table
			// with no columns.
			DataTable dt = new DataTable();
			try
			{
				GetConnection();

				switch(db_platform)
				{
					case "sql":
						using (SqlConnection cnn = new SqlConnection(strConn))							//tao Connection
						{
						cnn.Open();
							SqlCommand cmd = new SqlCommand(strSQL,cnn);				//tao Command
							SqlDataAdapter adapter = new SqlDataAdapter(cmd);		//tao Data Adapter
							adapter.Fill(dt);
						cnn.Close();
						}
						break;
					case "ora":
						strSQL = strSQL.Replace("@",":");
						using (OracleConnection cnn_ora = new OracleConnection(strConn))							//tao Connection Oracle
						{
						cnn_ora.Open();
							OracleCommand cmd_ora = new OracleCommand(strSQL,cnn_ora);			//tao Command Oracle
							OracleDataAdapter adapter_ora = new OracleDataAdapter(cmd_ora);		//tao Data Adapter
							adapter_ora.Fill(dt);
						cnn_ora.Close();
						}
						break;
				}
			}
			catch(Exception er)
			{
				throw er;
			}
			return dt;
		}

		/// <summary>
		/// Thuc hien cau lenh SQL
		/// </summary>
		/// <param name="strSQL">Cau lenh SQL</param>
		/// <param name="param">Tham so</param>
		/// <returns>Bang ket qua</returns>
		public static DataTable SelectTable(string strSQL, DataParameter param)
		{
			DataTable dt = new DataTable();
			try
			{
				GetConnection();

				switch(db_platform)
				{
					case "sql":
						using (SqlConnection cnn = new SqlConnection(strConn))							//tao Connection
						{
						cnn.Open();
							SqlCommand cmd = new SqlCommand(strSQL,cnn);				//tao Command
							SqlDataAdapter adapter = new SqlDataAdapter(cmd);		//tao Data Adapter
							// The parameter is added after the adapter is built. This still works
							// because the adapter holds the same command object, and parameters
							// are read only when Fill runs.
							cmd.Parameters.Add(new SqlParameter(param.ParameterName, param.Value));	//them tham so vao
							adapter.Fill(dt);
						cnn.Close();
						}
						break;
					case "ora":
						strSQL = strSQL.Replace("@",":");
						using (OracleConnection cnn_ora = new OracleConnection(strConn))							//tao Connection Oracle
						{
						cnn_ora.Open();
							OracleCommand cmd_ora = new OracleCommand(strSQL,cnn_ora);			//tao Command Oracle
							param.ParameterName = param.ParameterName.Replace("@",":");	//doi ten cho phu hop voi ORACLE
							cmd_ora.Parameters.Add(new OracleParameter(param.ParameterName, param.Value));	//them tham so vao
							OracleDataAdapter adapter_ora = new OracleDataAdapter(cmd_ora);		//tao Data Adapter
							adapter_ora.Fill(dt);
						cnn_ora.Close();
						}
						break;
				}
			}
			catch(Exception er)
			{
				throw er;
			}
			return dt;
		}

		/// <summary>
		/// Thuc hien cau lenh SQL
		/// </summary>
		/// <param name="strSQL">Cau lenh SQL</param>
		/// <param name="param">Tham so</param>
		/// <returns>Bang ket qua</returns>
		public static DataTable SelectTable(string strSQL, DataParameter[] param)
		{
			DataTable dt = new DataTable();
			try
			{
				GetConnection();

				switch(db_platform)
				{
					case "sql":
						using (SqlConnection cnn = new SqlConnection(strConn))							//tao Connection
						{
						cnn.Open();
							SqlCommand cmd = new SqlCommand(strSQL,cnn);				//tao Command
							for (int i = 0; i < param.Length; i++ )
							{
								cmd.Parameters.Add(new SqlParameter(param[i].ParameterName, param[i].Value));	//them tham so vao
							}
							
							SqlDataAdapter adapter = new SqlDataAdapter(cmd);		//tao Data Adapter
							adapter.Fill(dt);
						cnn.Close();
						}
						break;
					case "ora":
						strSQL = strSQL.Replace("@",":");
						using (OracleConnection cnn_ora = new OracleConnection(strConn))							//tao Connection Oracle
						{
						cnn_ora.Open();
							OracleCommand cmd_ora = new OracleCommand(strSQL,cnn_ora);			//tao Command Oracle
							for (int i = 0; i < param.Length; i++ )
							{
								param[i].ParameterName = param[i].ParameterName.Replace("@",":");	//doi ten cho phu hop voi ORACLE
								cmd_ora.Parameters.Add(new OracleParameter(param[i].ParameterName, param[i].Value));	//them tham so vao
							}
							OracleDataAdapter adapter_ora = new OracleDataAdapter(cmd_ora);		//tao Data Adapter
							adapter_ora.Fill(dt);
						cnn_ora.Close();
						}
						break;
				}
			}
			catch(Exception er)
			{
				throw er;
			}
			return dt;
		}

		/// <summary>
		/// Thuc hien cau lenh SQL
		/// </summary>
		/// <param name="strSQL">Cau lenh SQL</param>
		/// <param name="param">Tham so</param>
		/// <returns>Bang ket qua</returns>
		public static DataTable SelectTable(string strSQL, ArrayList param)
		{
			DataTable dt = new DataTable();
			try
			{
				GetConnection();

				switch(db_platform)
				{
					case "sql":
						using (SqlConnection cnn = new SqlConnection(strConn))							//tao Connection
						{
						cnn.Open();
							SqlCommand cmd = new SqlCommand(strSQL,cnn);				//tao Command
							for (int i = 0; i < param.Count; i++ )
							{
								DataParameter p = (DataParameter)param[i];
								cmd.Parameters.Add(new SqlParameter(p.ParameterName, p.Value));	//them tham so vao
							}
							
							SqlDataAdapter adapter = new SqlDataAdapter(cmd);		//tao Data Adapter
							adapter.Fill(dt);
						cnn.Close();
						}
						break;
					case "ora":
						strSQL = strSQL.Replace("@",":");
						using (OracleConnection cnn_ora = new OracleConnection(strConn))							//tao Connection Oracle
						{
						cnn_ora.Open();
							OracleCommand cmd_ora = new OracleCommand(strSQL,cnn_ora);			//tao Command Oracle
							for (int i = 0; i < param.Count; i++ )
							{
								DataParameter p = (DataParameter)param[i];
								p.ParameterName = p.ParameterName.Replace("@",":");	//doi ten cho phu hop voi ORACLE
								cmd_ora.Parameters.Add(new OracleParameter(p.ParameterName, p.Value));	//them tham so vao
							}
							OracleDataAdapter adapter_ora = new OracleDataAdapter(cmd_ora);		//tao Data Adapter
							adapter_ora.Fill(dt);
						cnn_ora.Close();
						}
						break;
				}
			}
			catch(Exception er)
			{
				throw er;
			}
			return dt;
		}

		/// <summary>
		/// Trang hien thi gia tri, ap dung cho SQL nham hien thi cac so luong ban ghi lon, tung trang mot
		/// </summary>
		/// <param name="strSQL">Cau lenh SQL</param>
		/// <param name="startRecord">Ban ghi bat dau</param>
		/// <param name="page_size">So dong tren 1 trang</param>
		/// <returns>Bang ket qua</returns>
		public static DataTable LoadPage(string strSQL, int startRecord, int page_size)
		{
			DataSet dst = new DataSet();
			try
			{
				GetConnection();

				switch(db_platform)
				{
					case "sql":
						using (SqlConnection cnn = new SqlConnection(strConn))							//tao Connection
						{
						cnn.Open();
							SqlCommand cmd = new SqlCommand(strSQL,cnn);				//tao Command
							SqlDataAdapter adapter = new SqlDataAdapter(cmd);		//tao Data Adapter
							// The adapter reads and skips the first startRecord rows on the
							// client, then keeps up to page_size rows. For example, startRecord 40
							// and page_size 20 returns rows 40 to 59, counted from 0, and the
							// server still produces the whole result. startRecord must be zero or
							// more, and page_size zero or more.
							adapter.Fill(dst, startRecord, page_size, "result");
						cnn.Close();
						}
						break;
					case "ora":
						strSQL = strSQL.Replace("@",":");
						using (OracleConnection cnn_ora = new OracleConnection(strConn))							//tao Connection Oracle
						{
						cnn_ora.Open();
							OracleCommand cmd_ora = new OracleCommand(strSQL,cnn_ora);			//tao Command Oracle
							OracleDataAdapter adapter_ora = new OracleDataAdapter(cmd_ora);		//tao Data Adapter
							adapter_ora.Fill(dst, startRecord, page_size, "result");
						cnn_ora.Close();
						}
						break;
				}
			}
			catch(Exception er)
			{
				throw er;
			}
			// Tables[0] is the "result" table added by Fill. For an unknown db_platform no table
			// exists and this throws IndexOutOfRangeException.
			return dst.Tables[0];
		}

		/// <summary>
		/// Trang hien thi gia tri, ap dung cho SQL nham hien thi cac so luong ban ghi lon, tung trang mot
		/// </summary>
		/// <param name="strSQL">Cau lenh SQL</param>
		/// <param name="startRecord">Ban ghi bat dau</param>
		/// <param name="page_size">So dong tren 1 trang</param>
		/// <param name="param">Tham so</param>
		/// <returns>Bang ket qua</returns>
		public static DataTable LoadPage(string strSQL, int startRecord, int page_size, DataParameter param)
		{
			DataSet dst = new DataSet();
			try
			{
				GetConnection();

				switch(db_platform)
				{
					case "sql":
						using (SqlConnection cnn = new SqlConnection(strConn))							//tao Connection
						{
						cnn.Open();
							SqlCommand cmd = new SqlCommand(strSQL,cnn);				//tao Command
							SqlDataAdapter adapter = new SqlDataAdapter(cmd);		//tao Data Adapter
							cmd.Parameters.Add(new SqlParameter(param.ParameterName, param.Value));	//them tham so vao
							adapter.Fill(dst, startRecord, page_size, "result");
						cnn.Close();
						}
						break;
					case "ora":
						strSQL = strSQL.Replace("@",":");
						using (OracleConnection cnn_ora = new OracleConnection(strConn))							//tao Connection Oracle
						{
						cnn_ora.Open();
							OracleCommand cmd_ora = new OracleCommand(strSQL,cnn_ora);			//tao Command Oracle
							param.ParameterName = param.ParameterName.Replace("@",":");	//doi ten cho phu hop voi ORACLE
							cmd_ora.Parameters.Add(new OracleParameter(param.ParameterName, param.Value));	//them tham so vao
							OracleDataAdapter adapter_ora = new OracleDataAdapter(cmd_ora);		//tao Data Adapter
							adapter_ora.Fill(dst, startRecord, page_size, "result");
						cnn_ora.Close();
						}
						break;
				}
			}
			catch(Exception er)
			{
				throw er;
			}
			return dst.Tables[0];
		}

		/// <summary>
		/// Trang hien thi gia tri, ap dung cho SQL nham hien thi cac so luong ban ghi lon, tung trang mot
		/// </summary>
		/// <param name="strSQL">Cau lenh SQL</param>
		/// <param name="startRecord">Ban ghi bat dau</param>
		/// <param name="page_size">So dong tren 1 trang</param>
		/// <param name="param">Tham so</param>
		/// <returns>Bang ket qua</returns>
		public static DataTable LoadPage(string strSQL, int startRecord, int page_size, DataParameter[] param)
		{
			DataSet dst = new DataSet();
			try
			{
				GetConnection();

				switch(db_platform)
				{
					case "sql":
						using (SqlConnection cnn = new SqlConnection(strConn))							//tao Connection
						{
						cnn.Open();
							SqlCommand cmd = new SqlCommand(strSQL,cnn);				//tao Command
							for (int i = 0; i < param.Length; i++ )
							{
								cmd.Parameters.Add(new SqlParameter(param[i].ParameterName, param[i].Value));	//them tham so vao
							}
							SqlDataAdapter adapter = new SqlDataAdapter(cmd);		//tao Data Adapter
							adapter.Fill(dst, startRecord, page_size, "result");
						cnn.Close();
						}
						break;
					case "ora":
						strSQL = strSQL.Replace("@",":");
						using (OracleConnection cnn_ora = new OracleConnection(strConn))							//tao Connection Oracle
						{
						cnn_ora.Open();
							OracleCommand cmd_ora = new OracleCommand(strSQL,cnn_ora);			//tao Command Oracle
							for (int i = 0; i < param.Length; i++ )
							{
								param[i].ParameterName = param[i].ParameterName.Replace("@",":");	//doi ten cho phu hop voi ORACLE
								cmd_ora.Parameters.Add(new OracleParameter(param[i].ParameterName, param[i].Value));	//them tham so vao
							}
							OracleDataAdapter adapter_ora = new OracleDataAdapter(cmd_ora);		//tao Data Adapter
							adapter_ora.Fill(dst, startRecord, page_size, "result");
						cnn_ora.Close();
						}
						break;
				}
			}
			catch(Exception er)
			{
				throw er;
			}
			return dst.Tables[0];
		}

		/// <summary>
		/// Trang hien thi gia tri, ap dung cho SQL nham hien thi cac so luong ban ghi lon, tung trang mot
		/// </summary>
		/// <param name="strSQL">Cau lenh SQL</param>
		/// <param name="startRecord">Ban ghi bat dau</param>
		/// <param name="page_size">So dong tren 1 trang</param>
		/// <param name="param">Tham so</param>
		/// <returns>Bang ket qua</returns>
		public static DataTable LoadPage(string strSQL, int startRecord, int page_size, ArrayList param)
		{
			DataSet dst = new DataSet();
			try
			{
				GetConnection();

				switch(db_platform)
				{
					case "sql":
						using (SqlConnection cnn = new SqlConnection(strConn))							//tao Connection
						{
						cnn.Open();
							SqlCommand cmd = new SqlCommand(strSQL,cnn);				//tao Command
							for (int i = 0; i < param.Count; i++ )
							{
								DataParameter p = (DataParameter)param[i];
								cmd.Parameters.Add(new SqlParameter(p.ParameterName, p.Value));	//them tham so vao
							}
							SqlDataAdapter adapter = new SqlDataAdapter(cmd);		//tao Data Adapter
							adapter.Fill(dst, startRecord, page_size, "result");
						cnn.Close();
						}
						break;
					case "ora":
						strSQL = strSQL.Replace("@",":");
						using (OracleConnection cnn_ora = new OracleConnection(strConn))							//tao Connection Oracle
						{
						cnn_ora.Open();
							OracleCommand cmd_ora = new OracleCommand(strSQL,cnn_ora);			//tao Command Oracle
							for (int i = 0; i < param.Count; i++ )
							{
								DataParameter p = (DataParameter)param[i];
								p.ParameterName = p.ParameterName.Replace("@",":");	//doi ten cho phu hop voi ORACLE
								cmd_ora.Parameters.Add(new OracleParameter(p.ParameterName, p.Value));	//them tham so vao
							}
							OracleDataAdapter adapter_ora = new OracleDataAdapter(cmd_ora);		//tao Data Adapter
							adapter_ora.Fill(dst, startRecord, page_size, "result");
						cnn_ora.Close();
						}
						break;
				}
			}
			catch(Exception er)
			{
				throw er;
			}
			return dst.Tables[0];
		}

		/// <summary>
		/// Thuc hien 1 thu tuc
		/// </summary>
		/// <param name="storedProcedure">Thu tuc</param>
		/// <returns>Bang ket qua</returns>
		public static DataTable SelectTableSP(string storedProcedure)
		{
			DataTable dt = new DataTable();
			try
			{
				GetConnection();
				
				// The SP methods always use SqlClient whatever db_platform holds, so they only
				// work against SQL Server.
				using (SqlConnection cnn = new SqlConnection(strConn))
				{
				cnn.Open();

				SqlCommand cmd = new SqlCommand();
				cmd.Connection = cnn;
				cmd.CommandType = CommandType.StoredProcedure;
				// With CommandType.StoredProcedure the text is the procedure name alone; parameter
				// names must match the procedure's own, including '@'.
				cmd.CommandText = storedProcedure;
				
				SqlDataAdapter adapter = new SqlDataAdapter(cmd);
				// When the procedure returns several result sets, Fill loads only the first into
				// this DataTable.
				adapter.Fill(dt);
				cnn.Close();
				}
			}
			catch(Exception er)
			{
				throw er;
			}
			return dt;
		}
	
		/// <summary>
		/// Thuc hien 1 thu tuc
		/// </summary>
		/// <param name="storedProcedure">Thu tuc</param>
		/// <param name="param">Tham so truyen vao Thu tuc</param>
		/// <returns>Bang ket qua</returns>
		public static DataTable SelectTableSP(string storedProcedure, DataParameter param)
		{
			DataTable dt = new DataTable();
			try
			{
				GetConnection();
				
				using (SqlConnection cnn = new SqlConnection(strConn))
				{
				cnn.Open();

				SqlCommand cmd = new SqlCommand();
				cmd.Connection = cnn;
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = storedProcedure;
				cmd.Parameters.Add(new SqlParameter(param.ParameterName, param.Value));	//them tham so vao
				
				SqlDataAdapter adapter = new SqlDataAdapter(cmd);
				adapter.Fill(dt);
				cnn.Close();
				}
			}
			catch(Exception er)
			{
				throw er;
			}
			return dt;
		}

		/// <summary>
		/// Thuc hien 1 thu tuc
		/// </summary>
		/// <param name="storedProcedure">Thu tuc</param>
		/// <param name="param">Tham so truyen vao Thu tuc</param>
		/// <returns>Bang ket qua</returns>
		public static DataTable SelectTableSP(string storedProcedure, DataParameter[] param)
		{
			DataTable dt = new DataTable();
			try
			{
				GetConnection();
				
				using (SqlConnection cnn = new SqlConnection(strConn))
				{
				cnn.Open();

				SqlCommand cmd = new SqlCommand();
				cmd.Connection = cnn;
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = storedProcedure;
				for (int i = 0; i < param.Length; i++ )
				{
					cmd.Parameters.Add(new SqlParameter(param[i].ParameterName, param[i].Value));
				}

				SqlDataAdapter adapter = new SqlDataAdapter(cmd);
				adapter.Fill(dt);
				cnn.Close();
				}
			}
			catch(Exception er)
			{
				throw er;
			}
			return dt;
		}

		/// <summary>
		/// Thuc hien 1 thu tuc
		/// </summary>
		/// <param name="storedProcedure">Thu tuc</param>
		/// <param name="param">Tham so truyen vao Thu tuc</param>
		/// <returns>Bang ket qua</returns>
		public static DataTable SelectTableSP(string storedProcedure, ArrayList param)
		{
			DataTable dt = new DataTable();
			try
			{
				GetConnection();
				
				using (SqlConnection cnn = new SqlConnection(strConn))
				{
				cnn.Open();

				SqlCommand cmd = new SqlCommand();
				cmd.Connection = cnn;
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = storedProcedure;
				for (int i = 0; i < param.Count; i++ )
				{
					DataParameter p = (DataParameter)param[i];
					cmd.Parameters.Add(new SqlParameter(p.ParameterName, p.Value));
				}

				SqlDataAdapter adapter = new SqlDataAdapter(cmd);
				adapter.Fill(dt);
				cnn.Close();
				}
			}
			catch(Exception er)
			{
				throw er;
			}
			return dt;
		}

		/// <summary>
		/// Thuc hien 1 thu tuc
		/// </summary>
		/// <param name="storedProcedure">Thu tuc</param>
		/// <returns>So dong bi thay doi</returns>
		public static int ExecuteSP(string storedProcedure)
		{
			int count = 0;
			try
			{
				GetConnection();
				
				using (SqlConnection cnn = new SqlConnection(strConn))
				{
				cnn.Open();

				SqlCommand cmd = new SqlCommand();
				cmd.Connection = cnn;
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = storedProcedure;

				// The count comes from the procedure's row counts and is -1 when the procedure
				// uses SET NOCOUNT ON.
				count = cmd.ExecuteNonQuery();
				cnn.Close();
				}
			}
			catch(Exception er)
			{
				throw er;
			}
			return count;
		}

		/// <summary>
		/// Thuc hien 1 thu tuc
		/// </summary>
		/// <param name="storedProcedure">Thu tuc</param>
		/// <param name="param">Tham so truyen vao Thu tuc</param>
		/// <returns>So dong bi thay doi</returns>
		public static int ExecuteSP(string storedProcedure, DataParameter param)
		{
			int count = 0;
			try
			{
				GetConnection();
				
				using (SqlConnection cnn = new SqlConnection(strConn))
				{
				cnn.Open();

				SqlCommand cmd = new SqlCommand();
				cmd.Connection = cnn;
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = storedProcedure;
				cmd.Parameters.Add(new SqlParameter(param.ParameterName, param.Value));	//them tham so vao
	
				count = cmd.ExecuteNonQuery();
				cnn.Close();
				}
			}
			catch(Exception er)
			{
				throw er;
			}
			return count;
		}

		/// <summary>
		/// Thuc hien 1 thu tuc
		/// </summary>
		/// <param name="storedProcedure">Thu tuc</param>
		/// <param name="param">Tham so truyen vao Thu tuc</param>
		/// <returns>So dong bi thay doi</returns>
		public static int ExecuteSP(string storedProcedure, DataParameter[] param)
		{
			int count = 0;
			try
			{
				GetConnection();
				
				using (SqlConnection cnn = new SqlConnection(strConn))
				{
				cnn.Open();

				SqlCommand cmd = new SqlCommand();
				cmd.Connection = cnn;
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = storedProcedure;
				for (int i = 0; i < param.Length; i++ )
				{
					cmd.Parameters.Add(new SqlParameter(param[i].ParameterName, param[i].Value));
				}
				
				count = cmd.ExecuteNonQuery();
				cnn.Close();
				}
			}
			catch(Exception er)
			{
				throw er;
			}
			return count;
		}

		/// <summary>
		/// Thuc hien 1 thu tuc
		/// </summary>
		/// <param name="storedProcedure">Thu tuc</param>
		/// <param name="param">Tham so truyen vao Thu tuc</param>
		/// <returns>So dong bi thay doi</returns>
		public static int ExecuteSP(string storedProcedure, ArrayList param)
		{
			int count = 0;
			try
			{
				GetConnection();
				
				using (SqlConnection cnn = new SqlConnection(strConn))
				{
				cnn.Open();

				SqlCommand cmd = new SqlCommand();
				cmd.Connection = cnn;
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = storedProcedure;
				for (int i = 0; i < param.Count; i++ )
				{
					DataParameter p = (DataParameter)param[i];
					cmd.Parameters.Add(new SqlParameter(p.ParameterName, p.Value));
				}
				
				count = cmd.ExecuteNonQuery();
				cnn.Close();
				}
			}
			catch(Exception er)
			{
				throw er;
			}
			return count;
		}

		/// <summary>
		/// Trang hien thi gia tri, ap dung cho SP nham hien thi cac so luong ban ghi lon, tung trang mot
		/// </summary>
		/// <param name="storedProcedure">Thu tuc</param>
		/// <param name="startRecord">Ban ghi bat dau</param>
		/// <param name="page_size">So dong tren 1 trang</param>
		/// <returns>Bang ket qua</returns>
		public static DataTable LoadPageSP(string storedProcedure, int startRecord, int page_size)
		{
			DataSet dst = new DataSet();
			try
			{
				GetConnection();
				
				using (SqlConnection cnn = new SqlConnection(strConn))
				{
				cnn.Open();

				SqlCommand cmd = new SqlCommand();
				cmd.Connection = cnn;
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = storedProcedure;
				
				SqlDataAdapter adapter = new SqlDataAdapter(cmd);
				// The page is sliced on the client in the same way as LoadPage; the table is named
				// "PAGETABLE", and Tables[0] below is the first table Fill adds.
				adapter.Fill(dst, startRecord, page_size, "PAGETABLE");
				cnn.Close();
				}
			}
			catch(Exception er)
			{
				throw er;
			}
			return dst.Tables[0];
		}

		/// <summary>
		/// Trang hien thi gia tri, ap dung cho SP nham hien thi cac so luong ban ghi lon, tung trang mot
		/// </summary>
		/// <param name="storedProcedure">Thu tuc</param>
		/// <param name="startRecord">Ban ghi bat dau</param>
		/// <param name="page_size">So dong tren 1 trang</param>
		/// <param name="param">Tham so truyen vao cho thu tuc</param>
		/// <returns>Bang ket qua</returns>
		public static DataTable LoadPageSP(string storedProcedure, int startRecord, int page_size, DataParameter param)
		{
			DataSet dst = new DataSet();
			try
			{
				GetConnection();
				
				using (SqlConnection cnn = new SqlConnection(strConn))
				{
				cnn.Open();

				SqlCommand cmd = new SqlCommand();
				cmd.Connection = cnn;
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = storedProcedure;
				cmd.Parameters.Add(new SqlParameter(param.ParameterName, param.Value));	//them tham so vao
				
				SqlDataAdapter adapter = new SqlDataAdapter(cmd);
				adapter.Fill(dst, startRecord, page_size, "PAGETABLE");
				cnn.Close();
				}
			}
			catch(Exception er)
			{
				throw er;
			}
			return dst.Tables[0];
		}

		/// <summary>
		/// Trang hien thi gia tri, ap dung cho SP nham hien thi cac so luong ban ghi lon, tung trang mot
		/// </summary>
		/// <param name="storedProcedure">Thu tuc</param>
		/// <param name="startRecord">Ban ghi bat dau</param>
		/// <param name="page_size">So dong tren 1 trang</param>
		/// <param name="param">Tham so truyen vao cho thu tuc</param>
		/// <returns>Bang ket qua</returns>
		public static DataTable LoadPageSP(string storedProcedure, int startRecord, int page_size, DataParameter[] param)
		{
			DataSet dst = new DataSet();
			try
			{
				GetConnection();
				
				using (SqlConnection cnn = new SqlConnection(strConn))
				{
				cnn.Open();

				SqlCommand cmd = new SqlCommand();
				cmd.Connection = cnn;
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = storedProcedure;
				for (int i = 0; i < param.Length; i++ )
				{
					cmd.Parameters.Add(new SqlParameter(param[i].ParameterName, param[i].Value));
				}
				
				SqlDataAdapter adapter = new SqlDataAdapter(cmd);
				adapter.Fill(dst, startRecord, page_size, "PAGETABLE");
				cnn.Close();
				}
			}
			catch(Exception er)
			{
				throw er;
			}
			return dst.Tables[0];
		}

		
		/// <summary>
		/// Trang hien thi gia tri, ap dung cho SP nham hien thi cac so luong ban ghi lon, tung trang mot
		/// </summary>
		/// <param name="storedProcedure">Thu tuc</param>
		/// <param name="startRecord">Ban ghi bat dau</param>
		/// <param name="page_size">So dong tren 1 trang</param>
		/// <param name="param">Tham so truyen vao cho thu tuc</param>
		/// <returns>Bang ket qua</returns>
		public static DataTable LoadPageSP(string storedProcedure, int startRecord, int page_size, ArrayList param)
		{
			DataSet dst = new DataSet();
			try
			{
				GetConnection();
				
				using (SqlConnection cnn = new SqlConnection(strConn))
				{
				cnn.Open();

				SqlCommand cmd = new SqlCommand();
				cmd.Connection = cnn;
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = storedProcedure;
				for (int i = 0; i < param.Count; i++ )
				{
					DataParameter p = (DataParameter)param[i];
					cmd.Parameters.Add(new SqlParameter(p.ParameterName, p.Value));
				}
				
				SqlDataAdapter adapter = new SqlDataAdapter(cmd);
				adapter.Fill(dst, startRecord, page_size, "PAGETABLE");
				cnn.Close();
				}
			}
			catch(Exception er)
			{
				throw er;
			}
			return dst.Tables[0];
		}

		/// <summary>
		/// Escapes text for a LIKE search. The bracket escaping follows SQL Server syntax; these
		/// escapes are not applied according to db_platform.
		/// </summary>
		public static string NormalizeLikeString(string sql)
		{
			// Single quotes are doubled first so the result can sit inside a quoted T-SQL literal;
			// the bracket forms make '%', '_' and '[' match as plain characters in a LIKE pattern,
			// as in "50%" becoming "50[%]". Null input throws NullReferenceException.
			sql = sql.Replace("'","''");
			// Escape '[' before '%' and '_', because those replacements add their own brackets;
			// run later, this line would turn "[%]" into "[[]%]". Example: "a[b%" becomes
			// "a[[]b[%]".
			sql = sql.Replace("[","[[]");
			sql = sql.Replace("%","[%]");
			sql = sql.Replace("_","[_]");
			return sql;
		}
		#endregion
	}
}
