using System.Collections.Generic;
using LitJson;

namespace Wizard.Scripts.Network.Data.TaskData.Arena
{
	public partial class FinishDetail
	{
		/// <summary>The rewards for winning the arena match ("reward_list" of the finish answer).</summary>
		public List<ReceivedReward> _victoryRewards = new List<ReceivedReward>();
	}
}
