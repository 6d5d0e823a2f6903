namespace cylaria.Core
{
	/// <summary>
	/// A named value for a statement run by DataFactory or DataTransaction.
	/// </summary>
	public class DataParameter
	{
		private string _ParameterName;
		private object _Value;
		private bool _NText = false;

		public DataParameter(string name, object value)
		{
			_ParameterName = name;
			_Value = value;
		}

		public string ParameterName
		{
			get { return _ParameterName; }
			set { _ParameterName = value; }
		}

		public object Value
		{
			get { return _Value; }
			set { _Value = value; }
		}

		/// <summary>
		/// Sends the value as ntext (Execute only), for texts longer than nvarchar holds.
		/// </summary>
		public bool NText
		{
			get { return _NText; }
			set { _NText = value; }
		}
	}
}
