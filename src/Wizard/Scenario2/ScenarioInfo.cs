/*
 * Takes a snapshot of the selected story for the scenario player. It derives the scenario id
 * through ScenarioIdUtility and copies the story fields it needs into properties that are assigned
 * only in the constructor.
 */
using System.Collections.Generic;

namespace Wizard.Scenario2
{
    public class ScenarioInfo
    {
        public string ScenarioId { get; }
        public int SectionId { get; }
        public int? SectionClassId { get; }
        public int? ChapterClassId { get; }
        public string ChapterId { get; }
        public int? SubChapterId { get; }
        public bool IsFirstHalf { get; }
        public bool IsSecondHalf { get; }
        public bool IsTutorialCategory { get; }
        public bool IsTutorial { get; }
        public string RouteName { get; }
        public IReadOnlyList<string> UnlockedChaptersByChoice { get; }
        public bool IsReleasedAnotherEnding { get; }
        public ScenarioOption Option { get; }
        /// <summary>
        /// Its setter is private, and only the constructor assigns it.
        /// </summary>
        public ScenarioTemporaryVoice.DownloadInfo TemporaryVoiceDownlaodInfo { get; private set; }

        public ScenarioInfo(Story.SelectedStoryInfo storyInfo)
        {
            // The id is built from section, chapter class, chapter, sub chapter and part; the part
            // itself is not kept as a property.
            ScenarioId = ScenarioIdUtility.ToScenarioId(
                storyInfo.SectionId,
                storyInfo.ChapterClassId,
                storyInfo.ChapterId,
                storyInfo.SubChapterId,
                storyInfo.Part);

            SectionId = storyInfo.SectionId;
            SectionClassId = storyInfo.SectionClassId;
            ChapterClassId = storyInfo.ChapterClassId;
            ChapterId = storyInfo.ChapterId;
            SubChapterId = storyInfo.SubChapterId;
            IsFirstHalf = storyInfo.IsFirstHalf;
            IsSecondHalf = storyInfo.IsSecondHalf;
            IsTutorialCategory = storyInfo.IsTutorialCategory;
            IsTutorial = storyInfo.IsTutorial;
            RouteName = storyInfo.RouteName;
            // This property has a different name from the story field it comes from,
            // UnlockedSelections.
            UnlockedChaptersByChoice = storyInfo.UnlockedSelections;
            IsReleasedAnotherEnding = storyInfo.IsReleasedAnotherEnding;
            Option = storyInfo.Option;
            TemporaryVoiceDownlaodInfo = storyInfo.TemporaryVoiceDownloadInfo;
        }
    }
}
