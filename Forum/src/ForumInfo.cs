/*
 * Holds one forum's text identity, its category link, display order and three running counters as
 * mutable fields behind plain get/set properties that do no validation or conversion.
 */
namespace Forum {
	public class ForumInfo {

	 	private string _ForumID;
	 	private string _ForumName;
	 	private string _CategoryID;
	 	private string _Description;
	 	private int _OrderIndex;
	 	private int _TotalTopic;
	 	private int _TotalView;
	 	private int _TotalReply;


        /// <summary>
        /// Every string starts empty and every number starts at zero, so a fresh instance returns
        /// no null string until a caller assigns one.
        /// </summary>
        public ForumInfo() {
			_ForumID = "";
			_ForumName = "";
			_CategoryID = "";
			_Description = "";
			_OrderIndex = 0;
			_TotalTopic = 0;
			_TotalView = 0;
			_TotalReply = 0;
        }

        public string ForumID {
            set {this._ForumID = value;}
            get {return _ForumID;}
        }

        public string ForumName {
            set {this._ForumName = value;}
            get {return _ForumName;}
        }

        public string CategoryID {
            set {this._CategoryID = value;}
            get {return _CategoryID;}
        }

        public string Description {
            set {this._Description = value;}
            get {return _Description;}
        }

        /// <summary>
        /// No range is enforced here, so any int, including a negative or duplicate order value, is
        /// kept as given.
        /// </summary>
        public int OrderIndex {
            set {this._OrderIndex = value;}
            get {return _OrderIndex;}
        }

        /// <summary>
        /// The counters are independent setters, and nothing here keeps topic, view and reply
        /// totals consistent with one another.
        /// </summary>
        public int TotalTopic {
            set {this._TotalTopic = value;}
            get {return _TotalTopic;}
        }

        public int TotalView {
            set {this._TotalView = value;}
            get {return _TotalView;}
        }

        public int TotalReply {
            set {this._TotalReply = value;}
            get {return _TotalReply;}
        }
	}
}
