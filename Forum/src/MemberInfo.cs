/*
 * Holds a forum member's display profile as plain read-write properties: user name, post count,
 * slogan, image URL and signature. The strings start empty and the post count starts at zero.
 */
using cylaria.Core;

namespace Forum
{
	public class MemberInfo
	{
		#region Member

		private string _UserName="";
		private int _Posts=0;
		private string _Slogan="";
		private string _ImageUrl="";
		private string _Sign="";
		#endregion

		public MemberInfo()
		{
			
		}

		#region Properties
		public string UserName
		{
			get { return _UserName; }
			set { _UserName = value; }
		}

		public int Posts
		{
			get { return _Posts; }
			set { _Posts = value; }
		}

		public string Slogan
		{
			get { return _Slogan; }
			set { _Slogan = value; }
		}

		public string ImageUrl
		{
			get { return _ImageUrl; }
			set { _ImageUrl = value; }
		}

		public string Sign
		{
			get { return _Sign; }
			set { _Sign = value; }
		}
		#endregion
	}
}
