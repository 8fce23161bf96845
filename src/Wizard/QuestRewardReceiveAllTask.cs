/*
 * Claims all quest rewards at once. On success it lists what was received from
 * total_receive_count_list and updates held goods counts from reward_list.
 */
using LitJson;
using System.Collections.Generic;
namespace Wizard
{
	/// <summary>
	/// 全報酬受け取りTask
	/// </summary>
	public class QuestRewardReceiveAllTask : BaseTask
	{
		//受け取ったプレゼントデータリスト
		public List<ReceivedReward> ReceiveRewardList { get; private set; }

		public QuestRewardReceiveAllTask()
		{
			type = ApiType.Type.QuestRewardReceiveAll;
		}

		protected override int Parse()
		{
			int result = base.Parse();

			if (result != ReturnCode.OK)
			{
				return result;
			}

			var readData = this.ResponseData["data"];

			// The list is rebuilt on each successful parse and stays null until the first one.
			ReceiveRewardList = new List<ReceivedReward>();
			JsonData reward_list_ = readData["total_receive_count_list"];

			for (int i = 0; i < reward_list_.Count; i++)
			{
				ReceiveRewardList.Add(new ReceivedReward(reward_list_[i]));
			}

			PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(this.ResponseData["data"]["reward_list"]);
			return result;
		}
	}
}
