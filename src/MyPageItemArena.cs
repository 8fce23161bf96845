/*
 * Runs the battle menu on My Page. It picks which card panels to show from the competition and
 * colosseum periods, and loads their textures once. Each Show waits for My Page data and for the
 * UI lock to clear, then either lays out the cards or opens the sub-menu chosen by an earlier GoTo
 * call. The shared field _startMenu carries that choice: a GoTo method must run before Show, and
 * ShowCoroutine resets it to CARD_PANEL once used. Clicking a card moves it left, fades the other
 * cards out and opens its sub-menu, often after a server task. Sub-menus replace the back button
 * through SetBackButtonHandler, which restores the previous handler after one press.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using static Cute.Toolbox;
using UnityEngine;
using Wizard;
using Wizard.RoomMatch;

/// <summary>
/// 対戦メニュー制御
/// </summary>
public class MyPageItemArena : MyPageItem
{
    /// <summary>
    /// Passes through to the shared Cute.Toolbox network manager; every server task in this class
    /// runs through NetworkManager.Connect as a coroutine.
    /// </summary>
    private static Cute.NetworkManager NetworkManager { get { return Cute.Toolbox.NetworkManager; } }
    /// <summary>
    /// Passes through to the shared resources manager: ShowCoroutine loads the panel textures as
    /// one group through it, and OnDestroy releases that same group.
    /// </summary>
    private static Cute.ResourcesManager ResourcesManager { get { return Cute.Toolbox.ResourcesManager; } }
    /// <summary>ヒーローズ開始時は対戦方法選択をスキップ</summary>
    private const int HEROES_SKIP_PAGE                  = 2;

    /// <summary>アリーナ設定ダイアログ表示強制depth</summary>
    public const int ARENA_CONFIG_DIALOG_DEPTH          = 100;

    /// <summary>大会作成から異常終了するエラー</summary>
    private const int GATHERING_CREATE_OLD_TIME_ERROR   = 5317;

    /// <summary>
    /// Two-panel layout: the first card goes 203 units left of centre and the second 203 units
    /// right. SetCardPanelAnimation applies these only when CardPanelList has exactly 2 entries.
    /// </summary>
    private readonly Vector3 CARD_POS_LEFT              = new Vector3(-203f, 0f, 0f);       //カードパネル左位置
    private readonly Vector3 CARD_POS_RIGHT             = new Vector3(203f, 0f, 0f);        //カードパネル右位置
    /// <summary>
    /// Three-panel layout: outer cards at x -367 and +367, with the middle card at x 0 raised 20 in
    /// y. SetCardPanelAnimation uses these only when there are exactly 3 panels.
    /// </summary>
    private readonly Vector3 CARD_POS_3_LEFT            = new Vector3(-367f, 0f, 0f);       //カードパネル3つ以上の場合の左位置
    private readonly Vector3 CARD_POS_CENTER            = new Vector3(0f, 20f, 0.0f);       //カードパネル3つ以上の場合の中央位置
    private readonly Vector3 CARD_POS_3_RIGHT           = new Vector3(367f, 0f, 0f);        //カードパネル3つ以上の場合の右位置
    /// <summary>
    /// Spot a selected card panel slides or is placed to while its sub-menu is open. Only x and y
    /// are read; the Vector3 built from them gets z = 0.
    /// </summary>
    private readonly Vector2 CARD_PANEL_LEFT_POS        = new Vector2(-328, 0f);
    /// <summary>
    /// Holds the resource paths of the listed card panels. It is filled once, on the first
    /// ShowCoroutine that loads textures, and OnDestroy releases and clears the same list.
    /// </summary>
    private List<string> _panelResources                = new List<string>();               //読み込みリソース一覧

    //大会一覧のバックボタンイベント(大会コード一覧と同時に開くとき用)
    private List<EventDelegate> _conventionMenuStartBackEvent;
    /// <summary>大会一覧画面遷移バックボタン設定ステータス</summary>
    private bool _isSetConventionListMenuBackEvent;

    /// <summary>
    /// Set by GoToColosseum. When true, the COLOSSEUM start in ShowCoroutine waits for a
    /// ColosseumEntryInfoTask. When false it calls ColosseumEntryInfoTaskSuccess directly with
    /// Success.
    /// </summary>
    private bool _goColosseumStartTask = false;                         /// <summary>闘技場開始時にColosseumEntryInfoTaskを行うか</summary>
    /// <summary>
    /// Tells ShowCoroutine which view to open. Each GoTo method sets it, and every non-default
    /// branch puts it back to CARD_PANEL, so a jump happens once and the next Show gives the plain
    /// card layout.
    /// </summary>
    private StartMenu _startMenu = StartMenu.CARD_PANEL;
    /// <summary>
    /// Read only by the CONVENTION start. Null opens the convention list; an instance skips the
    /// list and opens that convention's room menu. GoToConventionListMenu and GoToGatheringMenu
    /// clear it.
    /// </summary>
    private ConventionInfo _goConventionInfo = null;

    [SerializeField] private UIButton _conventionRoomJoinButton;                /// <summary>部屋に参加ボタン</summary>
    [SerializeField] private UIButton _conventionRoomCreateButton;              /// <summary>部屋を立てるボタン</summary>
    [SerializeField] private UIButton _conventionDeckViewButton;                /// <summary>デッキを見るボタン</summary>
    [SerializeField] private UnityEngine.GameObject _conventionButtonBase;    /// <summary>大会部屋作成、参加ボタンベース</summary>
    [SerializeField] private UnityEngine.GameObject cardPanelRoot;              /// <summary>カードパネルグループRoot</summary>
    [SerializeField] private UnityEngine.GameObject conventionMenuRoot;        /// <summary>大会仕様用ボタンパーツのRoot</summary>

    [SerializeField] private MyPageCardPanel _challengeCardPanel;               /// <summary>チャレンジカードパネル</summary>
    [SerializeField] public MyPageCardPanel _colosseumCardPanel;                /// <summary>闘技場カードパネル</summary>
    [SerializeField] private MyPageCardPanel _conventionCardPanel;              /// <summary>大会仕様カードパネル</summary>
    [SerializeField] private MyPageCardPanel _competitonCardPanel;              /// <summary>CLシリーズ戦カードパネル</summary>
    [SerializeField] private MyPageBattleCampaign _battleCampaignClass;         /// <summary>チャレンジ対戦メニュー用キャンペーン制御Class</summary>
    [SerializeField] private UnityEngine.GameObject _conventionBadge;          /// <summary>大会バッジ(大会招待が有るかどうかでバッジ表示を行う)</summary>
    [SerializeField] private UIButton _challengeCardPanelButton;                /// <summary>カードパネルボタンボタン</summary>
    [SerializeField] private UnityEngine.GameObject _challengeMenuRoot;        /// <summary>対戦タイプの選択用ボタンパーツのRoot</summary>
    [SerializeField] private ArenaConfigDialog _arenaConfigDialog;              /// <summary>アリーナ設定確認ダイアログ</summary>
    [SerializeField] private UnityEngine.GameObject _colosseumRoot;            /// <summary>闘技場詳細Root</summary>
    [SerializeField] private UnityEngine.GameObject _colosseumEntryRoot;      /// <summary>闘技場エントリーオブジェクトRoot</summary>
    [SerializeField] private UnityEngine.GameObject _competitionRoot;          /// <summary>CLシリーズ戦詳細Root</summary>
    [SerializeField] private UnityEngine.GameObject _competitionEntryRoot;    /// <summary>CLシリーズ戦エントリーオブジェクトRoot</summary>
    /// <summary>パネル画像Load済</summary>
    private bool _isPanelResourceLoaded                     = false;


    //大会メニュー
    [SerializeField] private UnityEngine.GameObject _conventionModeSelectRoot; /// <summary>大会メニュー分岐(大会/集会)選択Root</summary>
    [SerializeField] private UIButton _officialConventionButton;                /// <summary>公式大会ボタン</summary>
    [SerializeField] private UnityEngine.GameObject _conventionSelectGatheringInviteBadge;     /// <summary>集会招待バッジ</summary>
    [SerializeField] private UIButton _gatheringButton;                         /// <summary>集会ボタン</summary>

    [SerializeField] private UnityEngine.GameObject _gatheringActionSelectRoot;/// <summary>集会アクション分岐(開く/参加する)選択Root</summary>
    [SerializeField] private UIButton _gatheringCreateButton;                   /// <summary>集会を行うボタン</summary>
    [SerializeField] private UIButton _gatheringEntryButton;                    /// <summary>集会へ参加するボタン</summary>

    [SerializeField] private UnityEngine.GameObject _gatheringRunnninRoot;    /// <summary>じゅんび中の集会Root</summary>
    [SerializeField] private UnityEngine.GameObject _gatheringRunningBadge;   /// <summary>準備中の集会のバッジ</summary>
    [SerializeField] private UIButton _moveGatheringPageButton;                 /// <summary>じゅんび中の集会のページへ移動ボタン</summary>
    [SerializeField] private UnityEngine.GameObject _gatheringCreateDialogPrefab;/// <summary>集会開催ダイアログprefab</summary>
    [SerializeField] private UnityEngine.GameObject _gatheringEntryBadge;     /// <summary>集会参加バッジ</summary>
    /// <summary>
    /// Copied from the competition data on the first CardPanelInitialize only. After that it
    /// changes only when the competition EntryAction sets it true.
    /// </summary>
    private bool _isCompetitionEntry;                                           /// <summary>ペアマッチエントリー状態</summary>

    [SerializeField] private UILabel _conventionCardButtonTitle;                /// <summary>大会仕様ボタンタイトルラベル</summary>
    [SerializeField] private UILabel _conventionCardButtonSubTitle;             /// <summary>大会仕様ボタンサブタイトルラベル</summary>

    [SerializeField] private UnityEngine.GameObject _deckEntryLimitRoot;      /// <summary>デッキエントリー制限残り時間Root</summary>
    [SerializeField] private UILabel _deckEntryLimitLabel;                      /// <summary>デッキエントリー制限残り時間ラベル</summary>
    [SerializeField] private UnityEngine.GameObject _gatheringEntryLimitRoot; /// <summary>集会制限残り時間Root</summary>
    [SerializeField] private UILabel _gatheringEntryLimitLabel;                 /// <summary>集会制限残り時間ラベル</summary>
    [SerializeField] private ConventionListUI _conventionListPrefab;            /// <summary>大会一覧プレハブ</summary>
    /// <summary>
    /// Created in ShowConventionListMenu as a child of this object. Any older instance is destroyed
    /// first, so at most one list built here exists at a time.
    /// </summary>
    private ConventionListUI _conventionList;                                   /// <summary>大会一覧メニュー</summary>


    /// <summary>
    /// Value returned by SetMaintenanceVisible for the gathering button. It is stored so the next
    /// call to SetMaintenanceVisible receives the previous plate.
    /// </summary>
    private CardPanelMaintenancePlate _gatheringAllMaintenancePlate;            /// <summary>集会全体メンテナンス表示</summary>
    /// <summary>
    /// Same handling as the plate above, but for the create-gathering button and the
    /// GATHERING_CREATE maintenance code.
    /// </summary>
    private CardPanelMaintenancePlate _gatheringCreateMaintenancePlate;         /// <summary>集会作成メンテナンス表示</summary>

    /// <summary>
    /// 公式大会が利用可能か.
    /// </summary>
    private bool IsEnableOfficialConvention
    {
        // True for players who joined a convention or who are admin watchers. When false,
        // ShowCoroutine puts the convention card into GATHERING_ALL maintenance. The gathering
        // menus then also give the back button no way back to the official/gathering choice.
        get { return Data.MyPage.data._isJoinConvention || Data.MyPage.data._isAdminWatcher; }
    }

    /// <summary>
    /// Views ShowCoroutine can open directly. CARD_PANEL is the resting value, and every other case
    /// is reset to it after use.
    /// </summary>
    private enum StartMenu
    {
        CARD_PANEL,
        COLOSSEUM,
        CONVENTION,
        CHALLENGE,
        GATHERING,
        COMPETITION,
    }

    private MyPageMenu _myPageMenu;

    /// <summary>CLシリーズ戦の初回初期化済みか</summary>
    private bool _firstCompetitionInitialize;

    /// <summary>
    /// Runs once with the parent menu; base initialisation waits until CardPanelInitialize, after
    /// the panel list is known. The default positions saved here let RestoreDefaultPosition put
    /// each sub-menu root back before AppearAnimation slides it in again.
    /// </summary>
    public override void Initialize(MyPageMenu parent)
    {
        _myPageMenu = parent;
        cardPanelRoot.SetActive(true);
        // The roots' positions are recorded before any tween runs, so the saved values are the
        // scene's layout positions and not a point partway through a slide.
        SaveDefaultPosition(_challengeMenuRoot);
        SaveDefaultPosition(_colosseumRoot);
        SaveDefaultPosition(_competitionRoot);
        SaveDefaultPosition(_conventionButtonBase);
        SaveDefaultPosition(_conventionModeSelectRoot);
        SaveDefaultPosition(_gatheringActionSelectRoot);
        SaveDefaultPosition(_gatheringRunnninRoot);
        // アイコン取得
        _colosseumCardPanel.GetComponent<ColosseumCardPanel>().MyPageFreeEntryIcon
            = _colosseumEntryRoot.GetComponent<ColosseumEntry>()._freeEntryIcon;
        _gatheringEntryLimitRoot.SetActive(false);
    }

	/// <summary>
	/// Called from ShowCoroutine on every Show once My Page data has arrived. A competition period
	/// wins over a colosseum period: during a competition the panels are challenge, competition and
	/// convention, even if a colosseum period is also open. With neither period there are only two
	/// panels.
	/// </summary>
	public void CardPanelInitialize()
    {
        // カードの表示数を決める
        ArenaCompetition competitionData = Data.ArenaData.CompetitionData;
        if (competitionData.IsCompetitionPeriod)
        {
            // 初回のえんとり状態記憶
            if (!_firstCompetitionInitialize)
            {
                _firstCompetitionInitialize = true;
                _isCompetitionEntry = competitionData.IsEntry;
            }
            SetCardPanelList(_challengeCardPanel, _competitonCardPanel, _conventionCardPanel);
            CompetitionCardPanel competitonCardPanel = _competitonCardPanel.GetComponent<CompetitionCardPanel>();
            competitonCardPanel.IsEntry = competitionData.IsEntry;
            // Replaced on every call, so only one entry callback exists. After an entry it
            // refreshes the competition card image at once, without waiting for new My Page data.
            _competitionEntryRoot.GetComponent<CompetitionEntry>().EntryAction = () =>
                {
                    _isCompetitionEntry = true;
                    competitonCardPanel.IsEntry = _isCompetitionEntry;
                    competitonCardPanel.PanelImageUpdate();
                };
        }
        else
        {
            if (Data.ArenaData.ColosseumData.IsColosseumPeriod)
            {
                //	闘技場の仕様期間内であれば、カードを表示
                SetCardPanelList(_challengeCardPanel, _colosseumCardPanel, _conventionCardPanel);
            }
            else
            {
                SetCardPanelList(_challengeCardPanel, _conventionCardPanel);
            }
        }

        // base.Initialize runs here, after SetCardPanelList, and uses the parent stored by
        // Initialize.
        base.Initialize(_myPageMenu);
    }

    /// <summary>
    /// Hides every convention and gathering part synchronously, so nothing from a previous visit
    /// shows while ShowCoroutine waits. The rest of the work runs as a coroutine started on the
    /// UIManager instance, not on this component.
    /// </summary>
    public override void Show(bool skipCardAnimation = false)
    {
        base.Show(skipCardAnimation);

        if (_conventionList != null)
        {
            _conventionList.gameObject.SetActive(false);
        }

        // 大会仕様ボタンパーツ
        conventionMenuRoot.SetActive(false);

        _conventionCardPanel.gameObject.SetActive(false);
        _competitionEntryRoot.gameObject.SetActive(false);

        _conventionModeSelectRoot.gameObject.SetActive(false);
        _gatheringActionSelectRoot.gameObject.SetActive(false);
        _gatheringRunnninRoot.gameObject.SetActive(false);

        _conventionBadge.gameObject.SetActive(false);

        UIManager.GetInstance().StartCoroutine(ShowCoroutine());
    }

    /// <summary>
    /// Order matters: My Page data must arrive before CardPanelInitialize can choose panels, and
    /// the UI lock must clear before textures load. Panels are hidden before base.Show so each
    /// start branch chooses what appears. The badge, convention-mode flag, label and campaign
    /// updates at the end run for every branch.
    /// </summary>
    private IEnumerator ShowCoroutine()
    {
        // 対戦タイプの選択ボタン
        _challengeMenuRoot.SetActive(false);
        _colosseumEntryRoot.SetActive(false);   //闘技場
        _competitionEntryRoot.SetActive(false); //CLシリーズ戦
        
        // マイページ情報の取得完了を待つ

        while (!MyPageMenu.IsMyPageRequestEnd)
        {
            // Polls once per frame until the parent menu reports its My Page request has finished.
            yield return null;
        }


        // データ受信後にカードパネルを初期化する
        CardPanelInitialize();

        //通信が終わるまで待機
        while (UIManager.GetInstance().IsLocked())
        {
            // Waits once per frame while the UI is locked, so panel setup and the texture load do
            // not start during another operation.
            yield return null;
        }

        // カードパネル画像を読み込む
        if (!_isPanelResourceLoaded)
        {
            // Set before the first yield, so a second Show that arrives during the load skips this
            // block and does not add the paths to _panelResources again.
            _isPanelResourceLoaded = true;
            // A centre loading indicator covers the group load and is closed only after every
            // panel has its texture attached.
            UIManager.GetInstance().createInSceneCenterLoading(false);
            foreach (MyPageCardPanel cardPanel in CardPanelList)
            {
                _panelResources.Add(cardPanel.GetResourcePath());
            }

            // カードパネル画像を読み込んでから始める
            yield return ResourcesManager.LoadAssetGroupSync(_panelResources, null, true);

            foreach (MyPageCardPanel cardPanel in CardPanelList)
            {
                cardPanel.AttachCardPanelTexture();
            }

            UIManager.GetInstance().closeInSceneCenterLoading();
        }

        // All panels start inactive. SetCardPanelAnimation or a start branch then switches on only
        // the ones meant to appear.
        foreach (MyPageCardPanel cardPanel in CardPanelList)
        {
            cardPanel.gameObject.SetActive(false);
        }

        base.Show();
        // Without joining a convention or being an admin watcher, the convention card gets the
        // GATHERING_ALL maintenance type before layout.
        if (!IsEnableOfficialConvention)
        {
            _conventionCardPanel.MaintenanceType = NetworkDefine.MAINTENANCE_TYPE.GATHERING_ALL;
        }

        // 大会や集会など
        _conventionButtonBase.SetActive(false);

        // _startMenu is reset inside the branches, so the original value is kept here for the
        // label check at the end. The CONVENTION branch does its own label update in its callback.
        StartMenu saveStartMenu = _startMenu;//大会用保存

        // A jump to the challenge menu lays out the cards and then opens the challenge sub-menu,
        // as if the challenge card had been clicked.
        if (_startMenu == StartMenu.CHALLENGE)
        {
            _startMenu = StartMenu.CARD_PANEL;
            SetCardPanelAnimation();
            ShowChallengInfo();
        }
        else if (_startMenu == StartMenu.COLOSSEUM)
        {
            // The colosseum jump ends any running fade on its card, opens the entry screen (after
            // the server task if one was requested), lays out all cards, and then keeps only the
            // colosseum card, fading it in at the left spot.
            _startMenu = StartMenu.CARD_PANEL;

            // カードアニメーションの速やかな終了
            UITweenAlpha uiTweenAlpha = _colosseumCardPanel.gameObject.GetComponent<UITweenAlpha>();
            if (uiTweenAlpha != null)
            {
                uiTweenAlpha.End();
            }

            // 闘技場開始タスク
            if (_goColosseumStartTask)
            {
                var task = new ColosseumEntryInfoTask();
                // The layout below waits until the task finishes and its success callback has
                // opened the entry screen.
                yield return UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(task, ColosseumEntryInfoTaskSuccess));
            }
            else
            {
                // No server call: the entry screen opens with the data already loaded, as if the
                // task had succeeded.
                ColosseumEntryInfoTaskSuccess(NetworkTask.ResultCode.Success);
            }

            SetCardPanelAnimation();
            CardAnimation.SetCardPanelAngle();

            // 闘技場カードを真ん中に表示
            for (int i = 0; i < CardPanelList.Length; i++)
            {
                CardPanelList[i].gameObject.SetActive(false);
            }
            // Every panel was switched off just above, so only the colosseum card is visible. It
            // is placed directly at the left spot and starts at alpha 0.
            _colosseumCardPanel.gameObject.SetActive(true);
            _colosseumCardPanel.gameObject.transform.localPosition = new Vector3(CARD_PANEL_LEFT_POS.x, CARD_PANEL_LEFT_POS.y);
            _colosseumCardPanel.GetComponent<UIPanel>().alpha = 0.0f;
            // The card's effect is switched on only once the fade-in has finished.
            FadeInObject(_colosseumCardPanel.gameObject.AddMissingComponent<UITweenAlpha>(), () =>
            {
                _colosseumCardPanel.EffectActive = true;
            });
        }
        else if (_startMenu == StartMenu.CONVENTION)
        {
            // The convention jump fetches convention info first. The callback then shows either
            // the list or the room menu, depending on _goConventionInfo, and activates the
            // convention card at the left spot.
            _startMenu = StartMenu.CARD_PANEL;

            var task = new ConventionInfoTask();
            // カードアニメーションの速やかな終了
            UITweenAlpha uiTweenAlpha = _conventionCardPanel.gameObject.GetComponent<UITweenAlpha>();
            if (uiTweenAlpha != null)
            {
                uiTweenAlpha.End();
            }

            Action<NetworkTask.ResultCode> callbackAction = result =>
            {
            	if (_goConventionInfo == null) {
                    ShowConventionListMenu(task);
                    // Only the list path refreshes the label. ShowConventionRoomMenu writes its
                    // own titles and deck-entry text.
                    UpdateConventionCardPanelLabelOnConventionSelect();
                } else {
                    ShowConventionRoomMenu(task, _goConventionInfo);
                }

                conventionMenuRoot.SetActive(true);
                _conventionCardPanel.gameObject.SetActive(true);
                TweenMoveTo(_conventionCardPanel.gameObject, CARD_PANEL_LEFT_POS.x, CARD_PANEL_LEFT_POS.y);
                IsEnableFooterCurrentMenu = true;
                Parent.SetBackButtonEnable();
            };

            yield return StartCoroutine(NetworkManager.Connect(task, callbackAction));
        }
        else if (_startMenu == StartMenu.GATHERING)
        {
            // The gathering jump shows the convention card and the gathering menu at once, with no
            // server call. The menu depends on whether the player already has a gathering entry.
            _startMenu = StartMenu.CARD_PANEL;
            
            conventionMenuRoot.SetActive(true);
            _conventionCardPanel.gameObject.SetActive(true);
            IsEnableFooterCurrentMenu = true;
            Parent.SetBackButtonEnable();

            if (Data.MyPageNotifications.data.GatheringMyPageInfo.IsEntry)
            {
                ShowGatheringActiveMenu();
            }
            else
            {
                ShowGatheringCreateOrEntry();
            }

            // Card movement is stopped before the convention card is tweened left, so the two
            // motions do not run together.
            CardAnimation.StopMove();
            TweenMoveTo(_conventionCardPanel.gameObject, CARD_PANEL_LEFT_POS.x, CARD_PANEL_LEFT_POS.y);
        }
        else if (_startMenu == StartMenu.COMPETITION)
        {
            _startMenu = StartMenu.CARD_PANEL;
            CompetitionDirectShow();
        }
        else
        {
            // Default start: the normal card layout. The convention card's click list is cleared
            // before its handler is added, so repeated Shows do not stack handlers.
            ShowCardPanel();
            _conventionCardPanel.GetComponent<UIButton>().onClick.Clear();
            _conventionCardPanel.GetComponent<UIButton>().onClick.Add(new EventDelegate(delegate
            {
                OnClickConventionCardPanel();
            }));
        }

        // Runs for every start branch, so badges always match the latest notification data.
        // Convention mode is switched off on each Show.
        ShowGatheringBadge();
        Convention.Offline.IsConventionMode = false;

        // Skipped after a convention jump because that branch refreshes the label in its own
        // callback (list path) or sets room titles.
        if (saveStartMenu != StartMenu.CONVENTION)
        {
            UpdateConventionCardPanelLabelOnConventionSelect();    //大会選択時、ボタンのテロップをそれ用にする
        }

        //キャンペーン用の画像等をロード
        StartCoroutine(_battleCampaignClass.Init());
    }

    /// <summary>
    /// Sets the competition title only; CompetitionDirectShow and CompetitionEntryInfo both use it.
    /// </summary>
    public void CompetitionShow()
    {
        TopBar.SetTitleLabel(Data.SystemText.Get("Competition_0006"));
    }

	/// <summary>
	/// CLシリーズ戦メニューを直接表示する
	/// </summary>
	public void CompetitionDirectShow()
    {
        // Opens the competition entry screen without a click. It ends the card's fade, shows the
        // entry roots with the slide-in animation, and then turns off every panel except the
        // competition card, which is placed at the left spot at alpha 0 and faded in.
        CompetitionShow();

        //カードパネルのアニメーションの速やかな終了
        UITweenAlpha uiTweenAlpha = _competitonCardPanel.gameObject.GetComponent<UITweenAlpha>();
        if (uiTweenAlpha != null)
        {
            uiTweenAlpha.End();
        }

        IsEnableFooterCurrentMenu = true;
        Parent.SetBackButtonEnable();

        //CLシリーズ戦カードパネルを非表示
        FadeOutCardPanelAndNonActive(_competitonCardPanel);
        _competitionEntryRoot.SetActive(true);
        RestoreDefaultPosition(_competitionRoot);
        AppearAnimation(_competitionRoot, "");
        MyPageMenu.Instance.SetDefaultBackButtonHandler();

        //カードパネルを中央表示
        for (int i = 0; i < CardPanelList.Length; i++)
        {
            CardPanelList[i].gameObject.SetActive(false);
        }
        _competitonCardPanel.gameObject.SetActive(true);
        // The competition card's iTween is removed before its position is written directly on the
        // next line.
        RemoveITween(_competitonCardPanel.gameObject);
        _competitonCardPanel.transform.localPosition = new Vector3(CARD_PANEL_LEFT_POS.x, CARD_PANEL_LEFT_POS.y);
        _competitonCardPanel.GetComponent<UIPanel>().alpha = 0.0f;
        FadeInObject(_competitonCardPanel.gameObject.AddMissingComponent<UITweenAlpha>(), () =>
        {
            _competitonCardPanel.EffectActive = true;
        });
    }

    //大会カードをクリック時
    private void OnClickConventionCardPanel()
    {
        // Clicks are ignored while cards are still moving. Admin watchers take the ID-input path
        // and get none of the menu setup below.
        if (CardAnimation.IsCardMoving)
        {
            return;
        }

        if (Data.MyPage.data._isAdminWatcher)
        {
            OnClickConventionCardPanelForAdmin();
            return;
        }

        conventionMenuRoot.SetActive(true);
        Parent.SetDefaultBackButtonHandler();
        Parent.SetBackButtonEnable();

        IsEnableFooterCurrentMenu = true;
        // The card animation is told which panel index was chosen, using the convention card's own
        // Index.
        CardAnimation.OnClicked(_conventionCardPanel.Index, true);

        // The convention card and every other card lose their click handlers, so clicking again
        // while the sub-menu is open does nothing until Show wires them again.
        _conventionCardPanel.GetComponent<UIButton>().onClick.Clear();
        AllClickEventClear();
        FadeOutCardPanelAndNonActive(_challengeCardPanel);
        FadeOutCardPanelAndNonActive(_colosseumCardPanel);
        FadeOutCardPanelAndNonActive(_competitonCardPanel);
        TweenMoveTo(_conventionCardPanel.gameObject, CARD_PANEL_LEFT_POS.x, CARD_PANEL_LEFT_POS.y);

        // Convention members choose between official conventions and gatherings. Everyone else
        // goes straight to the gathering menu, with no decide sound because no menu button was
        // pressed.
        if (Data.MyPage.data._isJoinConvention)
        {
            ShowConventionSelectMenu();
        }
        else
        {
            OnClickGathering(false);
        }
    }

    /// <summary>
    /// Also reached from several back handlers, so it fully rewires its two buttons on each call.
    /// The invite badge lights when there is a gathering invite or a matching notification. The
    /// maintenance plate sits one depth above the gathering button's label so it draws on top.
    /// </summary>
    private void ShowConventionSelectMenu()
    {
        // 集会ボタンを最初に出しておく
        FadeUtility.ShowSoon(_gatheringButton.gameObject);
        FadeUtility.ShowSoon(_officialConventionButton.gameObject);
        RestoreDefaultPosition(_conventionModeSelectRoot);
        AppearAnimationFromRight(_conventionModeSelectRoot);
        TopBar.SetTitleLabel(Data.SystemText.Get("MyPage_0024"));

        _conventionSelectGatheringInviteBadge.SetActive(Data.MyPageNotifications.data.IsInviteGathering
            || Data.MyPageNotifications.data.GatheringMyPageInfo.IsMatchingNotification);
        _gatheringButton.onClick.Clear();
        _gatheringButton.onClick.Add(new EventDelegate(() => OnClickGathering(true)));

        _officialConventionButton.onClick.Clear();
        _officialConventionButton.onClick.Add(new EventDelegate(() => OnClickOfficialConvention()));

        bool maintenance = Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.GATHERING_ALL);
        _gatheringAllMaintenancePlate = SetMaintenanceVisible(maintenance,
            _gatheringButton, _gatheringAllMaintenancePlate, _gatheringButton.GetComponentInChildren<UILabel>().depth + 1);
    }

    /// <summary>
    /// Counterpart of the ShowSoon calls in ShowConventionSelectMenu: fades both choice buttons out
    /// and deactivates them.
    /// </summary>
    private void FadeOutConventionGatheringSelect()
    {
        FadeUtility.FadeOutObjectAndNonActive(_gatheringButton.gameObject);
        FadeUtility.FadeOutObjectAndNonActive(_officialConventionButton.gameObject);
    }

    /// <summary>
    /// Three badges from two flags: the convention badge shows if either an invite or a matching
    /// notification exists, the entry badge only for an invite, the running badge only for a
    /// matching notification.
    /// </summary>
    public void ShowGatheringBadge()
    {
        _conventionBadge.SetActive(Data.MyPageNotifications.data.IsInviteGathering
            || Data.MyPageNotifications.data.GatheringMyPageInfo.IsMatchingNotification);
        _gatheringEntryBadge.SetActive(Data.MyPageNotifications.data.IsInviteGathering);
        _gatheringRunningBadge.SetActive(Data.MyPageNotifications.data.GatheringMyPageInfo.IsMatchingNotification);
    }

    /// <summary>
    /// Clears the convention card's click list again before starting the official flow, so the card
    /// cannot be clicked into the menu a second time.
    /// </summary>
    private void OnClickOfficialConvention()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
        FadeOutConventionGatheringSelect();
        _conventionCardPanel.GetComponent<UIButton>().onClick.Clear();
        OnClickConventionCardButtonNew();
    }

    /// <summary>
    /// The gathering button's own handler is cleared first, so fast repeated presses cannot start
    /// this twice. An existing entry decides between the running-gathering menu and the create/join
    /// choice.
    /// </summary>
    private void OnClickGathering( bool playSe )
    {
        if (playSe) {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
        }
        IsEnableFooterCurrentMenu = true;
        _gatheringButton.onClick.Clear();
        FadeOutConventionGatheringSelect();

        if (Data.MyPageNotifications.data.GatheringMyPageInfo.IsEntry)
        {
            ShowGatheringActiveMenu();
        }
        else
        {
            ShowGatheringCreateOrEntry();
        }
    }

    /// <summary>
    /// Back returns to the official/gathering choice only when official conventions are available.
    /// Otherwise it uses the parent's default handler, since that choice was never shown.
    /// </summary>
    private void ShowGatheringCreateOrEntry()
    {
        TopBar.SetTitleLabel(Data.SystemText.Get("Gathering_0002"));
        _gatheringActionSelectRoot.SetActive(true);
        RestoreDefaultPosition(_gatheringActionSelectRoot);
        AppearAnimationFromRight(_gatheringActionSelectRoot);
        FadeUtility.ShowSoon(_gatheringCreateButton.gameObject);
        FadeUtility.ShowSoon(_gatheringEntryButton.gameObject);

        // 集会アクションの分岐画面
        _gatheringCreateButton.onClick.Clear();
        _gatheringCreateButton.onClick.Add(new EventDelegate(() => OnClickGatheringCreate()));
        _gatheringEntryButton.onClick.Clear();
        _gatheringEntryButton.onClick.Add(new EventDelegate(() => OnClickGatheringEntry()));

        bool maintenance = Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.GATHERING_CREATE);
        // The create button gets a maintenance plate when GATHERING_CREATE is in the maintenance
        // list, drawn one depth above the button's label.
        _gatheringCreateMaintenancePlate = SetMaintenanceVisible(maintenance,
            _gatheringCreateButton, _gatheringCreateMaintenancePlate, _gatheringCreateButton.GetComponentInChildren<UILabel>().depth + 1);

        if (IsEnableOfficialConvention)
        {
            SetBackButtonHandler(() =>
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
                FadeUtility.FadeOutObjectAndNonActive(_gatheringCreateButton.gameObject);
                FadeUtility.FadeOutObjectAndNonActive(_gatheringEntryButton.gameObject);
                ShowConventionSelectMenu();
            });
        }
        else
        {
            Parent.SetDefaultBackButtonHandler();
        }
    }

    /// <summary>
    /// With official conventions available, back fades the move button out and returns to the
    /// choice menu. Otherwise the back button is left as it was before this call.
    /// </summary>
    private void ShowGatheringActiveMenu()
    {
        _gatheringRunnninRoot.SetActive(true);
        RestoreDefaultPosition(_gatheringRunnninRoot);
        AppearAnimationFromRight(_gatheringRunnninRoot);
        TopBar.SetTitleLabel(Data.SystemText.Get("Gathering_0002"));
        FadeUtility.ShowSoon(_moveGatheringPageButton.gameObject);
        _moveGatheringPageButton.onClick.Clear();
        _moveGatheringPageButton.onClick.Add(new EventDelegate(() => OnClickMoveGatheringPageButton()));

        if (IsEnableOfficialConvention)
        {
            SetBackButtonHandler(() =>
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
                FadeOutRunningGatheringActionMenu();
                ShowConventionSelectMenu();
            });
        }
    }

    /// <summary>
    /// Makes one-shot back handlers. The current listeners are copied into a new list, then
    /// replaced by a single delegate that runs the action and puts the copy back. Because the
    /// restore runs after the action, any back handler the action installs synchronously is
    /// overwritten.
    /// </summary>
    private void SetBackButtonHandler(Action onBackButton)
    {
        List<EventDelegate> originalBackEvent = new List<EventDelegate>(TopBar.BackButton.onClick);
        TopBar.SetBackButtonEvent(null, UIManager.ViewScene.None, new EventDelegate(() =>
        {
            onBackButton();
            // The copy made before replacing the listeners is restored, so later edits to the live
            // list cannot change what comes back here.
            TopBar.BackButton.onClick = originalBackEvent;
        }));
    }

    private void FadeOutRunningGatheringActionMenu()
    {
        FadeUtility.FadeOutObjectAndNonActive(_moveGatheringPageButton.gameObject);
    }

    private void OnClickMoveGatheringPageButton()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Gathering);
    }

    private void OnClickGatheringCreate()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
        // The dialog only reports the chosen rule; everything after that goes through
        // OnDecideGatheringRule.
        GatheringCreateDialog.Create(_gatheringCreateDialogPrefab).OnDecideRule = OnDecideGatheringRule;
    }

    private void OnDecideGatheringRule(GatheringRule rule)
    {
        // Only a rule where the owner also fights and entry is by registered deck needs decks up
        // front. That path confirms, then lets the player pick decks, then creates. Any other rule
        // creates at once with a null deck list.
        if (rule.IsOwnerEntryBattle && rule.IsEntryDeckOnly)
        {
            ShowConfirmCreateDeck(rule);
        }
        else
        {
            CreateGathering(rule, null);
        }
    }

    private void ShowConfirmCreateDeck(GatheringRule rule)
    {
        SystemText systemText = Data.SystemText;
        DialogBase dialog = UIManager.GetInstance().CreateConfirmationDialog(systemText.Get("Gathering_0021"));
        dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
        dialog.SetTitleLabel(systemText.Get("Gathering_0025"));

        dialog.SetButtonText(systemText.Get("Gathering_0022"), null, null);
        // Only the first (blue) button goes on to deck selection; cancelling leaves the gathering
        // uncreated.
        dialog.onPushButton1 = () =>
            {
                ShowDeckListDialog(rule);
            };
    }

    private void ShowDeckListDialog(GatheringRule rule)
    {
        string title = Data.SystemText.Get("Gathering_0026");
        // The number of decks to pick comes from the rule's battle rule, and the dialog is limited
        // to the rule's deck format.
        int selectCount = Wizard.RoomMatch.RoomConnectController.RuleSelectDeckCount(rule.BattleParameterInstance.Rule);
        var dialog = MultiDeckSelectDialog.Create(selectCount, rule.BattleParameterInstance.DeckFormat, title);
        dialog.OnDecide = deckList => OnDecideGatheringDeck(deckList, rule);
    }

    private void OnDecideGatheringDeck(List<DeckData> deckList, GatheringRule rule)
    {
        CreateGathering(rule, deckList);
    }

    /// <summary>
    /// Free battles and tournaments use different create tasks with the same parameters and error
    /// handling. On success the player goes to the gathering scene. Any other rule type only logs
    /// an error and sends nothing.
    /// </summary>
    private void CreateGathering(GatheringRule rule, List<DeckData> deckList)
    {
        if (rule.Type == GatheringRule.eType.FREE_BATTLE)
        {
            var task = new GatheringCreateTask();
            task.SetParameter(rule, deckList);
            // 作成期限切れエラーは独自に処理する
            task.AddSkipCuteCheckResultCode(GATHERING_CREATE_OLD_TIME_ERROR);
            // The expired-time code is registered as skipped, so it reaches OnCreateGatheringError
            // instead of the default result check.
            StartCoroutine(NetworkManager.Connect(task,
                code => OnSuccessCreateGathering(),
                null,
                errorCode => OnCreateGatheringError(errorCode)
                ));
        }
        else if (rule.Type == GatheringRule.eType.TOURNAMENT)
        {
            GatheringTornamentCreateTask task = new GatheringTornamentCreateTask();
            task.SetParameter(rule, deckList);
            // 作成期限切れエラーは独自に処理する
            task.AddSkipCuteCheckResultCode(GATHERING_CREATE_OLD_TIME_ERROR);
            StartCoroutine(NetworkManager.Connect(task,
                code => OnSuccessCreateGathering(),
                null,
                errorCode => OnCreateGatheringError(errorCode)
                ));
        }
        else
        {
            Debug.LogError("大会方式が不正です " + rule.Type);
        }
    }

    /// <summary>
    /// Only the registered expired-time code is handled here. After its error dialog closes, the
    /// create dialog opens again so the player can choose new settings. Other codes get nothing
    /// from this method.
    /// </summary>
    private void OnCreateGatheringError(int errorCode)
    {
        if (errorCode == GATHERING_CREATE_OLD_TIME_ERROR)
        {
            Wizard.ErrorDialog.Dialog.Create(errorCode).OnClose = () =>
                {
                    GatheringCreateDialog.Create(_gatheringCreateDialogPrefab).OnDecideRule = OnDecideGatheringRule;
                };
        }
    }

    private void OnSuccessCreateGathering()
    {
        // 自分が立てた場合にはチャットテーブルを読んで初期値作る必要性がないから未読チャットをリセットしておく
        GatheringChat.ResetLatestReadChatMessageId();
        // The unread-chat marker is reset before the scene change, so the new gathering starts
        // with no unread messages.
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Gathering);
    }

    private void OnClickGatheringEntry()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Gathering);
    }

    /// <summary>
    /// 大会選択後、カードパネルのテロップを大会のそれにする
    /// </summary>
    private void UpdateConventionCardPanelLabelOnConventionSelect()
    {
        // The gathering label is used only when the player has a gathering entry and no convention
        // battle start time is set. Otherwise the entry-deadline line shows for non-admins when a
        // start time exists. Admin watchers get their own titles.
        SystemText systemText = Data.SystemText;
        if (Data.MyPageNotifications.data.GatheringMyPageInfo.IsEntry
            && Data.MyPage.data._conventionBattleStartTime == null)
        {
            UpdateConventionCardPanelLabelGathering();
        }
        else
        {
            _gatheringEntryLimitRoot.SetActive(false);

            string finishDate = Data.MyPage.data._conventionBattleStartTime;
            //出場者登録開始時間が有る場合、大会終了に向けての出場者登録時間表示を行う
            if (finishDate != null && Data.MyPage.data._isAdminWatcher == false)
            {
                //出場者登録表示
                _deckEntryLimitRoot.SetActive(true);
                // The start time string is passed as the argument of the Arena_0070 text.
                _deckEntryLimitLabel.text = systemText.Get("Arena_0070", finishDate);
            }
            else
            {
                _deckEntryLimitRoot.SetActive(false);
            }

            if (Data.MyPage.data._isAdminWatcher)
            {
                _conventionCardButtonTitle.text = systemText.Get("Arena_0128");
                _conventionCardButtonSubTitle.text = systemText.Get("Arena_0129");
            }
            else
            {
                _conventionCardButtonTitle.text = systemText.Get("MyPage_0024");
                _conventionCardButtonSubTitle.text = systemText.Get("Arena_0127");
            }
        }
    }

    // 集会を表示する
    private void UpdateConventionCardPanelLabelGathering()
    {
        // Switches the card label to gathering mode. Order of precedence: deck-entry deadline,
        // then the opening text, then the finish time. After the text is set, the whole line is
        // hidden when the battle has finished.
        _deckEntryLimitRoot.SetActive(false);
        _gatheringEntryLimitRoot.SetActive(true);
        SystemText systemText = Data.SystemText;
        _conventionCardButtonTitle.text = systemText.Get("MyPage_0024");
        _conventionCardButtonSubTitle.text = systemText.Get("Arena_0127");
        if (Data.MyPageNotifications.data.GatheringMyPageInfo.IsDeckEntry)
        {
            _gatheringEntryLimitLabel.text = systemText.Get("Gathering_0023",
                Data.MyPageNotifications.data.GatheringMyPageInfo.DeckEntryFinishTime);
        }
        else if (Data.MyPageNotifications.data.GatheringMyPageInfo.IsOpening)
        {
            _gatheringEntryLimitLabel.text = systemText.Get("Gathering_0032");
        }
        else
        {
            _gatheringEntryLimitLabel.text = systemText.Get("Gathering_0024",
                Data.MyPageNotifications.data.GatheringMyPageInfo.FinishTime);
        }

        if (Data.MyPageNotifications.data.GatheringMyPageInfo.IsBattleFinish)
        {
            _gatheringEntryLimitRoot.SetActive(false);
        }
    }

    /// <summary>
    /// 破棄時に読み込んだリソースを解放する
    /// </summary>
    protected void OnDestroy()
    {
        // Releases exactly the paths loaded in ShowCoroutine and empties the list. Nothing is
        // released if no Show ever loaded textures.
        ResourcesManager.RemoveAssetGroup(_panelResources);
        _panelResources.Clear();
    }

    /// <summary>
    /// Restores the idle card screen. Leftover fade objects are removed from the three cards, every
    /// card gets its click handler back, the colosseum, competition and challenge sub-menus are
    /// hidden, and the cards are laid out and animated in.
    /// </summary>
    private void ShowCardPanel()
    {
        //大会カードパネルを表示
        FadeUtility.RemoveFadeObject(_conventionCardPanel.gameObject);
        FadeUtility.RemoveFadeObject(_colosseumCardPanel.gameObject);
        FadeUtility.RemoveFadeObject(_challengeCardPanel.gameObject);
        // The colosseum card's icons may show again here; ColosseumEntryInfoTaskSuccess turns them
        // off while its entry screen is open.
        _colosseumCardPanel.GetComponent<ColosseumCardPanel>().SetIconDisplayPermission(true);

        // 各パネルをクリック時//チャレンジカードパネルをクリック時
        UIButton colosseumCardPanelButton = _colosseumCardPanel.GetComponent<UIButton>();
        _challengeCardPanelButton.onClick.Clear();
        _challengeCardPanelButton.onClick.Add(new EventDelegate(() =>
            {
                OnClickChallengeCardPanel();
            }));
        //闘技場カードをタッチ時にメニューを表示
        colosseumCardPanelButton.onClick.Clear();
        colosseumCardPanelButton.onClick.Add(new EventDelegate(() =>
            {
                OnClickColosseumCardButton();
            }));
        _colosseumRoot.SetActive(false);
        UIButton competitonCardPanelButton = _competitonCardPanel.GetComponent<UIButton>();
        competitonCardPanelButton.onClick.Clear();
        competitonCardPanelButton.onClick.Add(new EventDelegate(() =>
            {
                OnClickCompetitionCardButton();
            }));
        _competitionRoot.SetActive(false);
        // Re-enables the convention card's button component, so it can be clicked again on the
        // idle screen.
        _conventionCardPanel.GetComponent<UIButton>().enabled = true;
        _challengeMenuRoot.SetActive(false);

        SetCardPanelAnimation();
        StartCardPanelAppearAnimation();
    }

    /// <summary>
    /// カードアニメーション設定 CardPanelListを取得した後に行う必要がある
    /// </summary>
    private void SetCardPanelAnimation()
    {
        // カードパネルの表示レイアウトを決める。
        for (int i = 0; i < CardPanelList.Length; ++i)
        {
            // Must run after CardPanelList is set. Every listed panel is activated, its effect
            // toggled and its maintenance state checked. Positions are set only for counts of 2 or
            // 3; other counts keep their current positions. Only panels that end up active and
            // enabled go to CardAnimation.
            MyPageCardPanel cardPanel = CardPanelList[i];
            cardPanel.gameObject.SetActive(true);
            cardPanel.EffectActive = false;
            cardPanel.EffectActive = true;
            cardPanel.CheckMaintenanceType();
        }


        //カードパネル位置入れ替え
        if (CardPanelList.Length == 2)
        {
            CardPanelList[0].transform.localPosition = CARD_POS_LEFT;
            CardPanelList[1].transform.localPosition = CARD_POS_RIGHT;
        }
        else if (CardPanelList.Length == 3)
        {
            CardPanelList[0].transform.localPosition = CARD_POS_3_LEFT;   //一つ目は左側
            //マイページ表示時には3枚目の場合中央表示
            CardPanelList[1].transform.localPosition = CARD_POS_CENTER;
            CardPanelList[2].transform.localPosition = CARD_POS_3_RIGHT; //三つ目は右側
        }

        // for CardAnimation
        List<UnityEngine.GameObject> cardPanelList = new List<UnityEngine.GameObject>();
        for (int i = 0; i < CardPanelList.Length; ++i)
        {
            MyPageCardPanel cardPanel = CardPanelList[i];
            if (cardPanel.isActiveAndEnabled)
            {
                cardPanelList.Add(cardPanel.gameObject);
            }
        }

        // Default positions are saved after the layout, so later restores go back to the 2- or
        // 3-card spots chosen above.
        SaveCardPanelDefaultPosition();
        CardAnimation.PanelClear();
        CardAnimation.SetCardPanelList(cardPanelList.ToArray());
        CardAnimation.SetCardPanelAngle();
    }

    /// <summary>
    /// Prepares a colosseum jump for the next Show. Card click handlers are cleared and any card
    /// move is skipped, so the old layout cannot react before ShowCoroutine rebuilds it.
    /// </summary>
    public void GoToColosseum(bool isColosseumTask)
    {
        _startMenu = StartMenu.COLOSSEUM;
        _goColosseumStartTask = isColosseumTask;

        //trueのままここに入るとバグるので削除
        AllClickEventClear();
        MyPageMenu.Instance.SetDefaultBackButtonHandler();
        CardAnimation.SkipMoveAnimation();
    }

    public void GoToCompetition()
    {
        // Like GoToColosseum, but for the competition screen. The competition tips check also runs
        // here, at request time.
        _startMenu = StartMenu.COMPETITION;

        //trueのままここに入るとバグるので削除
        AllClickEventClear();
        MyPageMenu.Instance.SetDefaultBackButtonHandler();
        CardAnimation.SkipMoveAnimation();
        UIManager.GetInstance().CheckFirstTips(CompetitionUtility.GetCompetitionTipsType(Data.ArenaData.CompetitionData.Rule));
    }

    /// <summary>
    /// 大会選択から大会メニューへ
    /// </summary>
    public void GoToConventionListMenu()
    {
        // Marks the next Show to fetch convention info and open the list, clearing any room target
        // left from an earlier jump.
        _startMenu = StartMenu.CONVENTION;
        _goConventionInfo = null;
    }

    /// <summary>
    /// 大会フローを飛ばして大会操作メニューへ
    /// </summary>
    public void GoToConventionActionMenu(ConventionInfo conventionInfo)
    {
        // Marks the next Show to fetch convention info and open this convention's room menu
        // directly.
        _startMenu = StartMenu.CONVENTION;
        _goConventionInfo = conventionInfo;
    }

    public void GoToGatheringMenu()
    {
        // Marks the next Show to open the gathering menu with no server call. A stale convention
        // target is cleared.
        _startMenu = StartMenu.GATHERING;
        _goConventionInfo = null;
    }

    /// アニメーションの追加を行うのでUnity標準アニメーションではなくiTweenをつかう

    public void AppearAnimation(UnityEngine.GameObject obj, string completeMessage = "")
    {
        // Slides obj in along x. iTween.MoveFrom starts at current x plus
        // APPEAR_ANIMATION_DISTANCE_X and ends at current x, over 0.3 s after a 0.1 s delay. The
        // end point is wherever obj is when called, which is why callers use
        // RestoreDefaultPosition first.
        obj.gameObject.SetActive(true);
        iTween tween = obj.gameObject.GetComponent<iTween>();
        // Any earlier iTween on the object is destroyed first.
        if (tween != null)
        {
            Destroy(tween);
        }

        Hashtable args = new Hashtable();
        args.Add("x", obj.transform.localPosition.x + APPEAR_ANIMATION_DISTANCE_X);
        args.Add("time", 0.3f);
        args.Add("delay", 0.1f);
        args.Add("islocal", true);
        args.Add("easetype", iTween.EaseType.easeOutExpo);
        // An empty string means no callback. Otherwise the message goes to _colosseumEntryRoot,
        // whatever object is being animated.
        if (completeMessage != "")
        {
            args.Add("oncomplete", completeMessage);
            args.Add("oncompletetarget", _colosseumEntryRoot);
        }

        iTween.MoveFrom(obj, args);
    }

    /// <summary>
    /// 闘技場カードボタンが押された時の処理
    /// </summary>
    private void OnClickColosseumCardButton()
    {
        // Clears all card handlers before the server call, so no second card can be opened while
        // the colosseum info is loading.
        AllClickEventClear();

        CardAnimation.OnClicked(_colosseumCardPanel.Index, true);

        //通信を行う
        var task = new ColosseumEntryInfoTask();
        StartCoroutine(NetworkManager.Connect(task, ColosseumEntryInfoTaskSuccess));
    }

    /// <summary>
    /// 大会シリーズ戦カードボタンが押された時の処理
    /// </summary>
    private void OnClickCompetitionCardButton()
    {
        AllClickEventClear();

        CardAnimation.OnClicked(_competitonCardPanel.Index, true);

        // エントリー情報を取る
        CompetitionEntryInfo();
    }

    /// <summary>
    /// 闘技場情報取得完了時
    /// </summary>
    /// <param name="inResult"></param>
    private void ColosseumEntryInfoTaskSuccess(NetworkTask.ResultCode inResult)
    {
        // Runs on every callback from the colosseum info task and from the direct path in
        // ShowCoroutine, without looking at inResult. It opens the entry screen, slides the
        // colosseum card left, fades the other cards and shows the first-use tips for the current
        // rule.
        IsEnableFooterCurrentMenu = true;
        _colosseumCardPanel.GetComponent<ColosseumCardPanel>().SetIconDisplayPermission(false);
        _colosseumEntryRoot.SetActive(true);
        Parent.SetBackButtonEnable();
        //表示文言を設定
        TopBar.SetTitleLabel(Data.SystemText.Get("Colosseum_0001"));

        //選択したカードパネルを移動
        TweenMoveTo(_colosseumCardPanel.gameObject, CARD_PANEL_LEFT_POS.x, CARD_PANEL_LEFT_POS.y);

        //カードパネルを非表示
        _challengeCardPanel.EffectActive = false;
        FadeOutCardPanelAndNonActive(_challengeCardPanel);
        // The convention card is faded only if active; the challenge card is faded
        // unconditionally.
        if (_conventionCardPanel.gameObject.activeSelf)
        {
            _conventionCardPanel.EffectActive = false;
            FadeOutCardPanelAndNonActive(_conventionCardPanel);
        }

        RestoreDefaultPosition(_colosseumRoot);
        // When the colosseum deck was deleted, the slide-in ends by sending the named message to
        // the colosseum entry object.
        if(Data.ArenaData.ColosseumData.IsDeckDeleted)
        {
            AppearAnimation(_colosseumRoot, "ColosseumDeckDeletedDialogMessageReceiver");
        } else {
            AppearAnimation(_colosseumRoot);
        }
        _colosseumCardPanel.GetComponent<ColosseumCardPanel>().NowUpdate();

        MyPageMenu.Instance.SetDefaultBackButtonHandler();
        // Avatar, WindFall and TwoPickChaos rules each have their own tips; all other rules use
        // the general colosseum tips.
        if (Data.ArenaData.ColosseumData.Rule == ArenaColosseum.eRule.Avatar)
        {
            CheckFirstTips(FirstTips.TipsType.HeroesGrandPrix, Data.ArenaData.ColosseumData);
        }
        else if (Data.ArenaData.ColosseumData.Rule == ArenaColosseum.eRule.WindFall)
        {
            CheckFirstTips(FirstTips.TipsType.ColosseumWindFall, Data.ArenaData.ColosseumData);
        }
        else if (Data.ArenaData.ColosseumData.Rule == ArenaColosseum.eRule.TwoPickChaos)
        {
            CheckFirstTips(FirstTips.TipsType.Colosseum2PickChaos, Data.ArenaData.ColosseumData);
        }
        else
        {
            CheckFirstTips(FirstTips.TipsType.Colosseum, Data.ArenaData.ColosseumData);
        }
    }

    /// <summary>
    /// 闘技場の初回チュートリアルチェック
    /// 1回でもチュートリアルを実施したことがある場合表示しない
    /// </summary>
    /// <param name="tipsType"></param>
    /// <param name="colosseumData"></param>
    private void CheckFirstTips(FirstTips.TipsType tipsType, ArenaColosseum colosseumData)
    {
        // Tips show when the tip type is open, or when this colosseum needs tips and its id is
        // above the stored one. For example, stored 12 and colosseum 13 show the tips and store
        // 13, so the next visit compares 13 > 13 and skips them unless the type is open.
        if (FirstTips.IsFirstTipsOpen(tipsType)
            || (colosseumData.NeedsFirstTips
                && (colosseumData.ColosseumId > PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.FIRST_TIPS_COLOSSEUM_ID))))
        {
            int heroesSkip = 0;
            // TIPS内容が同じなら表示しない
            if (Data.ArenaData.ColosseumData.Rule == ArenaColosseum.eRule.Avatar)
            {
                // Under the Avatar rule, if the hero free-match tips are not open,
                // HEROES_SKIP_PAGE is passed as the page skip. Those tips are then marked finished
                // either way.
                if (!FirstTips.IsFirstTipsOpen(FirstTips.TipsType.HeroesFreeMatch))
                {
                    heroesSkip = HEROES_SKIP_PAGE;
                }
                FirstTips.SaveFinishFirstTips(FirstTips.TipsType.HeroesFreeMatch);
            }

            UIManager.GetInstance().StartFirstTips(tipsType, null, heroesSkip, Data.ArenaData.ColosseumData.ChaoseTipsId);
            // The colosseum id is saved after showing, so the id check above does not repeat tips
            // for the same colosseum.
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.FIRST_TIPS_COLOSSEUM_ID, colosseumData.ColosseumId);
        }
    }


    /// <summary>
    /// CLシリーズ戦情報画面表示
    /// </summary>
    public void CompetitionEntryInfo()
    {
        // Opens the competition entry screen after a card click. The competition card slides left,
        // and the challenge and convention cards are faded out unconditionally before the entry
        // root slides in from its default position.
        IsEnableFooterCurrentMenu = true;
        _competitionEntryRoot.SetActive(true);
        Parent.SetBackButtonEnable();
        //表示文言を設定
        CompetitionShow();

        //選択したカードパネルを移動
        TweenMoveTo(_competitonCardPanel.gameObject, CARD_PANEL_LEFT_POS.x, CARD_PANEL_LEFT_POS.y);

        //カードパネルを非表示
        _challengeCardPanel.EffectActive = false;
        FadeOutCardPanelAndNonActive(_challengeCardPanel);
        _conventionCardPanel.EffectActive = false;
        FadeOutCardPanelAndNonActive(_conventionCardPanel);

        MyPageMenu.Instance.SetDefaultBackButtonHandler();

        RestoreDefaultPosition(_competitionRoot);
        AppearAnimation(_competitionRoot);

        UIManager.GetInstance().CheckFirstTips(CompetitionUtility.GetCompetitionTipsType(Data.ArenaData.CompetitionData.Rule));
    }

    /// <summary>
    /// フェードを行うスクリプトの再設定用関数
    /// </summary>
    /// <param name="inDisp"></param>
    /// <param name="inFadeObject"></param>
    /// <param name="inFinishAction"></param>
    private void SetFade(bool inDisp, UnityEngine.GameObject inFadeObject, System.Action inFinishAction)
    {
        // Reuses or adds the alpha tween and sets it to a linear 0-to-1 fade over 0.1 s. Showing
        // activates the object and plays forward. Hiding plays in reverse and deactivates the
        // object only in the finish callback. inFinishAction may be null.
        UITweenAlpha uiTweenAlpha = inFadeObject.AddMissingComponent<UITweenAlpha>();
        uiTweenAlpha._from = 0f;
        uiTweenAlpha._to = 1.0f;
        uiTweenAlpha._curve = AnimationCurve.Linear(0, 0, 1, 1);
        uiTweenAlpha._endTime = 0.1f;
        if (inDisp)
        {
            uiTweenAlpha._finishCallBack = delegate (UITweenAlpha ta) {
                inFadeObject.SetActive(true);
				if (inFinishAction != null) {
					inFinishAction();
				}
			};
            inFadeObject.SetActive(true);
            uiTweenAlpha.PlayForward(true);
        }
        else
        {
            uiTweenAlpha._finishCallBack = delegate (UITweenAlpha ta) {
                inFadeObject.SetActive(false);
				if (inFinishAction != null) {
					inFinishAction();
				}
			};
            uiTweenAlpha.PlayReverse(true);
        }
    }

    /// <summary>
    /// 闘技場大会ページに遷移して詳細を表示する
    /// </summary>
    private void DetailStart()
    {
        // Opens colosseum details directly: all three cards are switched off without fading, the
        // detail root is shown and the entry root is hidden before ColosseumEntry opens its detail
        // view.
        ColosseumEntry colosseumEntry = _colosseumEntryRoot.GetComponent<ColosseumEntry>();

        //	対象のカードパネル 以外のカードパネルを非表示
        _challengeCardPanel.gameObject.SetActive(false);
        _colosseumCardPanel.gameObject.SetActive(false);
        _conventionCardPanel.gameObject.SetActive(false);

        //大会詳細表示
        _colosseumRoot.SetActive(true);
        _colosseumEntryRoot.SetActive(false);
        colosseumEntry.OpenDetail();

        Parent.SetBackButtonEnable();
        //表示文言を設定
        TopBar.SetTitleLabel(Data.SystemText.Get("Colosseum_0001"));
    }

    /// <summary>
    /// 運営に大会を見てもらうボタン
    /// </summary>
    private void OnClickConventionCardPanelForAdmin()
    {
        // Admin watchers enter two values in turn: a convention id here, then a room id in
        // OnDecideConventionId.
        IDInput.StartInputDialog(Data.SystemText.Get("Arena_0130"), 5, OnDecideConventionId);
    }

    private void OnDecideConventionId( string conventionId )
    {
        // The convention id is captured in the closure, so the room-id callback can pass both
        // values to OnDecideConventionWatch.
        var onDecideRoomId = new Action<string>(roomId => OnDecideConventionWatch(conventionId, roomId));
        IDInput.StartInputDialog(Data.SystemText.Get("RoomBattle_0006"), 5, onDecideRoomId);
    }

    private void OnDecideConventionWatch( string conventionId, string roomId )
    {
        // Joins the given room as a watcher. The battle parameters are built locally here, and the
        // convention is identified only by the entered id.
        var parameter = new RoomConnectController.InitializeParameter(RoomConnectController.PositionMode.WATCHER,
            new BattleParameter(NetworkDefine.ServerBattleType.Free, Wizard.Format.Max, TwoPickFormat.None, 
            RoomConnectController.BattleRule.Bo1, false), roomId);
        var conventionInfo = new ConventionInfo(conventionId);
        parameter.ConventionInfo = conventionInfo;
        StartCoroutine(Parent.BattleMenu.JoinRoom(parameter, false));
    }

    /// <summary>
    /// 大会ボタンが押された時の処理
    /// </summary>
    private void OnClickConventionCardButtonNew()
    {
        // Official convention path: the challenge and colosseum cards fade, the convention card
        // slides left, and the list opens once ConventionInfoTask calls back.
        AllClickEventClear();
        FadeOutCardPanelAndNonActive(_challengeCardPanel);
        FadeOutCardPanelAndNonActive(_colosseumCardPanel);
        TweenMoveTo(_conventionCardPanel.gameObject, CARD_PANEL_LEFT_POS.x, CARD_PANEL_LEFT_POS.y);

        ConventionInfoTask task = new ConventionInfoTask();
        Action<NetworkTask.ResultCode> callbackAction = (NetworkTask.ResultCode result) =>
        {
            ShowConventionListMenu(task);
        };

        StartCoroutine(NetworkManager.Connect(task, callbackAction));
    }

    /// <summary>
    /// Rebuilds the convention list from the task's offline conventions, destroying any older
    /// instance first. The back handler is installed only once until it fires. Returning from a
    /// room menu restores a back list that still holds this handler, and the flag stops a second
    /// copy from stacking on it.
    /// </summary>
    private void ShowConventionListMenu(ConventionInfoTask task)
    {
        if (_conventionList != null)
        {
            Destroy(_conventionList.gameObject);
        }

        _conventionCardButtonTitle.text = Data.SystemText.Get("MyPage_0024");
        TopBar.SetTitleLabel(Data.SystemText.Get("Gathering_0001"));
        IsEnableFooterCurrentMenu = true;
        _conventionList = NGUITools.AddChild(gameObject, _conventionListPrefab.gameObject).GetComponent<ConventionListUI>();
        _conventionList.Show(task.OfflineConventionList);
        AppearAnimationFromRight(_conventionList.gameObject);

        // The task is captured so that choosing a convention can open its room menu from the same
        // data.
        _conventionList.OnSelect = convention => OnClickConvention(task, convention);

        if (!_isSetConventionListMenuBackEvent)
        {
            _isSetConventionListMenuBackEvent = true;
            SetBackButtonHandler(() =>
            {
                // Cleared when back is pressed, so the next visit to the list installs a fresh
                // handler.
                _isSetConventionListMenuBackEvent = false;
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
                if (_conventionList != null)
                {
                    Destroy(_conventionList.gameObject);
                }

                ShowConventionSelectMenu();
            });
        }
    }

    /// <summary>
    /// 大会一覧の特定の大会を選択したときのアクション
    /// </summary>
    /// <param name="convention"></param>
    private void OnClickConvention(ConventionInfoTask task, ConventionInfo convention)
    {
        // Conventions that have reached GameStart open their room menu behind a fade, and the list
        // is hidden. Any other status switches on convention mode and goes to the deck list for
        // that convention's format.
        if (convention.Status == ConventionInfo.ConventionStatus.GameStart)
        {
            UIManager.GetInstance().CreatFadeClose(() =>
            {
                UIManager.GetInstance().CreatFadeOpen();
                ShowConventionRoomMenu(task, convention);
                if (_conventionList != null)
                {
                    _conventionList.Hide();
                }
            });
        }
        else
        {
            Convention.Offline.IsConventionMode = true;
            DeckListUI.ChangeSceneToDeckList(convention.BattleParameterInstance.DeckFormat, null, convention);
        }
    }

    /// <summary>
    /// 大会一覧のメニュー表示
    /// </summary>
    private void ShowConventionRoomMenu(ConventionInfoTask task, ConventionInfo data)
    {
        // Opens the room menu for one convention. Card handlers are cleared and the global current
        // format is set to the convention's deck format. Titles are rewritten, and the deck-entry
        // deadline shows only in DeckEntry status. The three action buttons are reset and rewired,
        // and back fades to the list.
        AllClickEventClear();
        Data.CurrentFormat = data.BattleParameterInstance.DeckFormat;

        SystemText systemText = Data.SystemText;

        // 表示文言を設定
        var formatName = UIUtil.GetFormatName(data.BattleParameterInstance.DeckFormat);
        TopBar.SetTitleLabel(systemText.Get("MyPage_0042") + " " + formatName);
        _conventionCardButtonTitle.text = systemText.Get("MyPage_0042");
        _conventionCardButtonSubTitle.text = systemText.Get("MyPage_0044");

        if (data.Status == ConventionInfo.ConventionStatus.DeckEntry)
        {
            //出場者登録表示
            _deckEntryLimitLabel.text = systemText.Get("Arena_0070", Data.MyPage.data._conventionBattleStartTime);
            // The deadline text uses the My Page battle start time, not a value from the selected
            // convention.
            _deckEntryLimitRoot.SetActive(true);
        }
        else
        {
            _deckEntryLimitRoot.SetActive(false);
        }

        // 部屋を立てると部屋に参加 / 出場デッキを見るを表示
        _conventionButtonBase.SetActive(true);
        _conventionCardPanel.GetComponent<UIButton>().onClick.Clear();
        RestoreDefaultPosition(_conventionButtonBase);
        AppearAnimation(_conventionButtonBase);

        // トゥイーンのリセット。ここを通ると一部ビジュアルが変になるから

        UnityEngine.GameObject[] conventionButtons = { _conventionRoomCreateButton.gameObject, _conventionRoomJoinButton.gameObject, _conventionDeckViewButton.gameObject };
        // Each action button is activated and has its alpha reset and its tween removed, so a fade
        // left over from an earlier visit does not change how it looks.
        for (int i = 0; i < conventionButtons.Length; i++)
        {
            conventionButtons[i].SetActive(true);
            ResetAlphaAndRemoveTween(conventionButtons[i].GetComponent<UISprite>());
        }

        //大会作成or参加ボタン初期化
        _conventionRoomCreateButton.onClick.Clear();
        _conventionRoomCreateButton.onClick.Add(new EventDelegate(delegate
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
            // 出場者エントリー画面がないので、バトルへ飛ばす
            var parameter = new RoomConnectController.InitializeParameter(RoomConnectController.PositionMode.OWNER,
                data.BattleParameterInstance, "");
            // Creates a room as owner with an empty room id, carrying the convention's battle
            // parameters, its turn-select setting and the convention itself.
            parameter.IsEnableTurnSelect = data.IsSelectableTurn;
            parameter.ConventionInfo = data;
            StartCoroutine(Parent.BattleMenu.JoinRoom(parameter, false));
        }));

        _conventionRoomJoinButton.onClick.Clear();
        _conventionRoomJoinButton.onClick.Add(new EventDelegate(delegate
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
            Parent.BattleMenu.StartRoomIDInput(false, data);
        }));

        _conventionDeckViewButton.onClick.Clear();
        _conventionDeckViewButton.onClick.Add(new EventDelegate(delegate
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
            // Convention mode is set before the scene change, so the deck list opens for changing
            // the convention's entry deck.
            Convention.Offline.IsConventionMode = true; //大会出場デッキ変更モードに移行

            DeckListUI.ChangeSceneToDeckList(data.BattleParameterInstance.DeckFormat, null, data);
        }));

        // Back fades out and returns to the list built from the same task, then restores the list
        // label and hides the room buttons.
        SetBackButtonHandler(() =>
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);

            UIManager.GetInstance().CreatFadeClose(() =>
            {
                UIManager.GetInstance().CreatFadeOpen();
                //戻るボタンが押された時
                ShowConventionListMenu(task);
                UpdateConventionCardPanelLabelOnConventionSelect();
                _conventionButtonBase.SetActive(false);
            });
        });
    }

    /// <summary>
    /// カードパネルのボタンへのイベント登録解除
    /// </summary>
    private void AllClickEventClear()
    {
        // Clears only the card panels' own button handlers; sub-menu buttons keep theirs.
        foreach (MyPageCardPanel cardPanel in CardPanelList)
        {
            cardPanel.GetComponent<UIButton>().onClick.Clear();
        }
    }

    private enum CONVENTION_JOING_BUTTON
    {
        JOING = 0,
        HISTORY,
    }

    //大会開始時ボタン種類
    private enum CONVENTION_START_BUTTON
    {
        HOLDING = 0,
        ENTRY,
        HISTORY,
    }

    /// <summary>
    /// Marks the next Show to open the challenge menu directly.
    /// </summary>
    public void GoToChallengeMenu()
    {
        _startMenu = StartMenu.CHALLENGE;
    }

    private void OnClickChallengeCardPanel()
    {
        // Clicks are ignored while cards move. Otherwise card handlers are cleared and the
        // challenge menu opens after the click animation starts.
        if (IsCardMoving)
        {
            return;
        }

        AllClickEventClear();
        CardAnimation.OnClicked(_challengeCardPanel.Index, true);

        ShowChallengInfo();
    }

    private void ShowChallengInfo()
    {
        // Opens the challenge menu. The challenge card slides left, only the other cards that are
        // still active are faded, and the menu slides in from its default position before the
        // challenge tips check runs.
        IsEnableFooterCurrentMenu = true;
        Parent.SetBackButtonEnable();
        TopBar.SetTitleLabel(Data.SystemText.Get("Arena_NewMode"));

        //選択したカードパネルを移動
        TweenMoveTo(_challengeCardPanel.gameObject, CARD_PANEL_LEFT_POS.x, CARD_PANEL_LEFT_POS.y);

        //カードパネルを非表示
        if (_conventionCardPanel.gameObject.activeSelf)
        {
            _conventionCardPanel.EffectActive = false;
            FadeOutCardPanelAndNonActive(_conventionCardPanel);
        }

        if (_competitonCardPanel.gameObject.activeSelf)
        {
            _competitonCardPanel.EffectActive = false;
            FadeOutCardPanelAndNonActive(_competitonCardPanel);
        }

        if (_colosseumCardPanel.gameObject.activeSelf)
        {
            _colosseumCardPanel.EffectActive = false;
            FadeOutCardPanelAndNonActive(_colosseumCardPanel);
        }

        //対戦タイプの選択ボタン表示
        RestoreDefaultPosition(_challengeMenuRoot);
        AppearAnimation(_challengeMenuRoot);
        MyPageMenu.Instance.SetDefaultBackButtonHandler();
        UIManager.GetInstance().CheckFirstTips(FirstTips.TipsType.Challenge);
    }

    /// <summary>
    /// アリーナ開催設定ボタンタップ
    /// </summary>
    private void OnClickArenaConfigButton()
    {
        // Plays the common button sound, then builds the arena settings dialog.
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON, false);
        CreateArenaConfigDialog();
    }

    /// <summary>
    /// アリーナ設定ダイアログ生成
    /// </summary>
    private void CreateArenaConfigDialog()
    {
        // The settings content is a new copy of the prefab, initialised and embedded in a medium
        // OK-only dialog at panel depth ARENA_CONFIG_DIALOG_DEPTH. Its Final runs when the dialog
        // closes.
        DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
        dialog.SetSize(DialogBase.Size.M);
        dialog.SetTitleLabel(Data.SystemText.Get("Colosseum_0120"));
        dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        ArenaConfigDialog arenaConfigDialog = Instantiate(_arenaConfigDialog);
        arenaConfigDialog.Initialize();
        dialog.SetObj(arenaConfigDialog.gameObject);
        dialog.SetPanelDepth(ARENA_CONFIG_DIALOG_DEPTH, false);
        dialog.OnClose += () =>
        {
            arenaConfigDialog.Final();
        };
    }

    /// <summary>
    /// スペシャル勝利報酬開放後に凸無し対戦画面の表示を更新
    /// </summary>
    public void RedrawBattleCampaign()
    {
        // Forwards to the campaign controller so the campaign view is redrawn after the special
        // win reward is opened.
        _battleCampaignClass.RedrawAfterSpecialWinRewardOpened();
    }
}
