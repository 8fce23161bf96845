using LitJson;

namespace Wizard
{
	/// <summary>
	/// The deck registered for the boss rush run.
	/// </summary>
	public partial class BossRushLobbyData
	{
		public DeckData Deck { get; private set; }

		partial void ReadDeck(JsonData data)
		{
			JsonData deck;
			if (!data.TryGetValue("deck", out deck) || deck == null || !deck.IsObject)
			{
				return;
			}
			Deck = new DeckData(Data.ParseApiFormat(deck.GetValueOrDefault("deck_format", 0)), DeckAttributeType.Invalid);
			Deck.Initialize(deck);
		}
	}
}
