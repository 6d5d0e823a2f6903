/*
 * Writes and reads rows of SYS_Action, mapping them to ActionInfo. Insert passes every field
 * except ID and returns what DataFactory.Execute returns; LoadByKeyword fills all six fields from
 * one row.
 */
using System;
using System.Data;

namespace cylaria.Core
{
	public class ActionController
	{
		private const string INSERT_SYS_ACTION = "INSERT INTO SYS_Action (DomainID, Keyword, ControlPath, SettingPath, IsView)" +
			"  VALUES (@DomainID, @Keyword, @ControlPath, @SettingPath, @IsView)";

		public int Insert(ActionInfo action)
		{
			DataParameter[] param = new DataParameter[5];
			param[0] = new DataParameter("@DomainID", action.DomainID);
			param[1] = new DataParameter("@Keyword", action.Keyword);
			param[2] = new DataParameter("@ControlPath", action.ControlPath);
			param[3] = new DataParameter("@SettingPath", action.SettingPath);
			param[4] = new DataParameter("@IsView", action.IsView);
			return DataFactory.Execute(INSERT_SYS_ACTION, param);
		}

		/// <summary>
		/// Ordered by ID so that, when several actions share a keyword, the one with the lowest ID
		/// is returned each time.
		/// </summary>
		private const string LOAD_SYS_ACTION_KEYWORD = "SELECT * FROM SYS_Action WHERE (Keyword = @Keyword) ORDER BY ID";

		/// <summary>
		/// The first action with this keyword, or null.
		/// </summary>
		public ActionInfo LoadByKeyword(string keyword)
		{
			DataTable table = DataFactory.SelectTable(LOAD_SYS_ACTION_KEYWORD, new DataParameter("@Keyword", keyword));
			if (table.Rows.Count == 0) return null;
			DataRow row = table.Rows[0];
			ActionInfo action = new ActionInfo();
			action.ID = Convert.ToInt32(row["ID"]);
			action.DomainID = Convert.ToInt32(row["DomainID"]);
			action.Keyword = row["Keyword"].ToString();
			action.ControlPath = row["ControlPath"].ToString();
			action.SettingPath = row["SettingPath"].ToString();
			action.IsView = Convert.ToBoolean(row["IsView"]);
			return action;
		}
	}
}
