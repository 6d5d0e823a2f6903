namespace cylaria.Core
{
	/// <summary>
	/// One row of SYS_Module; strings start empty, never null.
	/// </summary>
	public class ModuleInfo
	{
		private string _ModuleID = "";
		private string _Name = "";
		private string _Description = "";

		public string ModuleID
		{
			get { return _ModuleID; }
			set { _ModuleID = value; }
		}

		public string Name
		{
			get { return _Name; }
			set { _Name = value; }
		}

		public string Description
		{
			get { return _Description; }
			set { _Description = value; }
		}
	}
}
