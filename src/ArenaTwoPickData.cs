using LitJson;

/// <summary>
/// The two-pick arena as the home shows it: the entry costs in crystals, rupies and tickets,
/// whether the player is in a run, and the challenge held now.
/// </summary>
public class ArenaTwoPickData : ArenaEntryDataBase
{
	public ChallengeData ChallengeData { get; private set; }

	public ArenaTwoPickData()
	{
		ChallengeData = new ChallengeData();
	}

	/// <summary>
	/// From {is_join, crystal_cost, rupy_cost, ticket_cost, sales_period_info, challenge}.
	/// </summary>
	public ArenaTwoPickData(JsonData data) : this()
	{
		if (data == null || !data.IsObject)
		{
			return;
		}
		isJoin = data.GetValueOrDefault("is_join", false);
		crystalCost = data.GetValueOrDefault("crystal_cost", 0);
		rupyCost = data.GetValueOrDefault("rupy_cost", 0);
		ticketCost = data.GetValueOrDefault("ticket_cost", 0);
		JsonData value;
		if (data.TryGetValue("sales_period_info", out value))
		{
			ExpirtyInfo = new Wizard.ShopExpirtyInfo(value);
		}
		if (data.TryGetValue("challenge", out value))
		{
			ChallengeData = new ChallengeData(value);
		}
	}
}
