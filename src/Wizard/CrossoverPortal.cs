/*
 * Runs the Crossover portal screen: rank, points, period, reward list and links to rankings,
 * master menu, tips and announcements. Each open starts Init, which builds the top bar and footer,
 * creates the master menu for master-rank players, then Setup fetches Crossover info from the
 * server. Setup's response stores ids and points, then SetupLayout loads assets and wires buttons,
 * tips, master menu, rank display and the reward dialog before the view is marked ready. Asset
 * paths gather in _loadPathList and are released on close. The reward dialog calls back into
 * UpdateRewardList, which reruns Setup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using Wizard.UI.Profile;
using Cute;
using RankingMasterHistory = Wizard.Scripts.Network.Data.TaskData.Ranking.MyMasterPointHistories;

namespace Wizard
{
    public class CrossoverPortal : UIBase
    {
        #region SerializeField

        [SerializeField]
        private UITexture _bgTexture = null;

        [SerializeField]
        private UILabel _periodLabel = null;

        [SerializeField]
        private UITexture _rankTexture = null;

        [SerializeField]
        private UILabel _pointNameLabel = null;

        [SerializeField]
        private UILabel _pointValueLabel = null;

        [SerializeField]
        private GameObject _nextRootObj = null;

        [SerializeField]
        private UILabel _nextValueLabel = null;

        [SerializeField]
        private UIGauge _pointGauge = null;

        [SerializeField]
        private UIButton _rankListButton = null;

        [SerializeField]
        private UIButton _masterMenuButton = null;

        [SerializeField]
        private GameObject _masterMenuDisableObj = null;

        [SerializeField]
        private UIButton _restrictedCardButton = null;

        [SerializeField]
        private UIButton _tipsButton = null;

        [SerializeField]
        private UIButton _detailButton = null;

        [SerializeField]
        private UITexture _crossoverIconTexture = null;

        [SerializeField]
        private CrossoverRewardListDialog _rewardListDialog = null;

        [SerializeField]
        private MasterMenu _masterMenuPrefab = null;

        #endregion

        #region Constants

        private const string ICON_TEXTURE_NAME = "icon_crossover_i";

        #endregion

        #region Fields

        /// <summary>
        /// Every asset path this screen loads, with duplicates skipped by AddLoadPath and the
        /// master menu's paths appended. Final releases the whole list and then empties it.
        /// </summary>
        private List<string> _loadPathList = new List<string>();

        /// <summary>
        /// Announcement ids from the server; an empty value or "0" means no announcement, and the
        /// matching button then shows a message dialog.
        /// </summary>
        private string _restrictedCardId = String.Empty;
        private string _detailId = String.Empty;
        /// <summary>
        /// These point values and the reward list are replaced on each Setup response and passed to
        /// the reward dialog.
        /// </summary>
        private int _currentRewardPoint = 0;
        private int _maxRewardPoint = 0;
        private List<CrossoverRewardInfo> _rewardInfoList = new List<CrossoverRewardInfo>();

        private MasterMenu _masterMenu = null;
        /// <summary>
        /// Becomes true only through the master menu's completion callback. Later LoadResources
        /// runs in the same open then skip LoadAndSet, and Final resets it so the next open loads
        /// again.
        /// </summary>
        private bool _isInitializedMasterMenu = false;

        /// <summary>
        /// Read once per open in Init; only DisplayFirstTips uses it.
        /// </summary>
        private CrossoverPortalParam _param = null;

        #endregion

        #region Properties

        /// <summary>
        /// Read from static player data on every access, so each check sees the current rank.
        /// </summary>
        private bool IsMasterRank
        {
            get { return PlayerStaticData.IsMasterRank(Format.Crossover); }
        }

        #endregion

        #region UIBase override

        public override bool IsUseCommonBackground()
        {
            return true;
        }

        public override void onFirstStart()
        {
            IsShowFooterMenu = true;
            base.onFirstStart();
        }

        protected override void onOpen()
        {
            base.onOpen();
            // Init is a coroutine, so the screen fills in after the server replies and the assets
            // load.
            StartCoroutine(Init());
        }

        protected override void onClose()
        {
            // Assets are released before the base close runs.
            Final();
            base.onClose();
        }

        #endregion

        #region Initialize

        /// <summary>
        /// 初期化.
        /// </summary>
        private IEnumerator Init()
        {
            _param = UIManager.GetInstance().GetCurrentSceneParam<CrossoverPortalParam>();

            InitTopBar();
            InitFooter();
            // Waits here because LoadResources calls LoadAndSet on _masterMenu for master-rank
            // players, so the menu must exist before Setup.
            yield return StartCoroutine(InitMasterMenu());

            // SetupLayout only starts a coroutine; when assets still have to load, this onComplete
            // runs before the layout callback finishes.
            Setup(() =>
            {
                UIManager.GetInstance().OnReadyViewScene();
            });
        }

        /// <summary>
        /// 終了処理.
        /// </summary>
        private void Final()
        {
            // This also removes the paths the master menu added. Clearing the list and resetting
            // the flag make the next open load everything again.
            Toolbox.ResourcesManager.RemoveAssetGroup(_loadPathList);
            _loadPathList.Clear();
            _isInitializedMasterMenu = false;
        }

        #endregion

        #region Prepare

        /// <summary>
        /// ヘッダー生成.
        /// </summary>
        private void InitTopBar()
        {
            UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
            // Index 0 here and in InitFooter both point to the My Page entry.
            param.MyPageMenuIndex = 0;
            param.IsCutCardMotion = true;
            
            var topBar = UIManager.GetInstance().CreateTopBar(gameObject, Data.SystemText.Get("Common_0166"), UIManager.ViewScene.MyPage, true, param);
            topBar.gameObject.layer = LayerMask.NameToLayer("MyPage");
        }

        /// <summary>
        /// フッター生成.
        /// </summary>
        private void InitFooter()
        {
            UIManager manager = UIManager.GetInstance();

            // 戻るボタンを設定
            manager.setBackScene(gameObject, UIManager.ViewScene.MyPage);

            // マイページのフッターボタンを選択状態にする
            manager._Footer.UpdateCurrentIndex(0);
        }

        private IEnumerator InitMasterMenu()
        {
            // Players below master rank skip the request, and no menu is created in this open.
            if (IsMasterRank)
            {
                RankingMasterMyHistoriesTask task = new RankingMasterMyHistoriesTask(RankingMasterMyHistoriesTask.FormatType.Crossover);
                yield return Cute.Toolbox.NetworkManager.Connect(
                    task,
                    (code) =>
                    {
                        // A menu left over from an earlier open is destroyed first, so reopening
                        // never stacks two menus.
                        if (_masterMenu != null)
                        {
                            Destroy(_masterMenu.gameObject);
                        }
                        _masterMenu = Instantiate(_masterMenuPrefab, transform);
                        UIManager.GetInstance().AttachAtlas(_masterMenu.gameObject, true);
                        _masterMenu.Create(new List<Format>() { Format.Crossover });
                    },
                    null,
                    null,
                    true,
                    false,
                    true,
                    true
                    );
            }
        }

        #endregion

        #region Setup

        /// <summary>
        /// 表示設定.
        /// </summary>
        /// <param name="onComplete"></param>
        private void Setup(Action onComplete = null)
        {
            CrossoverInfoTask task = new CrossoverInfoTask();
            StartCoroutine(Toolbox.NetworkManager.Connect(
                task,
                (code) =>
                {
                    // Each response overwrites the cached ids, points and rewards, which is how
                    // UpdateRewardList refreshes them.
                    _restrictedCardId = task.RestrictedCardAnnounceId;
                    _detailId = task.DetailAnnounceId;
                    _currentRewardPoint = task.CurrentBP;
                    _maxRewardPoint = task.MaxBP;
                    _rewardInfoList = task.RewardInfoList;

                    _periodLabel.text = Data.SystemText.Get("Quest_0007", ConvertTime.ToLocal(task.BeginTime, task.EndTime, ConvertTime.FORMAT.TIME_DATE_LONG));

                    // This runs on every Setup, including the refreshes from UpdateRewardList, so
                    // the whole layout is rebuilt each time.
                    SetupLayout();

                    onComplete.Call();
                },
                null,
                null,
                true,
                false,
                true,
                true));
        }

        /// <summary>
        /// レイアウト表示設定.
        /// </summary>
        private void SetupLayout()
        {
            // Everything below needs the loaded textures, so it runs in the completion callback
            // after LoadResources.
            StartCoroutine(LoadResources(() =>
            {
                // 背景
                SetupBackground();

                // 各種ボタンリスナー
                SetupButtonCallback();

                // 初回遷移の際のチュートリアル表示
                DisplayFirstTips();

                // マスターメニュー
                SetupMasterMenu();

                // ランク情報
                SetupRank();

                // The dialog gets UpdateRewardList as its callback, so it can request fresh data
                // after a change.
                _rewardListDialog.Setup(_rewardInfoList, _currentRewardPoint, _maxRewardPoint, IsMasterRank, UpdateRewardList);
            }));
        }

        /// <summary>
        /// アセット読み込み.
        /// </summary>
        /// <param name="onFinish"></param>
        /// <returns></returns>
        private IEnumerator LoadResources(Action onFinish)
        {
            // isLoad turns true only when at least one new path is added. On a refresh every path
            // is already listed, so the group load is skipped.
            bool isLoad = false;
            var resourceManager = Toolbox.ResourcesManager;

            // クロスオーバーアイコンテキスチャ
            isLoad |= AddLoadPath(resourceManager.GetAssetTypePath(ICON_TEXTURE_NAME, ResourcesManager.AssetLoadPathType.UiOtherTexture, false));

            // ランクアイコンテキスチャ(ユーザー)
            isLoad |= AddLoadPath(Toolbox.ResourcesManager.GetAssetTypePath(PlayerStaticData.UserRank(Format.Crossover).ToString("00"), ResourcesManager.AssetLoadPathType.RankIcon_L, false));

            // ランキング表示画像
            isLoad |= AddLoadPath(ProfileRankList.GetResourceList(ProfileRankList.DisplayType.Crossover));
            
            if (isLoad)
            {
                // The call is given the whole accumulated list, not only the paths that were new.
                yield return StartCoroutine(resourceManager.LoadAssetGroupAsync(_loadPathList));
            }

            // The menu reports its own asset paths through the first callback, and they go into
            // _loadPathList so Final releases them too.
            if (!_isInitializedMasterMenu && IsMasterRank)
            {
                _masterMenu.LoadAndSet(
                    (list) => 
                    {
                        _loadPathList.AddRange(list);
                    },
                    () =>
                    {
                        _isInitializedMasterMenu = true;
                    });
            }

            onFinish.Call();
        }

        /// <summary>
        /// 読み込みパス追加.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool AddLoadPath(string path)
        {
            // A repeated path adds nothing and returns false, so it alone never triggers a load.
            if (_loadPathList.Contains(path))
            {
                return false;
            }

            _loadPathList.Add(path);
            return true;
        }

        /// <summary>
        /// The loop uses |= rather than ||, so every path is added even after one has already
        /// returned true.
        /// </summary>
        private bool AddLoadPath(List<string> pathList)
        {
            var isLoad = false;

            foreach (var path in pathList)
            {
                isLoad |= AddLoadPath(path);
            }

            return isLoad;
        }

        /// <summary>
        /// 背景テクスチャ非表示.
        /// </summary>
        private void SetupBackground()
        {
            // The screen relies on the common background instead, since IsUseCommonBackground
            // returns true.
            _bgTexture.gameObject.SetActive(false);
        }

        /// <summary>
        /// 初回ガイド表示.
        /// </summary>
        private void DisplayFirstTips()
        {
            // The param is built from a status value; when it marks the guide as already shown,
            // the first-visit check is skipped.
            if (_param.IsSkipFirstTips)
            {
                return;
            }

            UIManager.GetInstance().CheckFirstTips(FirstTips.TipsType.Crossover);
        }

        /// <summary>
        /// ボタン押下時のリスナー設定.
        /// </summary>
        private void SetupButtonCallback()
        {
            // Assigning onClick replaces any earlier handler, so rewiring on each refresh never
            // stacks duplicate callbacks.
            UIEventListener.Get(_rankListButton.gameObject).onClick = OnClickRankListButton;
            UIEventListener.Get(_masterMenuButton.gameObject).onClick = OnClickMasterMenuButton;
            UIEventListener.Get(_restrictedCardButton.gameObject).onClick = OnClickRestrictCardButton;
            UIEventListener.Get(_tipsButton.gameObject).onClick = OnClickTipsButton;
            UIEventListener.Get(_detailButton.gameObject).onClick = OnClickDetailButton;
        }

        /// <summary>
        /// マスターメニュー.
        /// </summary>
        private void SetupMasterMenu()
        {
            RankingMasterHistory history;

            // The button is active only when the history under key 104 has at least one entry and
            // the player is master rank. In every other case the disabled placeholder is shown,
            // which also keeps OnClickMasterMenuButton from running without a menu.
            if (Data.RankingMasterMyHistories.TryGetValue(104, out history) && history.rankingHistories != null && history.rankingHistories.Count > 0 && IsMasterRank)
            {
                _masterMenuButton.gameObject.SetActive(true);
                _masterMenuDisableObj.SetActive(false);
            }
            else
            {
                _masterMenuButton.gameObject.SetActive(false);
                _masterMenuDisableObj.SetActive(true);
            }
        }

        /// <summary>
        /// ランク情報表示.
        /// </summary>
        private void SetupRank()
        {
            // ランクアイコンテキスチャ
            var path = Toolbox.ResourcesManager.GetAssetTypePath(PlayerStaticData.UserRank(Format.Crossover).ToString("00"), ResourcesManager.AssetLoadPathType.RankIcon_L, true);
            _rankTexture.mainTexture = Toolbox.ResourcesManager.LoadObject(path) as Texture;

            // Master-rank players see master points and every other player sees battle points,
            // each under its own label text.
            if (IsMasterRank)
            {
                _pointNameLabel.text = Data.SystemText.Get("Profile_0020");
                _pointValueLabel.text = PlayerStaticData.UserMasterPoint(Format.Crossover).ToString();
            }
            else
            {
                _pointNameLabel.text = Data.SystemText.Get("Profile_0010");
                _pointValueLabel.text = PlayerStaticData.UserBattlePoint(Format.Crossover).ToString();
            }

            var nextExp = PlayerStaticData.UserNextRankExp(Format.Crossover);

            // At max rank the next-rank block is hidden and the gauge is drawn full.
            if (PlayerStaticData.IsMaxRank(Format.Crossover))
            {
                _nextRootObj.SetActive(false);
                _pointGauge.Value = 1.0f;
            }
            else
            {
                _nextRootObj.SetActive(true);
                _nextValueLabel.text = nextExp.ToString();

                var nowExp = PlayerStaticData.UserBattlePointEachRank(Format.Crossover);

                // Progress is the share of this rank's span already earned; for example 300 points
                // earned with 700 still needed gives 300 / 1000 = 0.3.
                _pointGauge.Value = (float)nowExp / (float)(nowExp + nextExp);
            }

            // The gauge value is still set above, but master-rank players never see the gauge.
            _pointGauge.gameObject.SetActive(!IsMasterRank);

            // アイコンテクスチャ
            var textureIconPath = Toolbox.ResourcesManager.GetAssetTypePath(ICON_TEXTURE_NAME, ResourcesManager.AssetLoadPathType.UiOtherTexture, true);
            _crossoverIconTexture.mainTexture = Toolbox.ResourcesManager.LoadObject(textureIconPath) as Texture;
        }

        /// <summary>
        /// 報酬リスト更新.
        /// </summary>
        private void UpdateRewardList()
        {
            // Setup also reruns SetupLayout, whose callback sets up the dialog when loading
            // finishes, so the dialog's Setup is reached from both places.
            if (_rewardListDialog == null) { return; }
            Setup(() =>
            {
                _rewardListDialog.Setup(_rewardInfoList, _currentRewardPoint, _maxRewardPoint, IsMasterRank, UpdateRewardList);
            });
        }

        #endregion

        #region Callback

        /// <summary>
        /// ランキングボタン押下時のコールバック.
        /// </summary>
        /// <param name="g"></param>
        private void OnClickRankListButton(GameObject g)
        {
            var sound = GameMgr.GetIns().GetSoundMgr();
            sound.PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            ProfileRankList.Create(ProfileRankList.DisplayType.Crossover);
        }

        /// <summary>
        /// マスターバッジボタン押下時のコールバック.
        /// </summary>
        /// <param name="g"></param>
        private void OnClickMasterMenuButton(GameObject g)
        {
            var sound = GameMgr.GetIns().GetSoundMgr();
            sound.PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            // Both the decide sound and the dialog-open sound play before the menu opens.
            sound.PlaySe(Se.TYPE.SYS_DIALOG_OPEN);

            // Reachable only when SetupMasterMenu activated the button, which needs master rank,
            // the case in which InitMasterMenu created the menu.
            StartCoroutine(_masterMenu.Open());
        }

        /// <summary>
        /// 制限カード一覧.
        /// </summary>
        /// <param name="g"></param>
        private void OnClickRestrictCardButton(GameObject g)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            // An empty id or "0" counts as no announcement; the player then gets a closable notice
            // instead of the web view.
            if (string.IsNullOrEmpty(_restrictedCardId) || _restrictedCardId == "0")
            {
                var systemText = Data.SystemText;

                var dialog = UIManager.GetInstance().CreateDialogClose();
                dialog.SetSize(DialogBase.Size.M);
                dialog.SetTitleLabel(systemText.Get("Quest_0033"));
                dialog.SetText(systemText.Get("Quest_0034"), false);
                dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            }
            else
            {
                // お知らせ画面遷移
                UIManager.GetInstance().WebViewHelper.OpenAnnounceWebView(_restrictedCardId, null);
            }
        }

        /// <summary>
        /// ガイドボタン押下時のコールバック.
        /// </summary>
        /// <param name="g"></param>
        private void OnClickTipsButton(GameObject g)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            UIManager.GetInstance().StartFirstTips(FirstTips.TipsType.Crossover);
        }

        /// <summary>
        /// ポイント説明ボタン押下時のコールバック.
        /// </summary>
        /// <param name="g"></param>
        private void OnClickDetailButton(GameObject g)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            // Uses the same empty or "0" rule and the same notice texts as the restricted card
            // button.
            if (string.IsNullOrEmpty(_detailId) || _detailId == "0")
            {
                var systemText = Data.SystemText;

                var dialog = UIManager.GetInstance().CreateDialogClose();
                dialog.SetSize(DialogBase.Size.M);
                dialog.SetTitleLabel(systemText.Get("Quest_0033"));
                dialog.SetText(systemText.Get("Quest_0034"), false);
                dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            }
            else
            {
                // お知らせ画面遷移
                UIManager.GetInstance().WebViewHelper.OpenAnnounceWebView(_detailId, null);
            }
        }

        #endregion
    }
}
