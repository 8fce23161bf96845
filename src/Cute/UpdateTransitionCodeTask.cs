/*
 * Links this install to an existing account by sending a connect type, a viewer id and a password.
 * On success it replaces Certification.ViewerId with the chained_viewer_id from the reply.
 */
using static Cute.Toolbox;

namespace Cute
{
	public class UpdateTransitionCodeTask : NetworkTask
	{
		private CuteNetworkDefine.ApiType apiType = CuteNetworkDefine.ApiType.TransitionCodeMigration;
		public override string Url { get { return string.Format ("{0}{1}", CustomPreference.GetApplicationServerURL (), CuteNetworkDefine.ApiUrlList [apiType]); } }

		/// <summary>
		/// Request body; connect_type defaults to 0 and the strings default to empty.
		/// </summary>
		class TransitionCodeParams : PostParams
		{
			public int connect_type = 0;
			public string input_viewer_id = "";
			public string password = "";
		}

		/// <summary>
		/// 送信パラメータのセット
		/// </summary>
		public void SetParameter (int type, string input_viewer_id, string password)
		{
			TransitionCodeParams connect_info = new TransitionCodeParams ();
			// The type is passed through as an integer, with no check here.
			connect_info.connect_type = type;
			connect_info.input_viewer_id = input_viewer_id;
			connect_info.password = password;
			this.Params = connect_info;
		}

		protected override int Parse ()
		{
			int resultCode = base.Parse ();
			// Success is compared against NetworkManager.RESULT_CODE_SUCCESS rather than a
			// literal.
			if (resultCode != NetworkManager.RESULT_CODE_SUCCESS) {
				return resultCode;
			}

			// After a successful reply, later requests use the chained viewer id instead of the
			// previous one.
			Certification.ViewerId = ResponseData ["data"] ["chained_viewer_id"].ToInt ();

			return resultCode;
		}
	}
}
