using LitJson;

namespace Wizard
{
    /// <summary>
    /// The badges that answers besides the home's carry along (recovery, quest finish, room
    /// recovery): friend requests, the story, the practice puzzles. What an answer leaves out
    /// keeps its state.
    /// </summary>
    public partial class MyPageNotifications
    {
        public void ParseBadgeInfos(JsonData response)
        {
            JsonData detail;
            if (response == null || !response.IsObject || !response.TryGetValue("data", out detail) || detail == null || !detail.IsObject)
            {
                return;
            }
            data.ReceiveFriendApplyCount = detail.GetValueOrDefault("receive_friend_apply_count", data.ReceiveFriendApplyCount);
            if (detail.ContainsKey("story_notification"))
            {
                data.StoryNotification.SetStoryNotification(response);
            }
            JsonData puzzle;
            if (detail.TryGetValue("basic_puzzle", out puzzle) && puzzle != null && puzzle.IsObject)
            {
                data.IsPracticePuzzleBadgeEnable = puzzle.GetValueOrDefault("is_display_badge", data.IsPracticePuzzleBadgeEnable);
            }
        }
    }
}
