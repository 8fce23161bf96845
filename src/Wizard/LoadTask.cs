/*
 * Runs the startup load request. SetParameter sends the device carrier and the locally stored card
 * master hash, and Parse takes one of two exclusive paths. If the response carries
 * account_delete_reservation_status, it records the deletion status and a localized text for the
 * time left until the cancel deadline; otherwise it creates a LoadDetail, publishes it as
 * Data.Load.data and lets it read the whole response.
 */
using static Cute.Toolbox;
using LitJson;
using System;


namespace Wizard
{
	/// <summary>
	/// アプリ起動 通信が発生する可能性がある処理を実行する前に実行する タスククラス
	/// </summary>
	public class LoadTask : BaseTask
	{
		public LoadDetail LoadDetailInstance { get; private set; }

		public AccountDeleteStatus DeleteStatus { get; private set;}
		public string DeleteLimitDate { get; private set;}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public LoadTask()
		{
			type = ApiType.Type.Load;
		}
		
		/// <summary>
		/// パラメータ指定
		/// </summary>
		public void SetParameter()
		{
			var param = new LoadTaskParam();
			param.carrier = DeviceManager.GetCarrier();
			param.card_master_hash = CardMasterLocalFileUtility.GetCardMasterHash();
			Params = param;
		}

		/// <summary>
		/// 受信データ解析
		/// </summary>
		protected override int Parse()
		{
			var result = base.Parse();
			if(result != ReturnCodeDef.Success)
			{
				return result;
			}

			var data = ResponseData["data"];
			// When the deletion key is present, LoadDetailInstance stays null and Data.Load is not
			// touched.
			if ( data.Keys.Contains("account_delete_reservation_status") )
			{
				// The number is cast straight to the enum: 0 is NONE, 1 CAN_RESET_RESERVE, 2
				// CAN_NOT_RESET_RESERVE.
				DeleteStatus = (AccountDeleteStatus)data["account_delete_reservation_status"].ToInt();

				// The deadline string is parsed and turned into Unix time so it can be subtracted
				// from the header's servertime.
				var limitDate = ConvertTime.DateTimeToUnixTime(DateTime.Parse(data["account_delete_reservation_cancelable_deadline"].ToString()));
				var serverTime = ResponseData["data_headers"]["servertime"].ToDouble();

				DeleteLimitDate = GetLateTime(limitDate, serverTime);
			}
			else
			{
				LoadDetailInstance = new LoadDetail();
				Data.Load.data = LoadDetailInstance;
				Data.Load.data.ConvertJsonData(ResponseData);
			}
			
			return result;
		}

		private static string GetLateTime(double timeLimitUnixTime, double nowUnixTime)
		{
			// Example: 90,061 seconds left gives 1 day, 25 % 24 = 1 hour and 1501 % 60 = 1 minute,
			// shown with System_0065; leftover seconds are dropped, and a past deadline is clamped
			// to 0 and shows 0 minutes with System_0067.
			double lateTime = timeLimitUnixTime - nowUnixTime;
			if ( lateTime < 0 )
			{
				lateTime = 0;
			}

			int lateDay = 0;
			if ( lateTime >= 86400 )
			{
				lateDay = (int)(lateTime / 86400);

			}
			
			int lateHour = 0;
			if ( lateTime >= 3600 )
			{
				lateHour = (int)(lateTime / 3600);
				lateHour = lateHour % 24;
			}

			int lateMinute = 0;
			if ( lateTime >= 60 )
			{
				lateMinute = (int)(lateTime / 60);
				lateMinute = lateMinute % 60;
			}

			if ( lateTime >= 86400 )
			{
				return Data.SystemText.Get("System_0065", lateDay.ToString(), lateHour.ToString(), lateMinute.ToString());
			}

			if ( lateTime >= 3600 )
			{
				return Data.SystemText.Get("System_0066", lateHour.ToString(), lateMinute.ToString());
			}

			return Data.SystemText.Get("System_0067", lateMinute.ToString());
		}
		
		public class LoadTaskParam : BaseParam
		{
			public string carrier = "";
			public string card_master_hash = "";
		}
		
		public enum AccountDeleteStatus
		{
			NONE,					// 削除していない。
			CAN_RESET_RESERVE,		// 削除予約していて、削除取消が可能
			CAN_NOT_RESET_RESERVE,	// 削除予約しているが、削除取消はできない。
		}
	}
}
