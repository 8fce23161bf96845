using System.Collections.Generic;

namespace Cute
{
	/// <summary>
	/// The account-level APIs (sign-up, game start, payment, data transfer) and their values.
	/// </summary>
	public static class CuteNetworkDefine
	{
		/// <summary>
		/// SignUp is first, so an unset ApiType field selects it.
		/// </summary>
		public enum ApiType
		{
			SignUp,
			GameStartCheck,
			BirthUpdate,
			CheckiCloudUser,
			GetFacebookNonce,
			GetGameDataBySocialAccount,
			GetGameDataByTransitionCode,
			GetTransitionCode,
			TransitionCodeMigration,
			PaymentItemList,
			PaymentStart,
			PaymentFinish,
			PaymentCancel,
			PaymentSendLog,
			PaymentPCItemList,
			PaymentPCStart,
			PaymentPCFinish,
		}

		/// <summary>
		/// Paths relative to the application server URL, no leading slash.
		/// </summary>
		public static Dictionary<ApiType, string> ApiUrlList = new Dictionary<ApiType, string>()
		{
			{ApiType.SignUp, "tool/signup"},
			{ApiType.GameStartCheck, "tool/game_start_check"},
			{ApiType.BirthUpdate, "payment/update_birth"},
			{ApiType.CheckiCloudUser, "account/check_icloud_user"},
			{ApiType.GetFacebookNonce, "account/get_facebook_nonce"},
			{ApiType.GetGameDataBySocialAccount, "account/get_game_data_by_social_account"},
			{ApiType.GetGameDataByTransitionCode, "account/get_game_data_by_transition_code"},
			{ApiType.GetTransitionCode, "account/publish_transition_code"},
			{ApiType.TransitionCodeMigration, "account/update_transition_code"},
			{ApiType.PaymentItemList, "payment/item_list"},
			{ApiType.PaymentStart, "payment/start"},
			{ApiType.PaymentFinish, "payment/finish"},
			{ApiType.PaymentCancel, "payment/cancel"},
			{ApiType.PaymentSendLog, "payment/send_log"},
			{ApiType.PaymentPCItemList, "payment_pc/item_list"},
			{ApiType.PaymentPCStart, "payment_pc/start"},
			{ApiType.PaymentPCFinish, "payment_pc/finish"},
		};

		public enum ResultCode
		{
			SUCCESS = 1,
		}

		public enum ACCOUNT_TYPE
		{
			NONE,
			FACEBOOK,
			GOOGLE_PLAY,
			APPLE_ID,
		}

		public enum SocialAccountType
		{
			FACEBOOK = 1,
			GOOGLEPLAY = 2,
			APPLEID = 3,
		}

		/// <summary>
		/// Rank kinds as the server numbers them.
		/// </summary>
		public enum RankType
		{
			ROTATION = 1,
			UNLIMITED = 2,
		}
	}
}
