namespace Wizard
{
	/// <summary>
	/// The quest selection page as its buttons see it: a button hands the page what was picked
	/// (a quest opponent and its decision, the event story, the boss rush, the secret boss).
	/// </summary>
	public interface IQuestSelectionPage
	{
		void SelectCharaQuestButton(QuestOpponentData questData);

		void OnClassDecideButtonClick(QuestOpponentData questData);

		void SelectEventStoryButton(EventStoryQuestInfo eventStoryData);

		void SelectBossRushButton(BossRushInfo bossRushData);

		void SelectSecretBossButton(SecretBossInfo secretBossData);
	}
}
