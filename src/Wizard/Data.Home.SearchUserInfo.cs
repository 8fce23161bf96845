using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// Data's holder of SearchUserInfo (the Home part's answers); in a file of its own so that it enters
	/// the build as soon as its type does.
	/// </summary>
	public partial class Data
	{
		public static SearchUserInfo SearchUserInfo = new SearchUserInfo();
	}
}
