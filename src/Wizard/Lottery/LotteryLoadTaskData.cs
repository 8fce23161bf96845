/*
 * Parses the lottery campaign period from a server response and answers whether the current moment
 * falls inside the campaign window or the longer receive window. "Now" is estimated from the
 * server timestamp taken at parse time plus the elapsed realtimeSinceStartup, so changes to the
 * device clock do not shift it. An instance that has no period info reports false for both checks.
 */
using System;
using LitJson;
using UnityEngine;

namespace Wizard.Lottery{
	/// <summary>
	/// ロードデータクラス
	/// </summary>
	public class LotteryLoadTaskData
	{
		private bool IsEnable { get; set; }
		private DateTime StartTime { get; set; }
		private DateTime EndTime { get; set; }
		private DateTime CloseTime { get; set; }
		private int ReceiveServerTime { get; set; }
		private double ReceiveSinceStartUpTime { get; set; }

		public bool IsExistReward{ get; private set; }//has_reward

		/// <summary>
		/// JsonDataからオブジェクトに解析する
		/// </summary>
		/// <param name="json">Json data.</param>
		public static LotteryLoadTaskData Parse(JsonData json)
		{
			LotteryLoadTaskData taskData = new LotteryLoadTaskData();
			//タスク期間情報
			if(json["data"].Keys.Contains("lottery_period_info")){
				JsonData periodInfoData = json["data"]["lottery_period_info"];
				if (periodInfoData != null) {
					DateTime start=DateTime.Parse(periodInfoData["start_time"].ToString());
					DateTime end=DateTime.Parse(periodInfoData["end_time"].ToString());
					taskData.IsEnable = true;
					taskData.StartTime = start;
					taskData.EndTime = end;
					taskData.CloseTime = DateTime.Parse(periodInfoData["close_time"].ToString());
					// The server time and startup time are captured together so their difference
					// can be added to the server time later.
					taskData.ReceiveServerTime = json["data_headers"]["servertime"].ToInt();
					taskData.ReceiveSinceStartUpTime = Time.realtimeSinceStartup;
					taskData.IsExistReward = periodInfoData["has_reward"].ToBoolean();//ロード処理中でmissiondata関係が初期化されていないので初期化されたものを扱うべし
				} else {
					//periodinfoがnullならばキャンペーン期間が開催終了している
					taskData.IsEnable = false;
				}
			}else{
				taskData.IsEnable = false;
			}

			return taskData;
		}

		public bool IsCampaignTimeNow()
		{
			return this.IsTimeEnablePeriod (this.StartTime, this.EndTime);
		}

		public bool IsReceiveTimeNow()
		{
			return this.IsTimeEnablePeriod (this.StartTime, this.CloseTime);
		}

		private bool IsTimeEnablePeriod(DateTime start, DateTime end) {
			//開催期間が先に降られていない場合
			if (!IsEnable) {
				return false;
			}

			//Flash時とはタイムゾーンが変わる場合があるのでstartupの経過時間を補正してその時間を使用する
			double startTime = ConvertTime.DateTimeToUnixTime(start);//受け取り開始時刻
			double endTime = ConvertTime.DateTimeToUnixTime(end);//受け取り終了時刻
			// For example, with servertime 1000 captured at startup 50s, a call at startup 80s
			// gives nowTime 1030.
			double nowTime = ReceiveServerTime + Time.realtimeSinceStartup - ReceiveSinceStartUpTime;//今の時刻を取得する
			// The window is half-open: it includes the start second and excludes the end second.
			if (nowTime < startTime || nowTime  >= endTime) {
				//ほぉど内に無いならば、無効化する
				return false;
			}
			//ほど内ならば、完了
			return true;

		}
	}
}
