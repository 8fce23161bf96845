using LitJson;

namespace Cute
{
	/// <summary>
	/// Sent after sign-up at each start: the server answers the account's state (tutorial, data
	/// transfer settings, deletion request) and a new session id.
	/// </summary>
	public class GameStartCheckTask : NetworkTask
	{
		private CuteNetworkDefine.ApiType apiType = CuteNetworkDefine.ApiType.GameStartCheck;

		public static bool IsTutorialClear { get; private set; }
		public static bool IsSetTransitionPassword { get; set; }
		public static bool IsSocialAccountDataTransSet { get; private set; }
		public static bool HasAppliedForAccountDeletion { get; private set; }

		/// <summary>
		/// True when a player who finished the tutorial has set up no data transfer yet.
		/// </summary>
		public static bool IsSocialAccountDataTransNotSetAndTutorialClear
		{
			get { return IsTutorialClear && !IsSocialAccountDataTransSet && !IsSetTransitionPassword; }
		}

		/// <summary>
		/// Set when an answer has been read.
		/// </summary>
		public static bool IsDone { get; private set; }

		public override string Url
		{
			get { return string.Format("{0}{1}", CustomPreference.GetApplicationServerURL(), CuteNetworkDefine.ApiUrlList[apiType]); }
		}

		public void SetParameter()
		{
			GameStartCheckParams p = new GameStartCheckParams();
			p.viewer_id = Certification.ViewerId;
			p.app_version = UnityEngine.Application.version;
			Params = p;
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != NetworkManager.RESULT_CODE_SUCCESS)
			{
				return ret;
			}
			JsonData data = ResponseData["data"];
			IsTutorialClear = data.GetValueOrDefault("is_tutorial_clear", false);
			IsSetTransitionPassword = data.GetValueOrDefault("is_set_transition_password", false);
			IsSocialAccountDataTransSet = data.GetValueOrDefault("is_social_account_data_trans_set", false);
			HasAppliedForAccountDeletion = data.GetValueOrDefault("has_applied_for_account_deletion", false);
			IsDone = true;
			return ret;
		}

		class GameStartCheckParams : PostParams
		{
			public int viewer_id;
			public string app_version = "";
		}
	}
}
