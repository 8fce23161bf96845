/*
 * Claims one crossover rank reward by id; on success each element of "total_receive_count_list"
 * becomes a ReceivedReward, and held goods are refreshed from "reward_list".
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	public class CrossoverReceiveRankRewardTask : BaseTask
	{
		public List<ReceivedReward> ReceivedRewardList
		{
			get;
			private set;
		}

		public CrossoverReceiveRankRewardTask()
		{
			type = ApiType.Type.CrossoverReceiveRankReward;
		}

		public void SetParameter(int rewardId)
		{
			// The id goes out as reward_id; each call replaces any earlier Params.
			var paradata = new QuestRewardReceiveTaskParam() { reward_id = rewardId };
			Params = paradata;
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
			ReceivedRewardList = new List<ReceivedReward>();
			var _rewards = data["total_receive_count_list"];
			for (int i = 0; i < _rewards.Count; i++)
			{
				ReceivedRewardList.Add(new ReceivedReward(_rewards[i]));
			}

			PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(data["reward_list"]);
			return returnCode;
		}

		/// <summary>
		/// Private, so only this task's SetParameter builds it.
		/// </summary>
		private class QuestRewardReceiveTaskParam : BaseParam
		{
			public int reward_id;
		}
	}
}
