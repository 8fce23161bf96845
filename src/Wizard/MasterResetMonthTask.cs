/*
 * When Data.Load.data._masterResetNextTime has passed by server time, the MasterReset coroutine
 * sends one request. Parse then replaces that stored time with the end of the returned ranking
 * period or clears it, and that stored time is the only state the checks share.
 */
using System;
using System.Collections;
using LitJson;
using static Cute.Toolbox;

namespace Wizard
{
	/// <summary>
	/// マスターポイントの月替わり (rank_battle/get_latest_master_point)。
	/// 前回の応答が示したリセット時刻 (Data.Load.data._masterResetNextTime) をサーバー時刻が過ぎていたら、
	/// 最新の集計期間を取り直して次のリセット時刻にする。過ぎていなければ通信しない。
	/// </summary>
	public class MasterResetMonthTask : BaseTask
	{
		public MasterResetMonthTask()
		{
			type = ApiType.Type.MasterResetMonth;
		}

		/// <summary>リセット時刻を過ぎていれば取り直す (コルーチン)</summary>
		public static IEnumerator MasterReset()
		{
			if (!IsResetTimePassed())
			{
				yield break;
			}
			MasterResetMonthTask task = new MasterResetMonthTask();
			yield return NetworkManager.Connect(task, null, null, null);
		}

		private static bool IsResetTimePassed()
		{
			DateTime next = Data.Load.data._masterResetNextTime;
			// MinValue means no reset time is known, and a ServerTime of zero or less means server
			// time is not yet known; either way nothing is sent.
			if (next == DateTime.MinValue || ServerTime <= 0)
			{
				return false;
			}
			// Both sides are in Unix time, and an equal value counts as passed: if next converts
			// to 1000 and ServerTime is 1000, the request is sent.
			return ConvertTime.DateTimeToUnixTime(next) <= ServerTime;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != (int)Result.Success)
			{
				return result;
			}
			JsonData data = ResponseData[data_str];
			JsonData period;
			if (data != null && data.TryGetValue("master_point_ranking_period", out period) && period != null && period.ContainsKey("end_time"))
			{
				Data.Load.data._masterResetNextTime = DateTime.Parse(period["end_time"].ToString());
			}
			else
			{
				// 次の期間が返らなければ、もう一度問い合わせないよう時刻を忘れる (次のマイページ応答で入る)
				Data.Load.data._masterResetNextTime = DateTime.MinValue;
			}
			return result;
		}
	}
}
