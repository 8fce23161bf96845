/*
 * Holds prefab references for the chapter selection screens. They are assigned in the Unity
 * inspector through serialized private fields and exposed through read-only properties, so other
 * code can read them but not replace them.
 */
using UnityEngine;

namespace Wizard.Story.ChapterSelection
{
    public class CommonPrefabContainer : MonoBehaviour
    {
        /// <summary>
        /// Each field is filled only from the inspector, and each getter returns whatever was
        /// assigned there, including null.
        /// </summary>
        [SerializeField]
        private CharaInfoPanel _charaInfoPanelPrefab;
        [SerializeField]
        private SectionInfoPanel _sectionInfoPanelPrefab;
        [SerializeField]
        private AreaSelInfo _chapterRewardPanelPrefab;
        [SerializeField]
        private StoryChapterSelectDialog _subChapterSelectionDialogPrefab;
        [SerializeField]
        private StorySummaryDialog _summaryDialogPrefab;
        [SerializeField]
        private StoryLeaderSelectSummaryDialog _summaryWithCharaSelectionDialogPrefab;

        public CharaInfoPanel CharaInfoPanelPrefab => _charaInfoPanelPrefab;
        public SectionInfoPanel SectionInfoPanelPrefab => _sectionInfoPanelPrefab;
        public AreaSelInfo ChapterRewardPanelPrefab => _chapterRewardPanelPrefab;
        public StoryChapterSelectDialog SubChapterSelectionDialogPrefab => _subChapterSelectionDialogPrefab;
        public StorySummaryDialog SummaryDialogPrefab => _summaryDialogPrefab;
        public StoryLeaderSelectSummaryDialog SummaryWithCharaSelectionDialogPrefab
            => _summaryWithCharaSelectionDialogPrefab;
    }
}
