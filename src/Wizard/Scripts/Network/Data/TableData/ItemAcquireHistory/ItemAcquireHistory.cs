using System;
using LitJson;

namespace Wizard.Scripts.Network.Data.TableData
{
	/// <summary>
	/// One line of the item acquisition history: what was got, how many, why and when.
	/// </summary>
	public class ItemAcquireHistory
	{
		public int RewardType { get; private set; }
		public long RewardDetailId { get; private set; }
		public int Number { get; private set; }
		public string Message { get; private set; }
		public DateTime AcquiredTime { get; private set; }

		public ItemAcquireHistory(JsonData data)
		{
			RewardType = data.GetValueOrDefault("reward_type", 0);
			RewardDetailId = data.GetValueOrDefault("reward_detail_id", 0L);
			Number = data.GetValueOrDefault("number", 0);
			Message = data.GetValueOrDefault("message", string.Empty);
			DateTime time;
			AcquiredTime = DateTime.TryParse(data.GetValueOrDefault("create_time", string.Empty), out time) ? time : DateTime.MinValue;
		}
	}
}
