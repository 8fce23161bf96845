using System.Collections.Generic;
using LitJson;
using Wizard.Scripts.Network.Data.TableData;

namespace Wizard.Scripts.Network.Data.TaskData
{
	/// <summary>
	/// The item acquisition history as item_acquire_history/info sends it, newest first as sent.
	/// </summary>
	public class ItemAcquireHistoryInfo
	{
		public List<ItemAcquireHistory> Histories { get; private set; } = new List<ItemAcquireHistory>();

		public ItemAcquireHistoryInfo()
		{
		}

		public ItemAcquireHistoryInfo(JsonData histories)
		{
			if (histories == null || !histories.IsArray)
			{
				return;
			}
			for (int i = 0; i < histories.Count; i++)
			{
				Histories.Add(new ItemAcquireHistory(histories[i]));
			}
		}
	}
}
