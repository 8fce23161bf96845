/*
 * Story kinds used for API calls; an unset field reads None.
 */
namespace Wizard.Story
{
    public enum StoryApiType
    {
        None,
        MainStory,
        LimitedStory,
        EventStory,
    }
}
