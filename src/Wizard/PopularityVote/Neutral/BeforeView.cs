using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cute;
using UnityEngine;

namespace Wizard.PopularityVote.Neutral
{
    public class BeforeView : MonoBehaviour
    {
        [SerializeField] private VoteSlotView _voteSlotView;
        [SerializeField] private SelectionView _selectionView;
        [SerializeField] private UIButton _okButton;
        // Dialog
        [SerializeField] private ConfirmDialogContents _confirmDialogPrefab;
        [SerializeField] private CompleteDialogContents _completeDialogPrefab;
        // Tweet
        [SerializeField] private Twitter _twitterShareObject;
        [SerializeField] private TweetImageScene _tweetImageScenePrefab;

        private System.Action _voteCompleteCallback;
        private VoteSlotInfoManager _slotInfoManager;

        private void Awake()
        {
            EventDelegate.Set(_okButton.onClick, OnClickOkButton);
        }

        public void Init(int voteCardNum, IEnumerable<CardInfo> candidateCardInfos, System.Action voteCompleteCallback)
        {
            _voteCompleteCallback = voteCompleteCallback;
            _slotInfoManager = new VoteSlotInfoManager(voteCardNum);
            _voteSlotView.Init(
                _slotInfoManager.SlotInfos,
                OnClickVoteSlot
            );
            _selectionView.Init(
                OnChangeSelectionPage,
                OnClickSelectionItem,
                voteCardNum,
                candidateCardInfos
            );

            UpdateView();

            UIManager.GetInstance().AttachAtlas(gameObject, true);
        }
        
        private void OnClickVoteSlot(VoteSlot slot)
        {
            // 投票カードがあれば、表示しているページをカードのあるページに合わせる
            var slotInfo = slot.LinkedSlotInfo;
            if (slotInfo.HasCard)
            {
                _selectionView.ChangePageContainsCard(slotInfo.CardInfo);
            }
        }

        private void OnChangeSelectionPage()
        {
            UpdateSelectionView();
        }

