/*
 * Inserts one SYS_Module row from a ModuleInfo through DataFactory.Execute; GenDefinition calls it
 * before adding the module's domains.
 */
namespace cylaria.Core
{
	public class ModuleController
	{
		private const string INSERT_SYS_MODULE = "INSERT INTO SYS_Module (ModuleID, Name, Description)" +
			"  VALUES (@ModuleID, @Name, @Description)";

		public int Insert(ModuleInfo module)
		{
			DataParameter[] param = new DataParameter[3];
			param[0] = new DataParameter("@ModuleID", module.ModuleID);
			param[1] = new DataParameter("@Name", module.Name);
			param[2] = new DataParameter("@Description", module.Description);
			return DataFactory.Execute(INSERT_SYS_MODULE, param);
		}
	}
}
