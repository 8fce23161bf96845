namespace Wizard
{
	/// <summary>
	/// Which AI files an enemy needs loaded: its deck, its play style and its emotes.
	/// </summary>
	public class AICsvLoadingInfo
	{
		public int DeckId { get; private set; }
		public int StyleId { get; private set; }
		public int EmoteId { get; private set; }

		public AICsvLoadingInfo(int deckId, int styleId, int emoteId = 0)
		{
			DeckId = deckId;
			StyleId = styleId;
			EmoteId = emoteId;
		}
	}
}