        private void OnClickSelectionItem(CardInfo cardInfo)
        {
            // ページアニメーション中はカードを投票とかできない
            if (_selectionView.IsChangingPage)
            {
                return;
            }

            if (_slotInfoManager.HasCard(cardInfo))
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_OFF);
                // すでに投票しているカードなら、投票をやめる
                _slotInfoManager.EjectCard(cardInfo);
                UpdateView();
            }
            else
            {
                // そうでないなら、空いているスロットがあれば投票する
                if (!_slotInfoManager.IsFull)
                {
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
                    _slotInfoManager.InsertCard(cardInfo);
                    UpdateView();
                }
            }
        }

        private void UpdateView()
        {
            UpdateVoteSlotView();
            UpdateSelectionView();
            UpdateOkButton();
        }

        private void UpdateVoteSlotView()
        {
            _voteSlotView.UpdateView(_slotInfoManager.FocusedSlotIndex);
        }

        private void UpdateSelectionView()
        {
            _selectionView.UpdateView(_slotInfoManager.SlotInfos);
        }

        private void UpdateOkButton()
        {
            UIManager.SetObjectToGrey(_okButton.gameObject, !_slotInfoManager.IsFull, null);
        }

        private void OnClickOkButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            OpenConfirmDialog(OnClickConfirmDialogVoteButton);
        }

        private void OpenConfirmDialog(System.Action voteButtonClickCallback)
        {
            var param = Data.SystemText;
            
            var dialog = UIManager.GetInstance().CreateDialogClose(false);
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetTitleLabel(param.Get("NeutralVote_ConfirmDialog_Title"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
            dialog.SetButtonText(
                param.Get("PopularityVote_ConfirmDialog_Button1"),
                param.Get("PopularityVote_ConfirmDialog_Button2"),
                null
            );
            dialog.SetButtonDelegate(
                voteButtonClickCallback,
                null,
                null,
                null
            );

            NGUITools.AddChild(dialog.gameObject, _confirmDialogPrefab.gameObject)
                .GetComponent<ConfirmDialogContents>()
                .Init(_slotInfoManager.SlotCardInfos.ToArray());
        }

        private void OnClickConfirmDialogVoteButton()
        {
            var cardIds = _slotInfoManager.SlotCardInfos
                .Select(x => x.CardId)
                .ToArray();
            StartCoroutine(ConnectVoteTaskCoroutine(cardIds, OnFinishVoteTask));
        }

        private static IEnumerator ConnectVoteTaskCoroutine(int[] cardIds, System.Action<AchievedInfo> finishCallback)
        {
            var task = new VoteTask(cardIds);
            yield return Cute.Toolbox.NetworkManager.Connect(task);
            while (!task.IsResultSuccess)
            {
                yield return null;
            }
            finishCallback.Call(task.AchievedInfo);
        }

        private void OnFinishVoteTask(AchievedInfo achievedInfo)
        {
            if (achievedInfo._rewards.Count > 0)
            {
                DialogCreator.CreateRewardReceiveDialog(achievedInfo._rewards).OnClose = () =>
                {
                    DialogCreator.ShowCpAppliedDialog(achievedInfo._lotteryData, OnCloseCpAppliedDialog);
                };
            }
            else
            {
                DialogCreator.ShowCpAppliedDialog(achievedInfo._lotteryData, OnCloseCpAppliedDialog);
            }
        }

        private void OnCloseCpAppliedDialog()
        {
            OpenCompleteDialog(OnClickCompleteDialogCloseButton, OnClickCompleteDialogShareButton);
        }

        private void OpenCompleteDialog(System.Action closeButtonClickCallback, System.Action shareButtonClickCallback)
        {
            var param = Data.SystemText;

            var dialog = UIManager.GetInstance().CreateDialogClose(false);
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetTitleLabel(param.Get("NeutralVote_CompleteDialog_Title"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            dialog.OnClose = closeButtonClickCallback;

            NGUITools.AddChild(dialog.gameObject, _completeDialogPrefab.gameObject)
                .GetComponent<CompleteDialogContents>()
                .Init(_slotInfoManager.SlotCardInfos.ToArray());
        }

        private void OnClickCompleteDialogCloseButton()
        {
            _voteCompleteCallback.Call();
        }

        private void OnClickCompleteDialogShareButton()
        {
            StartCoroutine(TweetCoroutine());
        }

        private System.Collections.IEnumerator TweetCoroutine()
        {
#if !UNITY_EDITOR
            UIManager.GetInstance().createInSceneCenterLoading(false, false);
            var tweetImageScene = NGUITools.AddChild(gameObject, _tweetImageScenePrefab.gameObject).GetComponent<TweetImageScene>();
            tweetImageScene.Init(_slotInfoManager.SlotCardInfos.ToArray());
            
            yield return null;
            
            var isCaptureSuccess = false;
            var tweetImageParam = NeutralVoteUtility.TweetImageParameter;
            yield return CameraCapture.CaptureCoroutine(tweetImageScene.Camera, tweetImageParam, (result) => isCaptureSuccess = result);
            
            if (!isCaptureSuccess || !File.Exists(tweetImageParam.SavePath))
            {
                Destroy(tweetImageScene.gameObject);
                UIManager.GetInstance().closeInSceneCenterLoading(true, false);
                OpenTweetErrorDialog();
                yield break;
            }
            _twitterShareObject.Post(Data.SystemText.Get("NeutralVote_TweetText"), string.Empty, string.Empty, tweetImageParam.SavePath);

            Destroy(tweetImageScene.gameObject);
            UIManager.GetInstance().closeInSceneCenterLoading(true, false);
#else
            yield break;
#endif
        }
        
        private static void OpenTweetErrorDialog()
        {
            var param = Data.SystemText;
            
            var dialog = UIManager.GetInstance().CreateDialogClose(false);
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetTitleLabel(param.Get("PopularityVote_TweetErrorHeader1"));
            dialog.SetText(param.Get("PopularityVote_TweetErrorText1"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        }
    }
}
