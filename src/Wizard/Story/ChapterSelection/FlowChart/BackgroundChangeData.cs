/*
 * Holds the data for one background switch: the stories it applies to, the background id to switch
 * to, and the effect and sound played when it changes.
 */
using System.Collections.Generic;

namespace Wizard.Story.ChapterSelection.FlowChart
{
    public class BackgroundChangeData
    {
        /// <summary>
        /// A plain public field, so unlike the get-only properties below it can be reassigned after
        /// construction.
        /// </summary>
        public IReadOnlyList<int> StoryIds;
        public int BackgroundId { get; }
        public string ChangeEffectId { get; }
        public Se.TYPE ChangeSe { get; }

        public BackgroundChangeData(
            IReadOnlyList<int> storyIds,
            int backgroundId,
            string changeEffectId,
            Se.TYPE changeSe)
        {
            StoryIds = storyIds;
            BackgroundId = backgroundId;
            ChangeEffectId = changeEffectId;
            ChangeSe = changeSe;
        }
    }
}
