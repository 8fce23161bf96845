namespace Wizard
{
	/// <summary>
	/// What one button of the quest selection stands for: a quest opponent, the event story, the
	/// boss rush or the secret boss. The one set is the button's kind; the others are null.
	/// </summary>
	public class QuestSelectionButtonData
	{
		public QuestOpponentData QuestData { get; private set; }
		public EventStoryQuestInfo EventStoryData { get; private set; }
		public BossRushInfo BossRushData { get; private set; }
		public SecretBossInfo SecretBossData { get; private set; }

		public QuestSelectionButtonData(QuestOpponentData questData)
		{
			QuestData = questData;
		}

		public QuestSelectionButtonData(EventStoryQuestInfo eventStoryData)
		{
			EventStoryData = eventStoryData;
		}

		public QuestSelectionButtonData(BossRushInfo bossRushData)
		{
			BossRushData = bossRushData;
		}

		public QuestSelectionButtonData(SecretBossInfo secretBossData)
		{
			SecretBossData = secretBossData;
		}
	}
}
