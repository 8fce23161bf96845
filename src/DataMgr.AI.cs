using System.Collections.Generic;
using System.Linq;
using Wizard;

/// <summary>
/// DataMgr's computer opponent of the battle being set up: its AI (difficulty, logic level,
/// life, deck, play style and emotes) and the deck it plays, taken from its AI deck file, else
/// from the shipped deck master's deck of its class.
/// </summary>
public partial class DataMgr
{
	public int m_EnemyAIDifficulty = -1;
	public int m_EnemyAILogicLevel;
	public int m_EnemyAIMaxLife = 20;
	public int m_EnemyAIDeckId = -1;
	public int m_EnemyAIStyleId = -1;
	public int m_EnemyAIEmoteId = -1;
	public bool m_EnemyAIUseInnerEmote;
	public int m_EnemyAIId = -1;
	//! The AI deck files read so far.
	public AIDataLibrary m_AIDataLibrary = new AIDataLibrary();
	//! The boss skills the player takes into the battle (boss rush), as card ids.
	public List<int> m_PlayerSkillCardIds = new List<int>();

	//! The story battle's opponent: the AI of the story AI table, with its deck, against the class.
	public void SetStoryAILogicAndDeckData(int enemyClassId, int enemyAiId)
	{
		SetAILogicAndDeckData(Data.Master.StoryAISettingList, enemyClassId, enemyAiId);
	}

	//! The quest battle's opponent, from the quest AI table.
	public void SetQuestAILogicAndDeckData(int enemyClassId, int enemyAiId)
	{
		SetAILogicAndDeckData(Data.Master.QuestAISettingList, enemyClassId, enemyAiId);
	}

	private void SetAILogicAndDeckData(StoryAISettingDataSet settings, int enemyClassId, int enemyAiId)
	{
		StoryAISettingData setting = settings.GetSettingDataTable().Find(d => d.EnemyAiId == enemyAiId);
		if (setting == null)
		{
			SetCurrentEnemyDeckDataFromAIDeck(enemyClassId, m_EnemyAIDifficulty, m_EnemyAILogicLevel, m_EnemyAIMaxLife, -1, -1, -1, false, enemyAiId);
			return;
		}
		Data.Master.LoadAICsv(new AICsvLoadingInfo(setting.DeckId, setting.StyleId, setting.EmoteId), null);
		SetCurrentEnemyDeckDataFromAIDeck(enemyClassId, m_EnemyAIDifficulty, setting.LogicLevel, m_EnemyAIMaxLife, setting.DeckId, setting.StyleId, setting.EmoteId, setting.UseInnerEmote, enemyAiId);
	}

	public void SetCurrentEnemyDeckDataFromAIDeck(int classId, int difficulty, int logicLevel, int maxLife, int deckId, int styleId, int emoteId = -1, bool useInnerEmote = false, int enemyAiId = -1, List<int> playerSkillCardIds = null)
	{
		m_EnemyAIDifficulty = difficulty;
		m_EnemyAILogicLevel = logicLevel;
		m_EnemyAIMaxLife = maxLife;
		m_EnemyAIDeckId = deckId;
		m_EnemyAIStyleId = styleId;
		m_EnemyAIEmoteId = emoteId;
		m_EnemyAIUseInnerEmote = useInnerEmote;
		m_EnemyAIId = enemyAiId;
		m_PlayerSkillCardIds = playerSkillCardIds != null ? new List<int>(playerSkillCardIds) : new List<int>();

		List<int> cards = Data.Master.GetAIDeckCardIds(deckId);
		if (cards.Count == 0)
		{
			CardBasePrm.ClanType clan = CardBasePrm.GetClanType(classId);
			CardBasePrm.DeckData deck = CardBasePrm.LoadDeckMaster(CardBasePrm.LoadMaster()).Values.FirstOrDefault(d => d.Clan == clan);
			if (deck != null)
			{
				cards = deck.Cards.Select(card => card.CardId).ToList();
			}
		}
		SetCurrentEnemyDeckData(cards);
		SetDeckMaxCount(cards.Count > 0 ? cards.Count : DEFAULT_DECK_MAX_COUNT, false);
	}
}
