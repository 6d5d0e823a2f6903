/*
 * Writes SYS_Domain rows from DomainInfo and reads one back by its keyword. After inserting a
 * domain, GenDefinition calls LoadByKeyword to learn the ID the new row was given.
 */
using System;
using System.Data;

namespace cylaria.Core
{
	public class DomainController
	{
		private const string INSERT_SYS_DOMAIN = "INSERT INTO SYS_Domain (ModuleID, Keyword, Name, Description)" +
			"  VALUES (@ModuleID, @Keyword, @Name, @Description)";

		public int Insert(DomainInfo domain)
		{
			DataParameter[] param = new DataParameter[4];
			param[0] = new DataParameter("@ModuleID", domain.ModuleID);
			param[1] = new DataParameter("@Keyword", domain.Keyword);
			param[2] = new DataParameter("@Name", domain.Name);
			param[3] = new DataParameter("@Description", domain.Description);
			return DataFactory.Execute(INSERT_SYS_DOMAIN, param);
		}

		/// <summary>
		/// ORDER BY ID makes the first row the one with the lowest ID whenever several domains
		/// share a keyword.
		/// </summary>
		private const string LOAD_SYS_DOMAIN_KEYWORD = "SELECT * FROM SYS_Domain WHERE (Keyword = @Keyword) ORDER BY ID";

		/// <summary>
		/// The first domain with this keyword, or null.
		/// </summary>
		public DomainInfo LoadByKeyword(string keyword)
		{
			DataTable table = DataFactory.SelectTable(LOAD_SYS_DOMAIN_KEYWORD, new DataParameter("@Keyword", keyword));
			if (table.Rows.Count == 0) return null;
			DataRow row = table.Rows[0];
			DomainInfo domain = new DomainInfo();
			// Convert.ToInt32 throws if ID is DBNull; the text columns read as "" when they are
			// DBNull.
			domain.ID = Convert.ToInt32(row["ID"]);
			domain.ModuleID = row["ModuleID"].ToString();
			domain.Keyword = row["Keyword"].ToString();
			domain.Name = row["Name"].ToString();
			domain.Description = row["Description"].ToString();
			return domain;
		}
	}
}
