/*
 * Approves a friend application by its apply id and collects any rewards that come back. Parse
 * turns the rewards array into ReceivedReward entries and applies reward_list to the player's
 * owned goods; both keys are optional.
 */
using LitJson;
using System;
using System.Collections.Generic;

namespace Wizard
{
	public class FriendApplyApproveTask : BaseTask
	{
		public class FriendApplyApproveTaskParam : BaseParam
		{
			public int apply_id;
		}

		/// <summary>
		/// Stays null when the response has no rewards key or an empty data object.
		/// </summary>
		public List<ReceivedReward> RewardList
		{
			get;
			private set;
		}

		public FriendApplyApproveTask()
		{
			type = ApiType.Type.FriendApplyApprove;
		}

		public void SetParameter(int apply_id)
		{
			FriendApplyApproveTaskParam friendApplyApproveTaskParam = new FriendApplyApproveTaskParam();
			friendApplyApproveTaskParam.apply_id = apply_id;
			Params = friendApplyApproveTaskParam;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ReturnCodeDef.Success)
			{
				return result;
			}
			JsonData jsonData = ResponseData["data"];
			// An empty data object skips both reward steps and returns the success code.
			if (jsonData.Count <= 0)
			{
				return result;
			}
			if (jsonData.Keys.Contains("rewards"))
			{
				RewardList = new List<ReceivedReward>();
				foreach (JsonData rewardJson in jsonData["rewards"])
				{
					RewardList.Add(new ReceivedReward(rewardJson["reward_type"].ToInt(), rewardJson["reward_detail_id"].ToLong(), rewardJson["reward_number"].ToInt()));
				}
			}
			if (jsonData.Keys.Contains("reward_list"))
			{
				PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(ResponseData["data"]["reward_list"]);
			}
			return result;
		}
	}
}
