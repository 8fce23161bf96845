using Wizard;

/// <summary>
/// What the battle scene's change records read of the battle being started.
/// </summary>
public partial class DataMgr
{
	//! The battle is a competition's (normal or two pick).
	public bool IsCompetitionBattleType()
	{
		return m_BattleType == BattleType.Competition || m_BattleType == BattleType.CompetitionNormal || m_BattleType == BattleType.CompetitionTwoPick;
	}

	//! The deck chosen for the battle is a default (pre-built) deck.
	public bool GetSelectDefDeck()
	{
		return IsLastSelectDeckAttributeType(DeckAttributeType.DefaultDeck);
	}
}
