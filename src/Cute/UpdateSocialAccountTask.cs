using LitJson;
using Wizard;

namespace Cute
{
	/// <summary>
	/// Links (1), unlinks (2) or takes over (3) the account of a social login. A link may achieve
	/// missions; their rewards are kept in AchievedInfo for the result dialog.
	/// </summary>
	public class UpdateSocialAccountTask : NetworkTask
	{
		// 送信先 (アプリケーションサーバーからの相対パス)
		private const string API_PATH = "account/update_social_account";

		public override string Url { get { return string.Format("{0}{1}", CustomPreference.GetApplicationServerURL(), API_PATH); } }

		private class SocialAccountParams : PostParams
		{
			public int connect_type = 0;
			public string social_account_id = "";
			public string social_account_type = "";
			public string sns_token = "";
			public string authentication_token = "";
			public string firebase_id_token = "";
		}

		public AchievedInfo AchievedInfo { get; private set; }

		public UpdateSocialAccountTask()
		{
			AchievedInfo = new AchievedInfo();
		}

		/// <summary>
		/// type: 1 link, 2 unlink, 3 take over. socialAccountType: 3 Facebook, 1 Google Play, or the
		/// platform's own service type.
		/// </summary>
		public void SetParameter(int type, string socialAccountId, int socialAccountType, string authenticationToken, string firebaseIdToken)
		{
			SocialAccountParams param = new SocialAccountParams();
			param.connect_type = type;
			param.social_account_id = socialAccountId;
			param.social_account_type = socialAccountType.ToString();
			param.authentication_token = authenticationToken;
			param.firebase_id_token = firebaseIdToken;
			Params = param;
		}

		/// <summary>
		/// Apple ID sends its token instead of the account id, as GetGameDataBySocialAccountTask does.
		/// </summary>
		public void SetParameterAppleId(int type, string tokenId)
		{
			SocialAccountParams param = new SocialAccountParams();
			param.connect_type = type;
			param.sns_token = tokenId;
			param.social_account_type = ((int)CuteNetworkDefine.SocialAccountType.APPLEID).ToString();
			Params = param;
		}

		protected override int Parse()
		{
			int resultCode = base.Parse();
			if (resultCode != (int)CuteNetworkDefine.ResultCode.SUCCESS)
			{
				return resultCode;
			}
			JsonData data = ResponseData["data"];
			JsonData achieved;
			if (data != null && data.IsObject && data.TryGetValue("achieved_info", out achieved) && achieved != null)
			{
				AchievedInfo = new AchievedInfo(achieved);
			}
			return resultCode;
		}
	}
}
