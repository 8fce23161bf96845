/*
 * Runs the leader vote screen, where one candidate card is picked per class slot before voting.
 * InitCoroutine copies the scene info, builds a VoteSlotInfoManager over the class ids, sets up
 * the slot and selection views and focuses the first class; the handlers read _focusedSlotInfo and
 * _slotInfoManager, so they depend on it having run. Each pick or clear changes the focused slot
 * and refreshes the slot view, selection view and OK button together. OK opens a confirm dialog
 * whose vote button sends a VoteTask; on success any reward dialog, the Cp-applied dialog and the
 * complete dialog follow, and closing that calls the vote-complete callback.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Wizard.PopularityVote.Leader
{
    public class BeforeView : MonoBehaviour
    {
        [SerializeField] VoteSlotView _voteSlotView;
        [SerializeField] SelectionView _selectionView;
        [SerializeField] UIButton _okButton;
        [SerializeField] ConfirmDialogContents _confirmDialogPrefab;
        [SerializeField] CompleteDialogContents _completeDialogPrefab;
        [SerializeField] Twitter _twitterShareObject;
        [SerializeField] TweetImageScene _tweetImageScenePrefab;

        /// <summary>
        /// Picks premium or normal art for the selection view and both dialogs; the tweet image has
        /// its own flag.
        /// </summary>
        bool _isDisplayPremiumCard;
        bool _isDisplayPremiumCardTweetImage;
        /// <summary>
        /// One entry per class; ChangeClass looks a class up with Single, so a class id missing or
        /// repeated here throws.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<CardInfosWithClassId> _candidateCardInfosPerClass;
        System.Action _voteCompleteCallback;
        System.Action<CardListTemplate> _cardClickCallback;
        CardBasePrm.ClanType[] _classIds;

        VoteSlotInfoManager _slotInfoManager;
        /// <summary>
        /// The slot the selection view currently edits; null until InitCoroutine's ChangeClass
        /// call, and the update methods dereference it.
        /// </summary>
        VoteSlotInfo _focusedSlotInfo;

        void Awake()
        {
            // Wired once in Awake; NGUI's EventDelegate.Set replaces whatever delegates the button
            // already had.
            EventDelegate.Set(_okButton.onClick, OnClickOkButton);
        }

        /// <summary>
        /// Order matters: the slot manager must exist before the slot view draws it, and both views
        /// must be ready before ChangeClass. An empty candidate list makes _classIds[0] throw.
        /// </summary>
        public IEnumerator InitCoroutine(SceneInfo sceneInfo, Action voteCompleteCallback, Action<CardListTemplate> cardClickCallback)
        {
            _isDisplayPremiumCard = sceneInfo.IsDisplayPremiumCard;
            _isDisplayPremiumCardTweetImage = sceneInfo.IsDisplayPremiumCardTweetImage;
            _candidateCardInfosPerClass = sceneInfo.CandidateCardInfosPerClass;
            _voteCompleteCallback = voteCompleteCallback;
            _cardClickCallback = cardClickCallback;
            _classIds = sceneInfo.CandidateCardInfosPerClass.Select(x => x.ClassId).ToArray();

            _slotInfoManager = new VoteSlotInfoManager(_classIds);

            var initSlotIndex = 0;
            yield return _voteSlotView.InitCoroutine(_classIds.Length, initSlotIndex, OnClickVoteSlot);
            _voteSlotView.UpdateView(_slotInfoManager.SlotInfos);

            // All classes' cards go in at once, e.g. three classes of four candidates give twelve;
            // ChangeClass then narrows the view to one class.
            var cardInfos = sceneInfo.CandidateCardInfosPerClass.SelectMany(x => x.CardInfos);
            yield return _selectionView.InitCoroutine(
                OnChangeSelectionPage,
                OnClickSelectionItem,
                cardInfos,
                isDisplayPlemiumCard: _isDisplayPremiumCard,
                cardClickCallback: cardClickCallback
                );

            ChangeClass(_classIds[initSlotIndex]);

            UIManager.GetInstance().AttachAtlas(gameObject, true);
        }

        void OnClickVoteSlot(int index)
        {
            // Any index outside 0 to _classIds.Length - 1 throws.
            ChangeClass(_classIds[index]);
        }

        /// <summary>
        /// Focuses the class's slot and shows only that class's candidates, marking the slot's
        /// current card.
        /// </summary>
        void ChangeClass(CardBasePrm.ClanType classId)
        {
            _focusedSlotInfo = _slotInfoManager.FindSlot(classId);
            var selectionCardInfos = _candidateCardInfosPerClass.Single(x => x.ClassId == classId).CardInfos;

            _selectionView.ChangeSectionContents(selectionCardInfos, _focusedSlotInfo.CardInfo);

            UpdateView();
        }

        void OnChangeSelectionPage()
        {
            // A page turn changes no slot, so only the selection marking is redrawn.
            UpdateSelectionView();
        }

        void OnClickSelectionItem(CardInfo cardInfo)
        {
            // Clicks during a page change are dropped, leaving the slot unchanged.
            if (_selectionView.IsChangingPage)
            {
                return;
            }

            // CardInfo has no equality override, so this compares references. E.g. the slot holds
            // A: clicking A empties it, clicking B puts B in.
            if (_focusedSlotInfo.CardInfo == cardInfo)
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_OFF);
                _focusedSlotInfo.SetCard(null);
            }
            else
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
                _focusedSlotInfo.SetCard(cardInfo);
            }
            UpdateView();
        }

        void UpdateView()
        {
            UpdateVoteSlotView();
            UpdateSelectionView();
            UpdateOkButton();
        }

        void UpdateVoteSlotView()
        {
            _voteSlotView.UpdateView(_focusedSlotInfo);
        }

        void UpdateSelectionView()
        {
            _selectionView.UpdateView(_focusedSlotInfo.CardInfo);
        }

        void UpdateOkButton()
        {
            // Greying also disables the button, so OnClickOkButton fires only when every slot
            // holds a card.
            UIManager.SetObjectToGrey(_okButton.gameObject, !_slotInfoManager.IsFull);
        }

        void OnClickOkButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            OpenConfirmDialog(OnClickConfirmDialogVoteButton);
        }

        void OpenConfirmDialog(Action voteButtonClickCallback)
        {
            StartCoroutine(OpenConfirmDialogCoroutine(voteButtonClickCallback));
        }

        /// <summary>
        /// The loading overlay stays up while the contents build their cards; the dialog is created
        /// and shown only after that, then the overlay closes.
        /// </summary>
        IEnumerator OpenConfirmDialogCoroutine(Action voteButtonClickCallback)
        {
            UIManager.GetInstance().createInSceneCenterLoading(false, false, true, null);

            var dialogObject = NGUITools.AddChild(gameObject, _confirmDialogPrefab.gameObject);
            var contents = dialogObject.GetComponent<ConfirmDialogContents>();
            yield return contents.InitCoroutine(_slotInfoManager.SlotCardInfos, _isDisplayPremiumCard, _cardClickCallback);

            var systemText = Data.SystemText;

            var dlg = UIManager.GetInstance().CreateDialogClose(false, false);
            dlg.SetSize(DialogBase.Size.XL);
            dlg.SetTitleLabel(systemText.Get("LeaderVote_ConfirmDialog_Title"));
            dlg.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
            dlg.SetButtonText(systemText.Get("PopularityVote_ConfirmDialog_Button1"), systemText.Get("PopularityVote_ConfirmDialog_Button2"));
            dlg.SetButtonDelegate(voteButtonClickCallback);
            dlg.SetObj(dialogObject);
            dlg.SetLayer("Loading");

            UIManager.GetInstance().closeInSceneCenterLoading(true, false);
        }

        /// <summary>
        /// One id per slot in SlotCardInfos order; x.CardInfo must be non-null in every slot, which
        /// the greyed OK button guarantees.
        /// </summary>
        void OnClickConfirmDialogVoteButton()
        {
            var cardIds = _slotInfoManager.SlotCardInfos.Select(x => x.CardInfo.CardId).ToArray();
            StartCoroutine(ConnectVoteTaskCoroutine(
                cardIds: cardIds,
                finishCallback: OnFinishVoteTask
                ));
        }

        /// <summary>
        /// Sends the task, then polls each frame until IsResultSuccess is true; finishCallback
        /// receives the AchievedInfo only after that.
        /// </summary>
        static IEnumerator ConnectVoteTaskCoroutine(int[] cardIds, Action<AchievedInfo> finishCallback)
        {
            var task = new VoteTask(cardIds);
            yield return Cute.Toolbox.NetworkManager.Connect(task);
            while (!task.IsResultSuccess)
            {
                yield return null;
            }
            finishCallback.Call(task.AchievedInfo);
        }

        /// <summary>
        /// Both branches end in the Cp-applied dialog; with rewards it waits for the reward
        /// dialog's OnClose, so the two come one after another.
        /// </summary>
        void OnFinishVoteTask(AchievedInfo achievedInfo)
        {
            // NOTE: 報酬獲得ダイアログを仕様通りに表示するためのコードです。
            if (achievedInfo._rewards.Count > 0)
            {
                DialogCreator.CreateRewardReceiveDialog(achievedInfo._rewards).OnClose =
                    (() => DialogCreator.ShowCpAppliedDialog(achievedInfo._lotteryData, OnCloseCpAppliedDialog));
            }
            else
            {
                DialogCreator.ShowCpAppliedDialog(achievedInfo._lotteryData, OnCloseCpAppliedDialog);
            }
        }

        /// <summary>
        /// Last step after the Cp-applied dialog closes.
        /// </summary>
        void OnCloseCpAppliedDialog()
        {
            OpenCompleteDialog(
                closeButtonClickCallback: OnClickCompleteDialogCloseButton,
                shareButtonClickCallback: OnClickCompleteDialogShareButton
                );
        }

        void OpenCompleteDialog(Action closeButtonClickCallback, Action shareButtonClickCallback)
        {
            StartCoroutine(OpenCompleteDialogCoroutine(closeButtonClickCallback, shareButtonClickCallback));
        }

        /// <summary>
        /// Same overlay-then-build order as the confirm dialog, with one OK button; OnClose runs
        /// closeButtonClickCallback.
        /// </summary>
        IEnumerator OpenCompleteDialogCoroutine(Action closeButtonClickCallback, Action shareButtonClickCallback)
        {
            UIManager.GetInstance().createInSceneCenterLoading(false, false, true, null);

            var dialogObject = NGUITools.AddChild(gameObject, _completeDialogPrefab.gameObject);
            var contents = dialogObject.GetComponent<CompleteDialogContents>();
            yield return contents.InitCoroutine(_slotInfoManager.SlotCardInfos, _isDisplayPremiumCard, _cardClickCallback);

            var systemText = Data.SystemText;

            var dlg = UIManager.GetInstance().CreateDialogClose(false, false);
            dlg.SetSize(DialogBase.Size.XL);
            dlg.SetTitleLabel(systemText.Get("LeaderVote_CompleteDialog_Title"));
            dlg.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            dlg.OnClose = closeButtonClickCallback;
            dlg.SetObj(dialogObject);
            dlg.SetLayer("Loading");

            UIManager.GetInstance().closeInSceneCenterLoading(true, false);
        }

        void OnClickCompleteDialogCloseButton()
        {
            _voteCompleteCallback.Call();
        }

        /// <summary>
        /// Twitter投稿ボタン押下時の演出
        /// </summary>
        void OnClickCompleteDialogShareButton()
        {
            StartCoroutine(TweetCoroutine());
        }

        /// <summary>
        /// Builds a capture scene from the slot cards, renders it to a file and hands the file path
        /// to the share object's Post.
        /// </summary>
        IEnumerator TweetCoroutine()
        {
            UIManager.GetInstance().createInSceneCenterLoading(false, false, true, null);

            var tweetImageScene = NGUITools.AddChild(gameObject, _tweetImageScenePrefab.gameObject).GetComponent<TweetImageScene>();
            // Uses the tweet-image premium flag, not the screen's.
            yield return tweetImageScene.InitCoroutine(_slotInfoManager.SlotCardInfos, _isDisplayPremiumCardTweetImage);
            yield return null;

            bool isCaptureSuccess = false;
            // TweetImageParameter returns a new object on each read, so one instance is kept for
            // the capture, the file check and the post; the file is tweet_image.png in the
            // temporary cache folder.
            var tweetImageParam = LeaderVoteUtility.TweetImageParameter;
            yield return CameraCapture.CaptureCoroutine(tweetImageScene.Camera, tweetImageParam, result =>
            {
                isCaptureSuccess = result;
            });

            // A missing file counts as failure even if the capture reports success, because the
            // post needs the file path. On failure the loading overlay is closed and the error
            // dialog shown; the capture scene is destroyed on this path too.
            if (!isCaptureSuccess || !System.IO.File.Exists(tweetImageParam.SavePath))
            {
                Destroy(tweetImageScene.gameObject);
                UIManager.GetInstance().closeInSceneCenterLoading(true, false);
                OpenTweetErrorDialog();
                yield break;
            }

            _twitterShareObject.Post(Data.SystemText.Get("LeaderVote_TweetText"), string.Empty, string.Empty, tweetImageParam.SavePath);
            Destroy(tweetImageScene.gameObject);

            UIManager.GetInstance().closeInSceneCenterLoading(true, false);
        }

        /// <summary>
        /// Static because it reads no instance state; it builds a medium dialog with a localized
        /// header, message and a single OK button.
        /// </summary>
        static void OpenTweetErrorDialog()
        {
            var systemText = Data.SystemText;

            var dlg = UIManager.GetInstance().CreateDialogClose(false, false);
            dlg.SetSize(DialogBase.Size.M);
            dlg.SetTitleLabel(systemText.Get("PopularityVote_TweetErrorHeader1"));
            dlg.SetText(systemText.Get("PopularityVote_TweetErrorText1"));
            dlg.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        }
    }
}
