namespace Forum {
	/// <summary>
	/// Data holder for one category of boards; every string starts empty, so nothing is null.
	/// </summary>
	public class CategoryInfo {

		private string _CategoryID = "";
		private string _CategoryName = "";
		private string _Description = "";
		private string _ParentID = "";
		private int _OrderIndex = 0;

		public string CategoryID {
			set {this._CategoryID = value;}
			get {return _CategoryID;}
		}

		public string CategoryName {
			set {this._CategoryName = value;}
			get {return _CategoryName;}
		}

		public string Description {
			set {this._Description = value;}
			get {return _Description;}
		}

		public string ParentID {
			set {this._ParentID = value;}
			get {return _ParentID;}
		}

		public int OrderIndex {
			set {this._OrderIndex = value;}
			get {return _OrderIndex;}
		}
	}
}
