/// <summary>
/// A card as a network battle's data names it: its card id, its index in the battle (the
/// position that both sides agree on) and the skills attached to it, as comma-separated skill
/// counters ("12,15"); empty when none are attached.
/// </summary>
public partial class CardDataModel
{
	public int CardId { get; private set; }
	public int Index { get; private set; }
	public string AttachTarget { get; set; }

	public CardDataModel(int cardId, int index)
	{
		CardId = cardId;
		Index = index;
		AttachTarget = string.Empty;
	}
}
