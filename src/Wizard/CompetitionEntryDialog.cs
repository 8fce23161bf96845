/*
 * Runs the competition entry confirmation dialog. Init sets the main text and layout for the cost
 * type and shows a pay button only for a nonzero cost. Entry sends a paid entry task for cost
 * competitions and a permanent entry task otherwise. On success it closes the parent dialog, fires
 * CompleteEntryHandler and shows a completion dialog with the rewards. Closing that dialog either
 * goes straight to the join scene for free-cost competitions or asks the player to join, and
 * confirming fires CompleteJoinHandler. CompetitionEntry assigns both handlers.
 */
using UnityEngine;
using Cute;


namespace Wizard
{
    public class CompetitionEntryDialog : ArenaEntryDialogBase
    {
        public delegate void OnCompleteEntry();
        public delegate void OnCompleteJoin();

        [SerializeField]
        GameObject _prefabRewardDialog;

        [SerializeField]
        CardDetailUI _cardDetailDialog; //　カード詳細

        [SerializeField]
        UILabel _mainText;

        [SerializeField]
        private GameObject _competitionEntryCompleteDialog;

        [SerializeField]
        private GameObject _rewardRoot;

        [SerializeField]
        private GameObject _freeEntryDialogLine;

        [SerializeField]
        private UIButton _entryRupyButton;

        [SerializeField]
        private UIButton _entryCrystalButton;

        [SerializeField]
        private UIGrid _entryButtonGrid;

        [SerializeField]
        private GameObject _rewardLabel;

        [SerializeField]
        private GameObject _coutionLabel;

        public System.Action CompleteEntryHandler;

        public System.Action CompleteJoinHandler;

        /// <summary>
        /// Layout positions used only for free-cost competitions, where the extra free-entry line
        /// shifts the text, rewards and caution label.
        /// </summary>
        private readonly Vector3 FREE_BATTLE_LABEL_POS = new Vector3(0f, 198f, 0f);

        private readonly Vector3 FREE_BATTLE_COUTION_LABEL_POS = new Vector3(0f, 108f, 0f);

        private readonly Vector3 FREE_BATTLE_REWARD_LABEL_POS = new Vector3(0f, 29f, 0f);

        private readonly Vector3 FREE_BATTLE_REWARD_POS = new Vector3(0f, -96f, 0f);

        /// <summary>
        /// With this many rewards or more, SetRewardInfo shrinks the cells: scale 0.8 and a width
        /// change of −12.
        /// </summary>
        private const int CELL_WIDTH_ADJUST = -12;

        private const int CELL_WIDTH_ADJUST_COUNT = 4;

        protected override void Init()
        {
            IsCompetition = true;
            switch (Data.ArenaData.CompetitionData.CostType)
            {
                case ArenaCompetition.EntryCostType.EntryWithFree:
                    // A player with at least one win gets a different main text, formatted with
                    // the maximum challenge count.
                    bool isParticipationEnd = Data.ArenaData.CompetitionData.CurrentWinCount > 0;
                    _mainText.text = isParticipationEnd ? Data.SystemText.Get("Competition_0062", Data.ArenaData.CompetitionData.MaxChallengeCount.ToString())
                                                        : Data.SystemText.Get("Competition_0069", Data.ArenaData.CompetitionData.MaxChallengeCount.ToString());
                    _freeEntryDialogLine.SetActive(true);
                    _mainText.gameObject.transform.localPosition = FREE_BATTLE_LABEL_POS;
                    _rewardRoot.transform.localPosition = FREE_BATTLE_REWARD_POS;
                    _rewardLabel.transform.localPosition = FREE_BATTLE_REWARD_LABEL_POS;
                    _coutionLabel.transform.localPosition = FREE_BATTLE_COUTION_LABEL_POS;
                    break;

                case ArenaCompetition.EntryCostType.EntryWithCost:
                    _mainText.text = Data.SystemText.Get("Competition_0077", Data.ArenaData.CompetitionData.MaxChallengeCount.ToString());
                    _freeEntryDialogLine.SetActive(false);
                    break;

                default:
                    break;
            }

            // A pay button shows only when its cost is nonzero. Reposition closes the gap a hidden
            // button leaves in the grid.
            _entryCrystalButton.gameObject.SetActive(Data.ArenaData.CompetitionData.crystalCost != 0);
            _entryRupyButton.gameObject.SetActive( Data.ArenaData.CompetitionData.rupyCost != 0 );
            _entryButtonGrid.Reposition();

            _arenaNameTextId = "Competition_0035"; //大会へ参加
            _entryButtonSe = Se.TYPE.SYS_BTN_DECIDE;
        }

        protected override int GetTicketNum()
        {
            return PlayerStaticData.UserColosseumTicketNum;
        }

