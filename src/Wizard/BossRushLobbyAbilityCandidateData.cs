using LitJson;

namespace Wizard
{
	/// <summary>
	/// An ability offered after a boss is beaten, one of which the player picks: its card (the
	/// ability id), the card's name, the ability's text and whether the card is foil.
	/// </summary>
	public class BossRushLobbyAbilityCandidateData
	{
		public int AbilityId { get; private set; }
		public string CardName { get; private set; }
		public string AbilityDetail { get; private set; }
		public bool IsFoil { get; private set; }

		/// <summary>
		/// From {ability_id, card_name, ability_detail, is_foil}.
		/// </summary>
		public BossRushLobbyAbilityCandidateData(JsonData data)
		{
			AbilityId = data.GetValueOrDefault("ability_id", 0);
			CardName = data.GetValueOrDefault("card_name", string.Empty);
			AbilityDetail = data.GetValueOrDefault("ability_detail", string.Empty);
			IsFoil = data.GetValueOrDefault("is_foil", false);
		}
	}
}
