/*
 * Claims all crossover rank rewards at once; on success each element of "total_receive_count_list"
 * becomes a ReceivedReward in ReceivedRewardList, and held goods are refreshed from "reward_list".
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	public class CrossoverReceiveAllRankRewardsTask : BaseTask
	{
		public List<ReceivedReward> ReceivedRewardList
		{
			get;
			private set;
		}

		public CrossoverReceiveAllRankRewardsTask()
		{
			type = ApiType.Type.CrossoverReceiveAllRankRewards;
		}

		protected override int Parse()
		{
			int returnCode = base.Parse();
			if (returnCode != ReturnCodeDef.Success)
			{
				return returnCode;
			}

			var data = ResponseData[data_str];

			// Still null after a failed return code; an empty list array gives an empty list.
			this.ReceivedRewardList = new List<ReceivedReward>();
			var _rewards = data["total_receive_count_list"];
			for (int i = 0; i < _rewards.Count; i++)
			{
				ReceivedRewardList.Add(new ReceivedReward(_rewards[i]));
			}

			PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(data["reward_list"]);

			return returnCode;
		}
	}
}