        protected override ArenaEntryDataBase GetEntryData()
        {
            return Data.ArenaData.CompetitionData;
        }

        /// <summary>
        /// base.Entry runs first. _payType comes from the base class and is passed to whichever
        /// task matches the cost type.
        /// </summary>
        protected override void Entry()
        {
            base.Entry();

            if (Data.ArenaData.CompetitionData.CostType == ArenaCompetition.EntryCostType.EntryWithCost)
            {
                // エントリ
                CompetitionEntryTask task = new CompetitionEntryTask();
                task.SetParameter(_payType);
                StartCoroutine(Toolbox.NetworkManager.Connect(task, (result) =>
                {
                    EntryTaskSuccess(result);
                }));
            }
            else
            {
                // エントリ
                CompetitionPermanentEntryTask task = new CompetitionPermanentEntryTask();
                task.SetParameter(_payType);
                StartCoroutine(Toolbox.NetworkManager.Connect(task, (result) =>
                {
                    EntryTaskSuccess(result);
                }));
            }
            
        }

        /// <summary>
        /// The parent dialog closes and this panel's owner is notified before the completion dialog
        /// opens.
        /// </summary>
        void EntryTaskSuccess(Cute.NetworkTask.ResultCode inResult)
        {
            ParentDialog.CloseWithoutSelect();

            CompleteEntryHandler.Call();

            //エントリー完了ダイアログの作成
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetTitleLabel(Data.SystemText.Get("Competition_0018")); // 大会にエントリしました
            var completeDialogObject = UnityEngine.Object.Instantiate(_competitionEntryCompleteDialog);
            dialog.SetObj(completeDialogObject);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            SetRewardInfo(completeDialogObject, false, true);
            completeDialogObject.transform.localPosition = new Vector3(0f, 0f, 10f);

            dialog.OnClose = () =>
            {
                UIManager.ViewScene viewScene;
                // Free-cost competitions go straight to the join scene for their rule, either
                // 2Pick or standard. Paid ones ask for a separate join confirmation.
                if (Data.ArenaData.CompetitionData.CostType == ArenaCompetition.EntryCostType.EntryWithFree)
                {
                    viewScene = (Data.ArenaData.CompetitionData.Rule == ArenaColosseum.eRule.TwoPick) ?
                        UIManager.ViewScene.CompetitionJoin2Pick : UIManager.ViewScene.CompetitionJoinStandard;
                    UIManager.GetInstance().ChangeViewScene(viewScene);
                }
                else
                {
                    CreateJoinCompetitionDialog();
                }
            };
        }

        public void SetRewardInfoEntryConfirm()
        {
            SetRewardInfo(_rewardRoot, true);
        }

        /// <summary>
        /// Adds a reward prefab under root, links the card detail view and adds each entry reward.
        /// For example, 3 rewards lay out at scale 1, while 5 rewards use 0.8 with the −12 cell
        /// adjustment. isOnlyIcon strips the rewards to icons; isSetLabel toggles the reward label.
        /// </summary>
        public void SetRewardInfo(GameObject root, bool isOnlyIcon = false, bool isSetLabel = false)
        {
            RewardBase rewardBase = NGUITools.AddChild(root, _prefabRewardDialog).GetComponent<RewardBase>();
            rewardBase.SetCardDetailUI(_cardDetailDialog);

            foreach (Wizard.Scripts.Network.Data.TaskData.Arena.Reward reward in Data.ArenaData.CompetitionData.EntryRewardList)
            {
                rewardBase.AddReward(reward);
            }
            rewardBase.GetComponent<UIPanel>().depth = 8;

            if (rewardBase._rewardObjectInfoList.Count >= CELL_WIDTH_ADJUST_COUNT)
            {
                rewardBase.AllInEndCreate(0.8f, CELL_WIDTH_ADJUST);
            }
            else
            {
                rewardBase.AllInEndCreate(1f);
            }

            if (isOnlyIcon)
            {
                rewardBase.SetOnlyIconEndCreate(false);
            }
            rewardBase.SetActiveRewardLabel(isSetLabel);
        }

        /// <summary>
        /// Only the blue button has a handler, and it fires CompleteJoinHandler. Cancel just closes
        /// the dialog.
        /// </summary>
        public void CreateJoinCompetitionDialog()
        {
            SystemText textData = Data.SystemText;
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);                             
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);                                                              
            dialog.SetButtonText(textData.Get("Competition_0039"), null, null);                                                 
            dialog.SetText(textData.Get("Competition_0078"));                                                                       
            dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_DECIDE_TRANS;
            dialog.SetButtonDelegate(
                () =>
                {
                    CompleteJoinHandler.Call();
                },
                null, null, null);
        }
    }
}   // namespace Wizard
