/*
 * Story entrance kinds, adding AllStory to the API kinds; an unset field reads None.
 */
namespace Wizard.Story
{
    public enum StoryEntranceType
    {
        None,
        MainStory,       // メインストーリー
        LimitedStory,    // 期間限定ストーリー
        EventStory,      // イベントストーリー
        AllStory,        // 全ストーリー
    }
}
