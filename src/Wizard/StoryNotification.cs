using LitJson;

namespace Wizard
{
    /// <summary>
    /// What the home answer tells about the story: a ribbon on the story panel (new story content)
    /// and a badge (something in the story not yet seen).
    /// </summary>
    public class StoryNotification
    {
        public bool IsDisplayRibbon { get; private set; }

        public bool IsDisplayBadge { get; private set; }

        /// <summary>Reads data.story_notification of a home answer; a missing entry shows neither.</summary>
        public void SetStoryNotification(JsonData responseData)
        {
            JsonData data = responseData["data"];
            JsonData notification;
            if (!data.TryGetValue("story_notification", out notification) || notification == null || !notification.IsObject)
            {
                IsDisplayRibbon = false;
                IsDisplayBadge = false;
                return;
            }
            IsDisplayRibbon = notification.ContainsKey("is_display_ribbon") && notification["is_display_ribbon"].ToBoolean();
            IsDisplayBadge = notification.ContainsKey("is_display_badge") && notification["is_display_badge"].ToBoolean();
        }
    }
}
