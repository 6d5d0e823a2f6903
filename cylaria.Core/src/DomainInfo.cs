/*
 * Holds one domain's ID, owning module, keyword, name and description as get/set properties, with
 * ID 0 until it is set.
 */
namespace cylaria.Core
{
	/// <summary>
	/// One row of SYS_Domain; strings start empty, never null.
	/// </summary>
	public class DomainInfo
	{
		private int _ID = 0;
		/// <summary>
		/// The text id of the owning SYS_Module row; GenDefinition copies it from the module
		/// element's id attribute.
		/// </summary>
		private string _ModuleID = "";
		private string _Keyword = "";
		private string _Name = "";
		private string _Description = "";

		public int ID
		{
			get { return _ID; }
			set { _ID = value; }
		}

		public string ModuleID
		{
			get { return _ModuleID; }
			set { _ModuleID = value; }
		}

		public string Keyword
		{
			get { return _Keyword; }
			set { _Keyword = value; }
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
