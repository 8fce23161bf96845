/*
 * Requests a transition code from the server by posting a password; only the result code is used.
 */
using static Cute.Toolbox;
using LitJson;

namespace Cute
{
	public class  PublistTransitionCode : NetworkTask
	{
		/// <summary>
		/// Parameter class whose only field is the password.
		/// </summary>
		public class Email : PostParams
		{
			public string password { get; set;}
		}

		private CuteNetworkDefine.ApiType apiType = CuteNetworkDefine.ApiType.GetTransitionCode;
		public override string Url { get { return string.Format("{0}{1}", CustomPreference.GetApplicationServerURL(), CuteNetworkDefine.ApiUrlList [apiType]); } }

		/// <summary>
		/// 送信パラメータのセット
		/// </summary>
		public void SetParameter(string password)
		{
			PublistTransitionCode.Email connect_info = new PublistTransitionCode.Email ();
			connect_info.password = password;
			// Each call replaces Params with a new object.
			this.Params = connect_info;
		}

		protected override int Parse ()
		{
			// Returns the result code from base.Parse, and no response data is read.
			return base.Parse ();
		}
	}
}
