/*
 * Drives the leader popularity vote screen. On open it fetches scene data from the server through
 * an InfoTask, loads the assets the chosen view needs, and instantiates either the before-vote
 * view or the after-vote view under this object. The scene data decides the branch: when votes are
 * already recorded the after view is built, otherwise the before view. The before view reports
 * back through OnCompleteVote, which runs the whole fetch-load-build cycle again and swaps in the
 * after view. Loaded asset paths build up in _loadedAssets across those cycles and are released
 * together when the screen closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using LitJson;
using NGUI.Extension;
using UnityEngine;

/// <summary>
/// 人気投票 武将表彰
/// </summary>
namespace Wizard.PopularityVote.Leader
{
    public class RootView : UIBase
    {
        /// <summary>
        /// Used by DisplayFirstTips; the saved value under this key is the campaign id for which
        /// the tips were last recorded as shown.
        /// </summary>
        private static readonly FirstTips.TipsType FirstTipsType = FirstTips.TipsType.LeaderPopularityVote;
        private static readonly KeyValuePair<string, int> FirstTipsSaveKey = PlayerPrefsWrapper.FIRST_TIPS_LEADER_POPULARITY_VOTE_CAMPAIGN_ID;

        [SerializeField]
        private BeforeView _beforeViewPrefab;
        [SerializeField]
        private AfterView _afterViewPrefab;
        [SerializeField]
        private UILabel _periodLabel;
        [SerializeField]
        private UIButton _detailButton;
        [SerializeField]
        private GameObject _cardDetailRoot;
        /// <summary>
        /// Holds the instantiated before or after view, so the next ChangeViewCoroutine can destroy
        /// it before building its replacement.
        /// </summary>
        private GameObject _currentView;
        /// <summary>
        /// Null until scene info arrives, or when the server sent -1; OpenAnnounceDialog then shows
        /// a fallback dialog instead of the web view.
        /// </summary>
        private int? _announceId;
        private CardDetailUI _cardDetailDialog;
        /// <summary>
        /// Asset paths loaded so far on this screen; used to skip reloading on later view changes
        /// and to unload everything in Final.
        /// </summary>
        private readonly List<string> _loadedAssets = new List<string>();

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
            // This callback belongs to the opening load only; the reload after a vote passes null,
            // so the period label, announce id, detail dialog and first tips are set up once per
            // open.
            StartCoroutine(ChangeViewCoroutine(sceneInfo =>
            {
                _announceId = sceneInfo.AnnounceId;
                _periodLabel.text = Data.SystemText.Get(
                    "PopularityVote_Period",
                    new[] { ConvertTime.ToLocal(sceneInfo.EndTime, ConvertTime.FORMAT.TIME_DATE_LONG) }
                );
                _cardDetailDialog = CreateCardDetailDialog(_cardDetailRoot);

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
            UIManager.GetInstance().CreateTopBar(
                gameObject,
                Data.SystemText.Get("LeaderVote_Header"),
                UIManager.ViewScene.MyPage,
                true);
        }

        /// <summary>
        /// Steps run strictly in order: show the loading indicator, fetch scene info, load its
        /// assets, destroy the old view, build the new one, then run the callback and close the
        /// indicator. The old view is destroyed only after data and assets are ready.
        /// </summary>
        private IEnumerator ChangeViewCoroutine(Action<SceneInfo> finishCallback)
        {
            UIManager.GetInstance().createInSceneCenterLoading();

            SceneInfo sceneInfo = null;
            // The scene info is captured from the task through a callback because an iterator
            // cannot return a value.
            yield return ConnectInfoTaskCoroutine(task => sceneInfo = task.SceneInfo);
            yield return LoadAssetsCoroutine(sceneInfo);

            Destroy(_currentView);
            _currentView = null;
            yield return CreateViewCoroutine(sceneInfo, createdView => _currentView = createdView);

            finishCallback.Call(sceneInfo);

            UIManager.GetInstance().closeInSceneCenterLoading();
        }

        /// <summary>
        /// Yields on the network connect, then polls once per frame until the task reports success,
        /// so the callback only receives a successful task.
        /// </summary>
        private static IEnumerator ConnectInfoTaskCoroutine(Action<InfoTask> finishCallback)
        {
            var task = new InfoTask();
            yield return Toolbox.NetworkManager.Connect(task);

            while (!task.IsResultSuccess)
            {
                yield return null;
            }

            finishCallback.Call(task);
        }

        private IEnumerator LoadAssetsCoroutine(SceneInfo sceneInfo)
        {
            // Uses the same IsCompleteVote branch as CreateViewCoroutine, so the loaded assets
            // match the view about to be built.
            var requiredAssets = sceneInfo.IsCompleteVote
                ? GetAfterViewRequiredAssets()
                : GetBeforeViewRequiredAssets(sceneInfo.CandidateCardInfosPerClass);

            // 既にロード済みのアセットは除く
            var assets = requiredAssets.Except(_loadedAssets).ToList();
            // Except also drops repeats within requiredAssets, so each path enters _loadedAssets
            // at most once; for example, the pass after voting requests only the large class
            // background.
            yield return Toolbox.ResourcesManager.LoadAssetGroupAsync(assets);

            _loadedAssets.AddRange(assets);
        }

        /// <summary>
        /// Lazily yields every candidate's small thumbnail across all classes, then three shared
        /// images; the sequence is enumerated by the Except in LoadAssetsCoroutine.
        /// </summary>
        private static IEnumerable<string> GetBeforeViewRequiredAssets(IEnumerable<CardInfosWithClassId> cardInfosTable)
        {
            var cardInfos = cardInfosTable.SelectMany(x => x.CardInfos);
            foreach (var cardInfo in cardInfos)
            {
                yield return cardInfo.SmallThumbnailLoadPath;
            }

            yield return LeaderVoteUtility.SmallEmptyThumbnailLoadPath;
            yield return LeaderVoteUtility.MediumClassBgLoadPath;
            yield return LeaderVoteUtility.TweetBaseImageLoadPath;
        }

        private static IEnumerable<string> GetAfterViewRequiredAssets()
        {
            yield return LeaderVoteUtility.LargeClassBgLoadPath;
        }

        private IEnumerator CreateViewCoroutine(SceneInfo sceneInfo, Action<GameObject> finishCallback)
        {
            // Both branches receive OnClickCard; only the before view also gets OnCompleteVote,
            // which triggers the reload.
            yield return sceneInfo.IsCompleteVote ?
                // 投票済みの場合
                CreateAfterViewCoroutine(
                    gameObject,
                    _afterViewPrefab,
                    sceneInfo,
                    OnClickCard,
                    finishCallback)
                : // 未投票の場合
                    CreateBeforeViewCoroutine(
                        gameObject,
                        _beforeViewPrefab,
                        sceneInfo,
                        OnCompleteVote,
                        OnClickCard,
                        finishCallback);
        }

        private static IEnumerator CreateBeforeViewCoroutine(
            GameObject parent,
            BeforeView prefab,
            SceneInfo sceneInfo,
            Action voteCompleteCallback,
            Action<CardListTemplate> cardClickCallback,
            Action<GameObject> finishCallback)
        {
            // The prefab is added under parent first, and its GameObject is handed back through
            // finishCallback only after InitCoroutine has finished.
            var view = NGUITools.AddChild(parent, prefab.gameObject).GetComponent<BeforeView>();
            yield return view.InitCoroutine(
                sceneInfo,
                voteCompleteCallback,
                cardClickCallback);
            finishCallback.Call(view.gameObject);
        }

        private static IEnumerator CreateAfterViewCoroutine(
            GameObject parent,
            AfterView prefab,
            SceneInfo sceneInfo,
            Action<CardListTemplate> cardClickCallback,
            Action<GameObject> finishCallback)
        {
            var view = NGUITools.AddChild(parent, prefab.gameObject).GetComponent<AfterView>();
            yield return view.InitCoroutine(
                sceneInfo.VotedCardInfos,
                sceneInfo.IsDisplayPremiumCard,
                cardClickCallback);
            finishCallback.Call(view.gameObject);
        }

        /// <summary>
        /// Created hidden under the given root and opened per card by OnClickCard; built once per
        /// open in the opening callback.
        /// </summary>
        private static CardDetailUI CreateCardDetailDialog(GameObject parent)
        {
            var dialog = DialogCreator.CreateCardDetailDialog(parent, "Detail");
            dialog.gameObject.SetActive(false);
            dialog.IsShowFlavorTextButton = true;
            dialog.IsShowVoiceButton = true;
            dialog.IsShowEvolutionButton = true;
            dialog.IsPopularityVote = true;
            return dialog;
        }

        private static void DisplayFirstTips(int campaignId)
        {
            // 前回表示したキャンペーンIDと異なる場合に表示
            if (PlayerPrefsWrapper.GetValue(FirstTipsSaveKey) != campaignId)
            {
                // The campaign id is stored inside the callback passed to StartFirstTips, not
                // before the call, so the record is written only when that callback runs.
                UIManager.GetInstance().StartFirstTips(FirstTipsType, () =>
                {
                    PlayerPrefsWrapper.SetValue(FirstTipsSaveKey, campaignId);
                });
            }
        }

        /// <summary>
        /// Called from onClose.
        /// </summary>
        private void Final()
        {
            UnloadAssets();
        }

        private void UnloadAssets()
        {
            // Releases every asset loaded by any view change and empties the list, so a later open
            // loads them again.
            Toolbox.ResourcesManager.RemoveAssetGroup(_loadedAssets);
            _loadedAssets.Clear();
        }

        /// <summary>
        /// Passes no completion callback, so the state set in onOpen's callback stays as it was.
        /// </summary>
        private void OnCompleteVote()
        {
            // 投票完了したら再表示
            StartCoroutine(ChangeViewCoroutine(null));
        }

        private void OnClickDetailButton()
        {
            GameMgr.GetIns()
                .GetSoundMgr()
                .PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            OpenAnnounceDialog(_announceId);
        }

        private static void OpenAnnounceDialog(int? announceId)
        {
            // With no announce id, a close-only dialog with the Quest_0033 title and Quest_0034
            // text is shown instead.
            if (announceId != null)
            {
                UIManager.GetInstance().WebViewHelper.OpenAnnounceWebView(announceId.ToString());
            }
            else
            {
                var systemText = Data.SystemText;
                var dialog = UIManager.GetInstance().CreateDialogClose();
                dialog.SetSize(DialogBase.Size.M);
                dialog.SetTitleLabel(systemText.Get("Quest_0033"));
                dialog.SetText(systemText.Get("Quest_0034"));
                dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            }
        }

        private void OnClickCard(CardListTemplate card)
        {
            _cardDetailDialog.OnPushCardDetailOn(card.gameObject);
        }
    }
}
