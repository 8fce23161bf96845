/*
 * Collects prefab path strings for several dialog layouts in one place; four are constants and one
 * is a static readonly field.
 */
namespace Wizard
{
	public static class ResourcesLoadPathDefine
	{
		public const string REWARD_RECEIVE_DIALOG = "UI/layoutParts/StoryRewardPanel";
		public const string CARD_DETAIL_DIALOG = "UI/CardDetail";
		public const string CARD_LIST_DIALOG = "UI/UICardList";
		public const string STAGE_SELECT_DIALOG = "UI/DeckList/StageSelect";
		public static readonly string DECK_SELECTIION_CONFIRM_DIALOG = "UI/DeckList/DeckDecision";
	}
}
