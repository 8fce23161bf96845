/*
 * Drives the neutral popularity vote scene. On open, ChangeViewCoroutine shows a loading overlay,
 * fetches the scene state through InfoTask and loads only the assets not yet loaded. It then
 * replaces the current view with a BeforeView, or an AfterView once votes are recorded, and fills
 * the period label, first-time tips and announce id. When BeforeView reports a finished vote, the
 * same coroutine runs again, so the refreshed server state switches the scene to AfterView. Loaded
 * asset paths accumulate in _loadedAssets and are all removed on close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using static Cute.Toolbox;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Wizard.PopularityVote.Neutral
{
    using static Cute.Toolbox;
    /// <summary>
    /// 人気投票の中立購入のシーン
    /// </summary>
    public class RootView : UIBase
    {
        [SerializeField] private BeforeView _beforeViewPrefab;
        [SerializeField] private AfterView _afterViewPrefab;
        [SerializeField] private UILabel _periodLabel;
        [SerializeField] private UIButton _detailButton;

        /// <summary>
        /// ロード済みのアセット。シーン終了時に開放する。
        /// </summary>
        private readonly List<string> _loadedAssets = new List<string>();

        private static readonly FirstTips.TipsType FirstTipsType = FirstTips.TipsType.NeutralPopularityVote;

        private static readonly KeyValuePair<string, int> FirstTipsSaveKey =
            PlayerPrefsWrapper.FIRST_TIPS_NEUTRAL_POPULARITY_VOTE_CAMPAIGN_ID;

        private GameObject _currentView;
        /// <summary>
        /// Set on each scene refresh. Null means the server sent -1, and the detail button then
        /// shows a dialog instead of a web view.
        /// </summary>
        private int? _announceId;

        private void Awake()
        {
            EventDelegate.Set(_detailButton.onClick, OnClickDetailButton);
        }

        public override void onFirstStart()
        {
            IsShowFooterMenu = true;

            CreateTopBar();

            base.onFirstStart();
        }

        protected override void onOpen()
        {
            // The callback runs only after the info request and asset loading finish, so sceneInfo
            // is filled when the labels are set and OnReadyViewScene is called.
            StartCoroutine(ChangeViewCoroutine(sceneInfo =>
            {
                _announceId = sceneInfo.AnnounceId;
                _periodLabel.text = Data.SystemText.Get("PopularityVote_Period",
                    ConvertTime.ToLocal(sceneInfo.EndTime, ConvertTime.FORMAT.TIME_DATE_LONG));
                DisplayFirstTips(sceneInfo.CampaignId);

                UIManager.GetInstance().OnReadyViewScene();
            }));

            base.onOpen();
        }

        protected override void onClose()
        {
            Final();

            base.onClose();
        }

        private void CreateTopBar()
        {
            var uiManager = UIManager.GetInstance();
            var data = Data.SystemText;

            uiManager.CreateTopBar(gameObject, data.Get("NeutralVote_Header"), UIManager.ViewScene.MyPage);
        }

        private IEnumerator ChangeViewCoroutine(Action<SceneInfo> finishCallback)
        {
            var uiManager = UIManager.GetInstance();

            uiManager.createInSceneCenterLoading();

            SceneInfo sceneInfo = null;
            // ConnectInfoTaskCoroutine yields until the task reports success, so sceneInfo is
            // assigned before assets are loaded.
            yield return ConnectInfoTaskCoroutine(task => { sceneInfo = task.SceneInfo; });
            yield return LoadAssetsCoroutine(sceneInfo);

            // The old view is destroyed before the new one is created, so only one view exists
            // under this object. On the first run _currentView is still null.
            Destroy(_currentView);
            _currentView = CreateView(sceneInfo);

            // OnCompleteVote passes null, so a re-fetch after voting updates only the view, not
            // the labels or the tips.
            finishCallback?.Call(sceneInfo);

            uiManager.closeInSceneCenterLoading();
        }

        private static IEnumerator ConnectInfoTaskCoroutine(Action<InfoTask> finishCallback)
        {
            var task = new InfoTask();

            yield return NetworkManager.Connect(task, null, null, null, true);
            
            // Polls once per frame until the task succeeds, so the callback only ever receives a
            // successful task.
            while( !task.IsResultSuccess )
            {
                yield return null;
            }

            finishCallback?.Call(task);
        }

        private IEnumerator LoadAssetsCoroutine(SceneInfo sceneInfo)
        {
            var requiredAssets = sceneInfo.IsCompleteVote
                ? GetAfterViewRequiredAssets(sceneInfo.VotedCardInfos)
                : GetBeforeViewRequiredAssets(sceneInfo.CandidateCardInfos);

            // Except drops paths loaded in an earlier run and also removes duplicates, so each
            // path is loaded and recorded once. Example: after the before view has loaded every
            // candidate's thumbnails, the after view's medium thumbnails are already in the list,
            // so nothing new is loaded.
            var assets = requiredAssets.Except(_loadedAssets).ToList();

            yield return ResourcesManager.LoadAssetGroupAsync(assets, null, true);
            _loadedAssets.AddRange(assets);
        }

        /// <summary>
        /// For each candidate: small thumbnail, medium thumbnail and voice. After the loop, the
        /// small empty thumbnail and the tweet base image are added once.
        /// </summary>
        private static IEnumerable<string> GetBeforeViewRequiredAssets(IEnumerable<CardInfo> cardInfos)
        {
            foreach (var cardInfo in cardInfos)
            {
                yield return cardInfo.SmallThumbnailLoadPath;
                yield return cardInfo.MediumThumbnailLoadPath;
                yield return cardInfo.VoiceLoadPath;
            }

            yield return NeutralVoteUtility.SmallEmptyThumbnailLoadPath;
            yield return NeutralVoteUtility.TweetBaseImageLoadPath;
        }

        private static IEnumerable<string> GetAfterViewRequiredAssets(IEnumerable<CardInfo> cardInfos)
        {
            foreach (var cardInfo in cardInfos)
            {
                yield return cardInfo.MediumThumbnailLoadPath;
            }
        }

        private GameObject CreateView(SceneInfo sceneInfo)
        {
            // IsCompleteVote is true when the server returned any voted card. Only the before view
            // receives OnCompleteVote.
            return !sceneInfo.IsCompleteVote
                ? CreateBeforeView(gameObject, _beforeViewPrefab, sceneInfo, OnCompleteVote)
                : CreateAfterView(gameObject, _afterViewPrefab, sceneInfo);
        }

        private static GameObject CreateBeforeView(GameObject parent, BeforeView prefab, SceneInfo sceneInfo, Action voteCompleteCallback)
        {
            var go = NGUITools.AddChild(parent, prefab.gameObject);
            var view = go.GetComponent<BeforeView>();
            view.Init(sceneInfo.VoteCardNum, sceneInfo.CandidateCardInfos, voteCompleteCallback);

            return go;
        }

        private static GameObject CreateAfterView(GameObject parent, AfterView prefab, SceneInfo sceneInfo)
        {
            var go = NGUITools.AddChild(parent, prefab.gameObject);
            var view = go.GetComponent<AfterView>();
            view.Init(sceneInfo.VotedCardInfos);

            return go;
        }

        private static void DisplayFirstTips(int campaignId)
        {
            // The saved value is the campaign id whose tips were shown, written in the callback
            // passed to StartFirstTips. A different campaign id therefore shows the tips again.
            if (PlayerPrefsWrapper.GetValue(FirstTipsSaveKey) != campaignId)
            {
                UIManager.GetInstance()
                    .StartFirstTips(FirstTipsType, () => PlayerPrefsWrapper.SetValue(FirstTipsSaveKey, campaignId));
            }
        }

        private void Final()
        {
            UnloadAssets();
        }

        private void UnloadAssets()
        {
            // Releases every path loaded during this scene and clears the list, so a later open
            // starts from empty.
            ResourcesManager.RemoveAssetGroup(_loadedAssets);
            _loadedAssets.Clear();
        }

        private void OnCompleteVote()
        {
            StartCoroutine(ChangeViewCoroutine(null));
        }

        private void OnClickDetailButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            OpenAnnounceDialog(_announceId);
        }

        private static void OpenAnnounceDialog(int? announceId)
        {
            if (announceId != null)
            {
                UIManager.GetInstance().WebViewHelper.OpenAnnounceWebView(announceId.Value.ToString());
            }
            else
            {
                var data = Data.SystemText;
                var dialog = UIManager.GetInstance().CreateDialogClose();
                dialog.SetSize(DialogBase.Size.M);
                dialog.SetTitleLabel(data.Get("Quest_0033"));
                dialog.SetText(data.Get("Quest_0034"), false);
                dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            }
        }
    }
}
