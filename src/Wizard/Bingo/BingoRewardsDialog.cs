/*
 * Builds the bingo rewards dialog, which has five tab buttons, each listing the line rewards
 * stored in the bingo data for one sheet index. Create wraps an instantiated prefab in a
 * DialogBase and attaches a ResourceHandler whose assets are unloaded when the dialog closes. It
 * then calls Initialize, which picks the starting tab from the sheet number and relabels and
 * rewires each button. Choosing a tab goes through OnPushTabButton and UpdateMissionView.
 * ChangeTab then rebuilds the grid from the reward list for that tab index, and UpdateTabSprite
 * marks the chosen button. _bingoInfoData and _currentViewTab are the shared state read along this
 * path.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.Bingo
{
    public class BingoRewardsDialog : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Create before Initialize runs, passed to every reward panel that ChangeTab
        /// builds, and emptied with UnloadAll when the dialog closes.
        /// </summary>
        private ResourceHandler _resourceHandler;

        /// <summary>
        /// このダイアログにあるTablistのTab項目
        /// </summary>
        public enum MissionViewTab
        {
            /// <summary>
            /// The values 0 to 4 are used directly as keys into AllLineRewardsListDic, and value
            /// plus one is the number shown on each tab label, so the order here must match the
            /// data.
            /// </summary>
            First = 0,
            Second,
            Third,
            Fourth,
            AfterFifth,
        }

        #region SerializeField
        [SerializeField] private GameObject _bingoMissionItemPrefab = null;
        [SerializeField] private UIGrid _grid = null;
        [SerializeField] private UIButton _firstRewardsButton = null;
        [SerializeField] private UIButton _secondRewardsButton = null;
        [SerializeField] private UIButton _thirdRewardsButton = null;
        [SerializeField] private UIButton _fourthRewardsButton = null;
        [SerializeField] private UIButton _fifthRewardsButton = null;
        [SerializeField] private UIScrollView _scrollPanel = null;
        #endregion

        private BingoInfoTask.BingoInfoData _bingoInfoData = default;
        /// <summary>
        /// Starts as First (0), which is why the first OnPushTabButton call needs firstCall to get
        /// past the same-tab check.
        /// </summary>
        private MissionViewTab _currentViewTab = default;

        public static void Create(GameObject prefab, BingoInfoTask.BingoInfoData bingoData)
        {
            DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false, false);
            BingoRewardsDialog rewardDialog = Instantiate(prefab).GetComponent<BingoRewardsDialog>();
            // Adds a ResourceHandler to the dialog object only if it has none, so the handler can
            // be stored before any panel needs it.
            rewardDialog._resourceHandler = NGUITools.AddMissingComponent<ResourceHandler>(rewardDialog.gameObject);
            dialogBase.SetObj(rewardDialog.gameObject);
            dialogBase.SetSize(DialogBase.Size.M);
            dialogBase.SetTitleLabel(Data.SystemText.Get("Bingo_0006"));
            dialogBase.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
            // Releases everything loaded through the handler by the reward panels once the dialog
            // is closed.
            dialogBase.OnClose = () =>
            {
                rewardDialog._resourceHandler.UnloadAll();
            };

            // Runs last because ChangeTab hands _resourceHandler to the panels, and Create assigns
            // that field first.
            rewardDialog.Initialize(bingoData);
        }

        private void Initialize(BingoInfoTask.BingoInfoData bingoInfoData)
        {
            _bingoInfoData = bingoInfoData;
            // SheetNum counts from 1, so subtracting 1 gives the tab index, clamped to 0..4. For
            // example, SheetNum 3 gives Third, SheetNum 8 gives 7, which clamps to AfterFifth, and
            // SheetNum 0 gives -1, which clamps to First.
            MissionViewTab activeTab = (MissionViewTab)Mathf.Clamp(_bingoInfoData.SheetNum - 1, (int)MissionViewTab.First, (int)MissionViewTab.AfterFifth);
            // firstCall forces the view to be built even when the start tab equals the default
            // First, and it keeps the toggle sound from playing on open.
            OnPushTabButton(activeTab, true);

            // Clearing before Add keeps a repeated Initialize from stacking several click handlers
            // on one button.
            _firstRewardsButton.onClick.Clear();
            // Each label is filled with the 1-based tab number, so First shows 1 and Fourth shows
            // 4.
            _firstRewardsButton.GetComponentInChildren<UILabel>().text = string.Format(Data.SystemText.Get("Bingo_0012"), GetCurrentTabIndex(MissionViewTab.First));
            _firstRewardsButton.onClick.Add(new EventDelegate(() => OnPushTabButton(MissionViewTab.First)));

            _secondRewardsButton.onClick.Clear();
            _secondRewardsButton.GetComponentInChildren<UILabel>().text = string.Format(Data.SystemText.Get("Bingo_0012"), GetCurrentTabIndex(MissionViewTab.Second));
            _secondRewardsButton.onClick.Add(new EventDelegate(() => OnPushTabButton(MissionViewTab.Second)));

            _thirdRewardsButton.onClick.Clear();
            _thirdRewardsButton.GetComponentInChildren<UILabel>().text = string.Format(Data.SystemText.Get("Bingo_0012"), GetCurrentTabIndex(MissionViewTab.Third));
            _thirdRewardsButton.onClick.Add(new EventDelegate(() => OnPushTabButton(MissionViewTab.Third)));

            _fourthRewardsButton.onClick.Clear();
            _fourthRewardsButton.GetComponentInChildren<UILabel>().text = string.Format(Data.SystemText.Get("Bingo_0012"), GetCurrentTabIndex(MissionViewTab.Fourth));
            _fourthRewardsButton.onClick.Add(new EventDelegate(() => OnPushTabButton(MissionViewTab.Fourth)));

            _fifthRewardsButton.onClick.Clear();
            // The last tab uses its own text key, Bingo_0013, with the number 5.
            _fifthRewardsButton.GetComponentInChildren<UILabel>().text = string.Format(Data.SystemText.Get("Bingo_0013"), GetCurrentTabIndex(MissionViewTab.AfterFifth));
            _fifthRewardsButton.onClick.Add(new EventDelegate(() => OnPushTabButton(MissionViewTab.AfterFifth)));
        }

        private int GetCurrentTabIndex(MissionViewTab missionViewTab)
        {
            return (int)missionViewTab + 1;
        }

        /// <summary>
        /// タブが切り替わったときに呼ばれる
        /// </summary>
        private void OnPushTabButton(MissionViewTab viewTab, bool firstCall = false)
        {
            // Pressing the tab that is already shown does nothing, with no rebuild and no sound,
            // unless this is the initial call.
            if (_currentViewTab == viewTab && !firstCall)
            {
                return;
            }

            _currentViewTab = viewTab;

            UpdateMissionView(viewTab);
            
            // The sound plays only for user presses, not for the view built when the dialog opens.
            if (!firstCall)
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
            }
        }

        private void UpdateMissionView(MissionViewTab viewTab)
        {
            //コンテンツの切り替え
            ChangeTab(viewTab);

            //タブ画像の切り替え
            UpdateTabSprite(viewTab);
        }


        /// <summary>
        /// Only rebuilds the reward list. It doesn't change _currentViewTab or the tab sprites,
        /// which OnPushTabButton and UpdateTabSprite handle.
        /// </summary>
        public void ChangeTab(MissionViewTab viewTab)
        {
            int tabIndex = (int)viewTab;
            List<ReceivedReward> receivedRewards;
            // Expects an entry for this tab index, since the loop below reads
            // receivedRewards.Count right after the lookup.
            _bingoInfoData.AllLineRewardsListDic.TryGetValue(tabIndex, out receivedRewards);
            // Old panels are destroyed before the new ones are added, so the grid holds only the
            // selected tab's rewards.
            NGUITools.DestroyChildren(_grid.transform);
            
            for (int j = 0; j < receivedRewards.Count; j++)
            {
                // With 3 rewards, j = 0 and 1 pass true as the second argument below, and j = 2,
                // the last one, passes false.
                bool isLastPanel = (j + 1 == receivedRewards.Count);
                AchievementWindowBase appliFinishPanel = NGUITools.AddChild(_grid.gameObject, _bingoMissionItemPrefab)
                                                            .GetComponent<AchievementWindowBase>();
                appliFinishPanel.gameObject.SetActive(true);
                appliFinishPanel.SetBingoRewardDetails(receivedRewards[j], !isLastPanel, _resourceHandler);
            }
            // The grid is laid out after all children are added, and the scroll view is reset
            // after that so it measures the new content.
            _grid.Reposition();
            _scrollPanel.ResetPosition();
        }

        private void UpdateTabSprite(MissionViewTab scene)
        {
            // The chosen tab's normalSprite becomes its pressedSprite and the other four get their
            // disabledSprite, so only the selected tab looks pressed.
            switch (scene)
            {
                case MissionViewTab.First:
                    _firstRewardsButton.normalSprite = _firstRewardsButton.pressedSprite;
                    _secondRewardsButton.normalSprite = _secondRewardsButton.disabledSprite;
                    _thirdRewardsButton.normalSprite = _thirdRewardsButton.disabledSprite;
                    _fourthRewardsButton.normalSprite = _fourthRewardsButton.disabledSprite;
                    _fifthRewardsButton.normalSprite = _fifthRewardsButton.disabledSprite;
                    break;
                case MissionViewTab.Second:
                    _firstRewardsButton.normalSprite = _firstRewardsButton.disabledSprite;
                    _secondRewardsButton.normalSprite = _secondRewardsButton.pressedSprite;
                    _thirdRewardsButton.normalSprite = _thirdRewardsButton.disabledSprite;
                    _fourthRewardsButton.normalSprite = _fourthRewardsButton.disabledSprite;
                    _fifthRewardsButton.normalSprite = _fifthRewardsButton.disabledSprite;
                    break;
                case MissionViewTab.Third:
                    _firstRewardsButton.normalSprite = _firstRewardsButton.disabledSprite;
                    _secondRewardsButton.normalSprite = _secondRewardsButton.disabledSprite;
                    _thirdRewardsButton.normalSprite = _thirdRewardsButton.pressedSprite;
                    _fourthRewardsButton.normalSprite = _fourthRewardsButton.disabledSprite;
                    _fifthRewardsButton.normalSprite = _fifthRewardsButton.disabledSprite;
                    break;
                case MissionViewTab.Fourth:
                    _firstRewardsButton.normalSprite = _firstRewardsButton.disabledSprite;
                    _secondRewardsButton.normalSprite = _secondRewardsButton.disabledSprite;
                    _thirdRewardsButton.normalSprite = _thirdRewardsButton.disabledSprite;
                    _fourthRewardsButton.normalSprite = _fourthRewardsButton.pressedSprite;
                    _fifthRewardsButton.normalSprite = _fifthRewardsButton.disabledSprite;
                    break;
                case MissionViewTab.AfterFifth:
                    _firstRewardsButton.normalSprite = _firstRewardsButton.disabledSprite;
                    _secondRewardsButton.normalSprite = _secondRewardsButton.disabledSprite;
                    _thirdRewardsButton.normalSprite = _thirdRewardsButton.disabledSprite;
                    _fourthRewardsButton.normalSprite = _fourthRewardsButton.disabledSprite;
                    _fifthRewardsButton.normalSprite = _fifthRewardsButton.pressedSprite;
                    break;
                default:
                    break;
            }
        }
    }
}
