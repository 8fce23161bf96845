/*
 * Fetches the challenge history and, only after the base parse reports success, copies the season
 * name, localized start and end times, win count and reward steps from the response's data object
 * into read-only properties. On any other return code the properties keep whatever values they had
 * before.
 */
using System;

namespace Wizard
{
	/// <summary>
	/// 挑戦者履歴情報のタスク
	/// </summary>
	public class ChallangeHistoryInfoTask : BaseTask
	{
		/// <summary>
		/// シーズン名
		/// </summary>
		public string ChallangeName { get; private set; }
		/// <summary>
		/// 開始時間
		/// </summary>
		public string BeginTime { get; private set; }
		/// <summary>
		/// 終了時間
		/// </summary>
		public string EndTime { get; private set; }
		
		/// <summary>
		/// 達成数
		/// </summary>
		public int TwoPickWinCount { get; private set; }
		
		/// <summary>
		/// 達成数
		/// </summary>
		public int MaxWinCount { get; private set; }
		
		/// <summary>
		/// 報酬段階
		/// </summary>
		public int[] RewardStep { get; private set; }
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ChallangeHistoryInfoTask()
		{
			this.type = ApiType.Type.ChallangeHistory;
		}
		
		/// <summary>
		/// サーバーからのレスポンスをパースする
		/// </summary>
		/// <returns>パース結果(正常か)</returns>
		protected override int Parse()
		{
			var ret = base.Parse();
			if (ret != ReturnCodeDef.Success)
			{
				return ret;
			}
			
			var info = ResponseData["data"];
			
			ChallangeName = info["challenge_name"].ToString();
			BeginTime     = ConvertTime.ToLocal(DateTime.Parse(info["begin_time"].ToString()), ConvertTime.FORMAT.TIME_DATE_LONG).ToString();
			EndTime       = info["end_time"].ToString();
			
			DateTime endTime;
			// Unlike the start time, an end time that does not parse as a date is kept as the raw
			// server text instead of being converted to local time.
			if (DateTime.TryParse(EndTime, out endTime))
			{
				EndTime = ConvertTime.ToLocal(endTime, ConvertTime.FORMAT.TIME_DATE_LONG);
			}
			
			TwoPickWinCount = info["two_pick_all_win_count"].ToInt();
			
			var reward = info["reward_step_info"];
			MaxWinCount = reward["max_reward_step"].ToInt();
			var rewardStepList = reward["reward_step_list"];
			// The array length follows the server list, so an empty reward_step_list gives an
			// empty array, not null.
			RewardStep = new int[rewardStepList.Count];
			for (var i = 0; i < rewardStepList.Count; i++)
			{
				RewardStep[i] = rewardStepList[i].ToInt();
			}
			
			return ret;
		}
	}
}
