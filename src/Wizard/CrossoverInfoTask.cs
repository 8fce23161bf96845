/*
 * Loads crossover reward info. Parse reads the optional schedule into BeginTime and EndTime,
 * builds RewardInfoList from reward_info.rewards, and takes the current and maximum battle points.
 * It then reads optional announce ids and hands the whole data object to
 * Data.Crossover.ParseRankData.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// クロス報酬情報API
	/// </summary>
	public class CrossoverInfoTask : BaseTask
	{
		public DateTime BeginTime
		{
			get;
			private set;
		}
		
		public DateTime EndTime
		{
			get;
			private set;
		}
		
		public List<CrossoverRewardInfo> RewardInfoList
		{
			get;
			private set;
		}

		public int CurrentBP
		{
			get;
			private set;
		}

		public int MaxBP
		{
			get;
			private set;
		}

		public string DetailAnnounceId
		{
			get;
			private set;
		}

		public string RestrictedCardAnnounceId
		{
			get;
			private set;
		}

		public CrossoverInfoTask()
		{
			type = ApiType.Type.CrossoverInfo;
		}
		
		protected override int Parse()
		{
			int returnCode = base.Parse();
			if (returnCode != ReturnCodeDef.Success)
			{
				return returnCode;
			}
			
			var data = ResponseData[data_str];
			
			JsonData _schedule;
			// Without a "schedule" key both times keep their earlier values, DateTime.MinValue on
			// a fresh task.
			if (data.TryGetValue("schedule", out _schedule))
			{
				BeginTime = DateTime.Parse(_schedule["begin_time"].ToString());
				EndTime = DateTime.Parse(_schedule["end_time"].ToString());
			}

			var _reward_info = data["reward_info"];

			// Rebuilt on each successful parse, with one entry per element of reward_info.rewards.
			RewardInfoList = new List<CrossoverRewardInfo>();
			var _rewards = _reward_info["rewards"];
			for (int i = 0; i < _rewards.Count; i++)
			{
				RewardInfoList.Add(new CrossoverRewardInfo(_rewards[i]));
			}
			
			// Current battle points come from the user section, while the maximum comes from
			// reward_info.
			this.CurrentBP = data["user"]["battle_point"].ToInt();
			this.MaxBP = _reward_info["reward_max_bp"].ToInt();

			// A missing announce id becomes an empty string rather than null.
			this.DetailAnnounceId = data.GetValueOrDefault("detail_announce_id", string.Empty);
			this.RestrictedCardAnnounceId = data.GetValueOrDefault("restricted_card_announce_id", string.Empty);

			// Rank data goes into the shared Crossover state, not onto this task.
			Data.Crossover.ParseRankData(data);

			return returnCode;
		}
	}
}
