using LitJson;

namespace Wizard
{
	/// <summary>
	/// The sealed mode as the home shows it (the home's "sealed_info"): the entry costs and whether
	/// the player is in a run.
	/// </summary>
	public class SealedMyPageResponseData
	{
		public class SealedEntryData : ArenaEntryDataBase
		{
		}

		public SealedEntryData EntryData { get; private set; }

		/// <summary>From {is_join, crystal_cost, rupy_cost, ticket_cost, sales_period_info}; null gives no run and no costs.</summary>
		public SealedMyPageResponseData(JsonData data)
		{
			EntryData = new SealedEntryData();
			if (data == null)
			{
				return;
			}
			EntryData.isJoin = data.GetValueOrDefault("is_join", false);
			EntryData.crystalCost = data.GetValueOrDefault("crystal_cost", 0);
			EntryData.rupyCost = data.GetValueOrDefault("rupy_cost", 0);
			EntryData.ticketCost = data.GetValueOrDefault("ticket_cost", 0);
			JsonData value;
			if (data.TryGetValue("sales_period_info", out value))
			{
				EntryData.ExpirtyInfo = new ShopExpirtyInfo(value);
			}
		}
	}
}
