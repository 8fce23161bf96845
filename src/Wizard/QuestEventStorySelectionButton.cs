/*
 * Shows the event story entry in the quest selection list: chapter progress, the points needed for
 * the next chapter and an outlined title. Initialize stores the EventStoryQuestInfo in _buttonData
 * and fills the labels and texture at once; SelectChara and OnDecideButtonClick read that field
 * later. A decide press fetches the story sections on a coroutine, then selects the section and
 * opens the chapter selection view.
 */
using System.Collections;
using Cute;
using UnityEngine;
using Wizard.Story;

namespace Wizard
{
    using static Cute.Toolbox;
    public class QuestEventStorySelectionButton : QuestSelectionButtonBase
    {
        [SerializeField]
        UITexture _texture;
        
        [SerializeField]
        UIButton _button;

        [SerializeField]
        UILabel _eventStoryNameLabel;

        [SerializeField]
        UILabel _clearLabel;
        
        [SerializeField]
        UILabel _releasedChapterLabel;

        [SerializeField]
        UILabel _nextChapterTextLabelLabel;
        
        [SerializeField]
        UILabel _pointLabel;
        
        [SerializeField]
        GameObject _questButtonRoot;
        
        [SerializeField]
        UILabel _eventStoryLabel;

        EventStoryQuestInfo _buttonData;

        public const string EVENT_STORY_TEXTURE_NAME = "event_story";
        private const string EVENT_STORY_TITLE_COLOR = "#912900ff";

        public override void Initialize(QuestSelectionButtonData data, bool isOpenExtra, bool isLastDay, 
            System.Action onClick = null)
        {
            _buttonData = data.EventStoryData;
            InitializeEventStory(_buttonData, onClick);
        }

        private void InitializeEventStory(EventStoryQuestInfo eventStoryInfo, System.Action onClick = null)
        {
            if (onClick != null)
            {
                UIEventListener.Get(_button.gameObject).onClick = delegate { onClick(); };
            }
            // SetReleasedChapterLabel must run first, because SetLabelText may overwrite and
            // resize the same label when no further points are needed.
            SetReleasedChapterLabel(eventStoryInfo);
            SetLabelText(eventStoryInfo);
            SetTexture(EVENT_STORY_TEXTURE_NAME);
        }

        private void SetReleasedChapterLabel(EventStoryQuestInfo data)
        {
            // The released chapter and clear labels are exclusive: exactly one is active. For
            // example, 2 unlocked of 5 chapters passes "2" and "5" into the Quest_0048 format.
            var isNotAllFinished = !data.IsAllFinish;
            _releasedChapterLabel.gameObject.SetActive(isNotAllFinished);
            if (isNotAllFinished)
            {
                _releasedChapterLabel.text = Data.SystemText.Get(
                    "Quest_0048", data.UnlockChapterNum.ToString(), data.ChapterTotalNum.ToString());
            }
            
            _clearLabel.gameObject.SetActive(!isNotAllFinished);
        }

        private void SetLabelText(EventStoryQuestInfo data)
        {
            // A zero unlock point hides the point and next-chapter labels and widens the released
            // chapter label to 340x28 with other text; it does not reactivate that label, so it
            // stays hidden when all chapters are finished.
            if (data.NextChapterUnlockPoint == 0)
            {
                _nextChapterTextLabelLabel.gameObject.SetActive(false);
                _pointLabel.gameObject.SetActive(false);
                _releasedChapterLabel.SetDimensions(340, 28);
                _releasedChapterLabel.text = Data.SystemText.Get("Quest_0051");
            }
            else
            {
                _pointLabel.text = Data.SystemText.Get("Quest_0050", data.NextChapterUnlockPoint.ToString());
            }
            
            _eventStoryNameLabel.text = Data.SystemText.Get("Quest_0047");
            _eventStoryNameLabel.effectStyle = LabelDefine.OUTLINE_STYLE_CLASS_NAME;
            _eventStoryNameLabel.effectDistance = LabelDefine.OUTLINE_DISTANCE_CLASS_NAME;
            
            // The constant is an RGBA hex string, so the parsed colour is used directly for the
            // outline.
            ColorUtility.TryParseHtmlString(EVENT_STORY_TITLE_COLOR, out var color);
            _eventStoryNameLabel.effectColor = color;
            
            _nextChapterTextLabelLabel.text = Data.SystemText.Get("Quest_0049");

            _eventStoryLabel.text = Data.SystemText.Get("Quest_0053");
        }

        protected override void SetTexture(string textureId)
        {
            var assetPath = ResourcesManager.GetAssetTypePath(
                textureId,
                ResourcesManager.AssetLoadPathType.ClassCharaWideThumbnail);

            _texture.mainTexture = ResourcesManager.LoadObject<Texture>(assetPath);
        }
        
        protected override void SetButtonRootToGrey(bool isGrey)
        {
            UIManager.SetObjectToGrey(_questButtonRoot.gameObject, isGrey);
        }
        
        public override void SelectChara()
        {
            _questSelectionPage.SelectEventStoryButton(_buttonData);
        }

        public override void OnDecideButtonClick()
        {
            var dataManager = GameMgr.GetIns().GetDataMgr();
            dataManager.SetQuestBattleData(null);
            // Runs on the UIManager instance rather than this button, so the flow is not tied to
            // this component's lifetime.
            UIManager.GetInstance().StartCoroutine(ChangeChapterSelectionViewCoroutine(_buttonData.SectionId));
        }

        IEnumerator ChangeChapterSelectionViewCoroutine(int sectionId)
        {
            // The shared SelectedStoryInfo is published before the section request. The section id
            // is set only once sections are loaded, and the scene change reads its view from that
            // same object.
            var selectedStoryInfo = new SelectedStoryInfo(StoryEntranceType.EventStory);
            Data.SelectedStoryInfo = selectedStoryInfo;
            yield return StorySectionTaskCoroutine(selectedStoryInfo);
            selectedStoryInfo.SetSection(sectionId);
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS);
            UIManager.GetInstance().ChangeViewScene(selectedStoryInfo.ChapterSelectionView);
        }

        /// <summary>
        /// Waits on Connect, then polls every frame until the task reports success, so the caller
        /// resumes only after a successful result.
        /// </summary>
        static IEnumerator StorySectionTaskCoroutine(SelectedStoryInfo storyInfo)
        {
            var task = new StorySectionTask(storyInfo);
            yield return NetworkManager.Connect(task);
            while (!task.IsResultSuccess)
            {
                yield return null;
            }
        }
    }
}
