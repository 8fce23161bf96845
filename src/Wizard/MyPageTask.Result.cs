using Cute;

namespace Wizard
{
	public partial class MyPageTask
	{
		/// <summary>True when the server answered that the resources must be updated first.</summary>
		public bool IsResourceVersionUpError
		{
			get { return resultCode == NetworkManager.RESULT_CODE_RESOURCE_VERSION_UP; }
		}
	}
}
