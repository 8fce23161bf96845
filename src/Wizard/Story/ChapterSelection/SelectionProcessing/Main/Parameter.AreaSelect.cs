using UnityEngine;

namespace Wizard.Story.ChapterSelection.SelectionProcessing.Main
{
    public partial class Parameter
    {
        /// <summary>
        /// The parameter the area select screen makes: no selection is unlocked there, and
        /// chapterRecordIndex is the played chapter to replay (null for a new chapter).
        /// </summary>
        public Parameter(MonoBehaviour coroutineObject, CommonPrefabContainer commonPrefabContainer, ScenarioSummary scenarioSummary, SelectedStoryInfo selectedStoryInfo, StoryChapterData chapterData, int releasedChapterNum, int? chapterRecordIndex)
            : this(coroutineObject, commonPrefabContainer, scenarioSummary, selectedStoryInfo, chapterData, releasedChapterNum, new string[0], chapterRecordIndex)
        {
        }
    }
}
