using System.Collections.Generic;
using LitJson;

namespace Wizard.Scripts.Network.Data.TaskData.Arena
{
	public partial class FinishDetail
	{
		/// <summary>The rewards for winning the arena match ("reward_list" of the finish answer).</summary>
		public List<ReceivedReward> _victoryRewards = new List<ReceivedReward>();

		public void ReadVictoryRewards(JsonData data)
		{
			_victoryRewards.Clear();
			JsonData list;
			if (data != null && data.IsObject && data.TryGetValue("reward_list", out list) && list != null && list.IsArray)
			{
				for (int i = 0; i < list.Count; i++)
				{
					_victoryRewards.Add(new ReceivedReward(list[i]));
				}
			}
		}
	}
}
