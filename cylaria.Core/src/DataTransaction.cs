/*
 * Runs several statements on one connection and one transaction, using SQL Server or Oracle
 * classes as DataFactory.DBPlatform selects. BeginTransaction must be called first, because it
 * sets the connection, the transaction and the platform that CreateCommand reads for every
 * Execute, Select and LoadPage. Commit or Rollback then clears that state, so the object has to be
 * begun again before it can be reused.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.OracleClient;

namespace cylaria.Core
{
	/// <summary>
	/// Runs several statements on one connection inside one transaction. BeginTransaction opens
	/// the connection; Commit or Rollback closes it.
	/// </summary>
	public class DataTransaction
	{
		private DbConnection cnn = null;
		private DbTransaction trans = null;
		private string db_platform = "";

		public void BeginTransaction()
		{
			DataFactory.GetConnection();
			db_platform = DataFactory.DBPlatform;
			// Only "sql" and "ora" are handled here; for any other platform cnn stays null, and
			// the Open call below throws.
			switch (db_platform)
			{
				case "sql":
					cnn = new SqlConnection(DataFactory.ConnectionString);
					break;
				case "ora":
					cnn = new OracleConnection(DataFactory.ConnectionString);
					break;
			}
			cnn.Open();
			trans = cnn.BeginTransaction();
		}

		public void Commit()
		{
			trans.Commit();
			Close();
		}

		/// <summary>
		/// Undoes what the transaction did; does nothing when no transaction began.
		/// </summary>
		public void Rollback()
		{
			try
			{
				// Checks trans.Connection as well as trans before rolling back. Close runs in the
				// finally block, so the connection is closed even if Rollback throws.
				if (trans != null && trans.Connection != null) trans.Rollback();
			}
			finally
			{
				Close();
			}
		}

		private void Close()
		{
			if (cnn != null) cnn.Close();
			cnn = null;
			trans = null;
		}

		private DbCommand CreateCommand(string strSQL, DataParameter[] param)
		{
			DbCommand cmd = cnn.CreateCommand();
			cmd.Transaction = trans;
			// Oracle binds parameters by ':' names, so every '@' in the statement text becomes
			// ':'.
			if (db_platform == "ora") strSQL = strSQL.Replace("@", ":");
			cmd.CommandText = strSQL;
			for (int i = 0; i < param.Length; i++)
			{
				if (db_platform == "ora")
				{
					// Renames the caller's DataParameter in place, so after the call the caller's
					// array holds ':' names.
					param[i].ParameterName = param[i].ParameterName.Replace("@", ":");
					cmd.Parameters.Add(new OracleParameter(param[i].ParameterName, param[i].Value));
				}
				else if (param[i].NText)
				{
					// Sizes an NText parameter by DataFactory.LengNText and binds the ToString()
					// of the value instead of the value itself.
					SqlParameter prm = new SqlParameter(param[i].ParameterName, SqlDbType.NText, DataFactory.LengNText);
					prm.Value = param[i].Value.ToString();
					cmd.Parameters.Add(prm);
				}
				else
					cmd.Parameters.Add(new SqlParameter(param[i].ParameterName, param[i].Value));
			}
			return cmd;
		}

		public int Execute(string strSQL, DataParameter param)
		{
			return Execute(strSQL, new DataParameter[] { param });
		}

		public int Execute(string strSQL, DataParameter[] param)
		{
			return CreateCommand(strSQL, param).ExecuteNonQuery();
		}

		public DataTable Select(string strSQL, DataParameter param)
		{
			return Select(strSQL, new DataParameter[] { param });
		}

		public DataTable Select(string strSQL, DataParameter[] param)
		{
			return LoadPage(CreateCommand(strSQL, param), 0, 0);
		}

		/// <summary>
		/// Rows startRecord .. startRecord + page_size - 1 of the statement's result.
		/// </summary>
		public DataTable LoadPage(string strSQL, int startRecord, int page_size)
		{
			return LoadPage(CreateCommand(strSQL, new DataParameter[0]), startRecord, page_size);
		}

		private DataTable LoadPage(DbCommand cmd, int startRecord, int page_size)
		{
			DataSet dst = new DataSet();
			DbDataAdapter adapter;
			if (db_platform == "ora") adapter = new OracleDataAdapter((OracleCommand)cmd);
			else adapter = new SqlDataAdapter((SqlCommand)cmd);
			// Select passes a page_size of 0, which loads every row. With startRecord 20 and
			// page_size 10, the first 20 rows are skipped and the next 10 are returned.
			if (page_size > 0) adapter.Fill(dst, startRecord, page_size, "result");
			else adapter.Fill(dst, "result");
			return dst.Tables[0];
		}
	}
}
