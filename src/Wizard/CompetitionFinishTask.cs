/*
 * Closes out a competition run: on success Parse turns each element of the rewards array into a
 * ReceivedReward in RewardList, then refreshes held goods counts from "reward_list".
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// コンペ大会終了API
	/// </summary>
	public class CompetitionFinishTask : BaseTask
	{
		public List<ReceivedReward> RewardList
		{
			get;
			private set;
		}

		public CompetitionFinishTask()
		{
			type = ApiType.Type.CompetitionFinish;
		}

		protected override int Parse()
		{
			int returnCode = base.Parse();
			if (returnCode != ReturnCodeDef.Success)
			{
				return returnCode;
			}
			
			JsonData data = ResponseData[data_str];

			// Still null after a failed return code; a zero-length rewards array leaves it empty.
			RewardList = new List<ReceivedReward>();
			for (int i = 0; i < data[rewards_str].Count; i++)
			{
				var reward = new ReceivedReward(data[rewards_str][i]);
				RewardList.Add(reward);
			}

			PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(data["reward_list"]);

			return returnCode;
		}
	}
}
