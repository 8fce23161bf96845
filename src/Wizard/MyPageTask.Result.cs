using Cute;

namespace Wizard
{
	public partial class MyPageTask
	{
		/// <summary>True once the server answered the my page request with the success code.</summary>
		public bool isServerResultCodeOK()
		{
			return ResponseData != null && resultCode == NetworkManager.RESULT_CODE_SUCCESS;
		}

		/// <summary>True when the server answered that the resources must be updated first.</summary>
		public bool IsResourceVersionUpError
		{
			get { return resultCode == NetworkManager.RESULT_CODE_RESOURCE_VERSION_UP; }
		}
	}
}
