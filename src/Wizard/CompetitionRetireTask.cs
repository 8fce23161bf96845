/*
 * Gives up a competition run; on success each reward in the optional rewards array goes into
 * RewardList, and held goods are refreshed from "reward_list".
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// コンペ大会諦めたAPI
	/// </summary>
	public class CompetitionRetireTask : BaseTask
	{
		public List<ReceivedReward> RewardList
		{
			get;
			private set;
		}

		public CompetitionRetireTask()
		{
			type = ApiType.Type.CompetitionRetire;
		}

		protected override int Parse()
		{
			int returnCode = base.Parse();
			if (returnCode != ReturnCodeDef.Success)
			{
				return returnCode;
			}

			JsonData data = ResponseData[data_str];

			// RewardList is empty, not null, when the response has no rewards key.
			RewardList = new List<ReceivedReward>();

			JsonData _rewards;
			if (data.TryGetValue(rewards_str, out _rewards))
			{
				for (int i = 0; i < _rewards.Count; i++)
				{
					var reward = new ReceivedReward(_rewards[i]);
					RewardList.Add(reward);
				}
	
				// Goods are refreshed only when a rewards key was found.
				PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(data["reward_list"]);
			}


			return returnCode;
		}
	}
}
