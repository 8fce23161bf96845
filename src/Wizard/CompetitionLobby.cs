/*
 * Builds and runs the competition lobby screen. On first start it uses lobby data passed in
 * through LobbyData, or fetches it over the network if none was given. Init then picks the normal
 * or two-pick layout, records the battle type and loads the needed textures and effects as one
 * asset group. Only after that load ends does it set up buttons, labels, orbs, background and
 * dialogs, then ask the UI manager to fade in. Button handlers open dialogs or send competition
 * tasks (retire, finish, set deck) and change view when the server answers. _loadFileList is
 * shared by loading and OnDestroy, while deck card assets are loaded and unloaded around each deck
 * view.
 */
using Cute;
using static Cute.Toolbox;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard;
// using Wizard.Scripts.Network.Data.Definition;  (no such namespace; nothing here used it)
// using Wizard.Scripts.Network.Data.Model;  (no such namespace; nothing here used it)
using static Wizard.DeckListUtility;

//===================================================
// Description : 競技場トップ
//===================================================

namespace Wizard
{
    using static Cute.Toolbox;
    /// <summary>
    /// Screen component whose setup is driven by _lobbyData, so nearly every member assumes that
    /// field is set. This holds once Init has been reached from onFirstStart.
    /// </summary>
    public class CompetitionLobby : UIBase
    {
        /// <summary>
        /// 背景の画像
        /// </summary>
        private const string BG_TEXTURE_PATH = "bg_competition";

        /// <summary>
        /// 大会
        /// 大会ダイアログの画像
        /// </summary>
        private const string COMPETITION_DIALOG_TEXTURE_PATH_WIN = "competition_dialog_{0:D4}_win";
        /// <summary>
        /// The {0:D4} format pads the competition id to four digits, so id 12 becomes
        /// "competition_dialog_0012_lose". LoadResource and InitializeInduceEntryDialog both format
        /// these constants, so a change here changes both the loaded asset and the name passed to
        /// the dialog.
        /// </summary>
        private const string COMPETITION_DIALOG_TEXTURE_PATH_LOSE = "competition_dialog_{0:D4}_lose";

        /// <summary>
        /// Win orbs with index 0 to 3 go into _winOrbGridFirst4, and any later index goes into the
        /// second win grid.
        /// </summary>
        private const int FIST_WIN_GRID_COUNT = 4;
        /// <summary>
        /// A MaxWinCount of exactly 8 selects the four-slot second grid and the 8-win line. Any
        /// other maximum uses the three-slot grid and the 7-win line.
        /// </summary>
        private const int ORB_LAYOUT_BASE_WIN = 8;

        /// <summary>
        /// Applied to each lose orb after it is created, so lose orbs are drawn smaller than win
        /// orbs, which keep the prefab scale.
        /// </summary>
        private readonly Vector3 LOSE_ORB_SCALE = new Vector3(0.57f, 0.57f, 1f);

        [SerializeField] GameObject _orbPrefab;

        /// <summary>
        /// Parent grids for orb instances. InitializeOrbList fills them and calls Reposition on
        /// each one it used.
        /// </summary>
        [SerializeField] UIGrid _winOrbGridFirst4;

        [SerializeField] UIGrid _winOrbGridLast3For7Win;

        [SerializeField] UIGrid _winOrbGridLast4For8Win;

        [SerializeField] UIGrid _loseOrbgrid;

        [SerializeField] UILabel _winCountLabel;

        [SerializeField] UIButton _deckViewButton;

        [SerializeField] UIButton _stageSelectButton;

        [SerializeField] UIButton _retireButton;

        [SerializeField] GameObject _cardDetailPrefab;

        [SerializeField] GameObject _deckViewPrefab;

        [SerializeField] UIButton _battleButton;

        [SerializeField] UILabel _battleButtonLabel;

        [SerializeField] GameObject _stageSelectPrefab;

        [SerializeField] UILabel _timeLimitLabel;

        [SerializeField] UILabel _bestWinCountLabel;

        [SerializeField] UITexture _classCharacter;

        [SerializeField] UIButton _detailButton;
        [SerializeField] GameObject _competitionDetailPrefab;

        /// <summary>
        /// 7勝時の横のボール
        /// </summary>
        [SerializeField] GameObject _winOrbLineFor7Win;

        /// <summary>
        /// 8勝時の横のボール
        /// </summary>
        [SerializeField] GameObject _winOrbLineFor8Win;

        /// <summary>
        /// フリーバトルで白いパネルが張られている背景
        /// </summary>
        [SerializeField] UITexture _freeBattleGreyPanel;

        /// <summary>
        /// 背景
        /// </summary>
        [SerializeField]
        public UITexture BgTexture;

        [SerializeField] GameObject _battleLocked;

        [SerializeField]    // 歯車のボタン
        private GameObject _animationFromRight;

        [SerializeField]    // デッキのボタン
        private GameObject _animationFromLeft;

        [SerializeField]    // リーダー等のリスト
        private GameObject _animationFromRight2;

        [SerializeField]    // デッキのパネル
        private UISprite _windowSprite;

        [SerializeField]    // luaの紐付くのは全部
        private UIPanel _rootPanel;

        [SerializeField] GameObject _competitionEntryDialog;

        [SerializeField] GameObject _loseObjects;
        [SerializeField] UILabel _freeBattleText;
        /// <summary>
        /// Card detail view handed to the reward list in the entry dialog. It is separate from the
        /// _cardDetail instance built for the deck view.
        /// </summary>
        [SerializeField] CardDetailUI _cardDetailDialog;
        [SerializeField] GameObject _permanentEntryParts;
        [SerializeField] GameObject _freeBattleDialog;
        [SerializeField] UILabel _permanentEntryDetailTextLabel;
        [SerializeField] UILabel _lockedLabel;
        /// <summary>
        /// Two-pick helper. Init calls Initialize on it when the lobby uses selectable decks, and
        /// PanelDisabled otherwise.
        /// </summary>
        [SerializeField] TwoPickCompetitionLobby _twoPickCompetitionLobby;

        /// <summary>
        /// Assigned in InitializeDeckView. ShowDeckView, LoadDeckCard and CloseDeckView all expect
        /// it to exist by then.
        /// </summary>
        public UICardList UiCardList { get; set; }

        /// <summary>
        /// Every asset path requested in LoadResource. The same list is given to the battle button
        /// effect as its unload list and is removed as one group in OnDestroy.
        /// </summary>
        private List<string> _loadFileList = new List<string>();

        /// <summary>
        /// Card assets of the deck view that is open now. CloseDeckView unloads them and resets the
        /// field to null, so null means nothing is loaded.
        /// </summary>
        List<string> _loadCardAssetList;

        /// <summary>
        /// Static, so every instance shares it. It is set from the "Detail" layer name each time
        /// InitializeDeckView runs.
        /// </summary>
        static int DetailLayer;

        CardDetailUI _cardDetail;

        /// <summary>
        /// Stays null until InitializeBattleButton creates it. StartAnimationUI polls for it before
        /// setting its visibility.
        /// </summary>
        GameObject _battleButtonEffect;

        /// <summary>
        /// ロビー画面設定に使う何か
        /// </summary>
        CompetitionLobbyData _lobbyData;
        /// <summary>
        /// Write-only. Setting it before onFirstStart skips the lobby info request and lets Init
        /// run at once.
        /// </summary>
        public CompetitionLobbyData LobbyData
        {
            set
            {
                _lobbyData = value;
            }
        }

        /// <summary>
        /// Entry point of the screen. Everything after the footer setup waits until _lobbyData is
        /// known, because Init reads it right away.
        /// </summary>
        public override void onFirstStart()
        {
            base.onFirstStart();

            // The root panel starts fully transparent. StartAnimationUI sets alpha to 1 only after
            // the fade finishes and the slide-in offsets are applied.
            _rootPanel.alpha = 0f;
            _animationFromLeft.SetActive(false);
            UIManager.GetInstance().ShowFooterMenu(true);
            // Marks the competition tab as current in the footer shown on the line above.
            UIManager.GetInstance()._Footer.UpdateCurrentIndex((int)FooterMenu.ViewIndex.Competition);

            // 本来最初に受け取ったdataをもとに描画処理をしていたのですが
            // 読み込み済みである静的コラムの反映に時間差があるので、単体で通信するように変更。

            if (_lobbyData == null)
            {
                // No data was handed in, so it is requested. Init runs inside the callback, which
                // ignores the result code and reads the task's Data.
                CompetitionLobbyInfoTask lobbyInfoTask = new CompetitionLobbyInfoTask();
                StartCoroutine(NetworkManager.Connect(lobbyInfoTask,
                    resultCode =>
                    {
                        _lobbyData = lobbyInfoTask.Data;
                        Init();
                    }));
            }
            else
            {
                // Data was supplied through LobbyData, so setup starts at once with no request.
                Init();
            }
        }

        /// <summary>
        /// やること
        /// * 読み込みファイルリストの作成取得
        /// * IsSelectDeckに応じた展開
        /// * リソースロード
        /// * アニメ開始
        /// * 撤退ボタン受け取りボタン初期化（編成ビューの必要がない
        /// * 編成ビュー初期化（コールバック登録だけ先にしておくやで
        /// * トップバー初期化
        /// * 勝ちボール表示。
        /// * おおよそのラベル初期化
        /// 
        /// 普通にITaskのOnSuccessに切り替え処理をすると、IsSelectDecksがNullになるやで
        /// </summary>
        void Init()
        {
            // Fade-in is on by default. In two-pick mode it stays on only while BgTexture has no
            // texture yet; if a background is already shown, the view appears without a fade.
            bool isFadein = true;
            if (_lobbyData.IsSelectDecks)
            {
                // Battle type recorded now for the two-pick lobby. OnClickBattleStartButton sets
                // it again just before the battle starts.
                GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.CompetitionTwoPick;
                _twoPickCompetitionLobby.Initialize(_lobbyData);
                isFadein = BgTexture.mainTexture == null; // 背景画像が読み込まれていない時だけfadeinを出さないやで2pick時点で別の画像を読み込んでいる時はfadein出すやで
            }
            else
            {
                // Normal lobby: the two-pick panel is switched off and the battle type is
                // CompetitionNormal until a battle is started.
                GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.CompetitionNormal;
                _twoPickCompetitionLobby.PanelDisabled();
            }
            // All view setup waits for the asset group to load, because the Initialize methods
            // below get their textures through LoadObject using paths from that group.
            LoadResource(() =>
            {
                // Started first but held back internally: it waits for the fade to end and for
                // _battleButtonEffect, which InitializeBattleButton creates later in this
                // callback.
                StartCoroutine(StartAnimationUI());

                // ボタンの初期化系

                // 撤退ボタン
                InitializeRetireButton();

                // ボタン初期化
                _deckViewButton.onClick.Add(new EventDelegate(() => OnClickDeckViewButton()));
                // Each button gets its handler once per Init, inside the load callback, so taps
                // before the assets finish loading do nothing.
                _stageSelectButton.onClick.Add(new EventDelegate(() => OnClickStageSelectButton()));
                _detailButton.onClick.Add(new EventDelegate(() => OnClickDetailButton()));

                // ラベル＆ボタン表示より前に呼ぶ
                _winCountLabel.text = _lobbyData.WinCount.ToString();

                //トップバー初期化
                InitializeTopBar();

                // ボール配置
                InitializeOrbList(_lobbyData);

                // 編成初期化
                InitializeDeckView();

                // ラベル系
                InitializeBattleButton();

                // 各ラベル
                InitializeBestWinCountLabel();

                // 背景
                InitializeBackGround();

                // 挑戦状態が壊れてて、参加告知画面を見せる
                InitializeInduceEntryDialog();

                // フリーバトルで強制挑戦状態になるため白いパネルで背景をおおう
                InitialzeGreyOutPanel();

                // Must run after InitializeBattleButton, because the two-pick view saves the
                // button label text set there and restores it later.
                if (_lobbyData.IsSelectDecks)
                {
                    InitializeTwoPickCompetitionLobbyView();
                }
                else
                {
                    // Only the normal lobby shows the class character, since its texture path was
                    // added to the load list only in that case.
                    InitializeClassCharacter();
                }

                // 大会期間の表示
                _timeLimitLabel.text = Data.SystemText.Get("Competition_0003", _lobbyData.CompetitionInfo.EndTimeText);

                // 初期化が終了したらfadein
                UIManager.GetInstance().OnReadyViewScene(isFadein);
            });
        }

        /// <summary>
        /// フリーバトルで大会挑戦状態を強制的に維持する状態の時に白いパネルを張る
        /// </summary>
        void InitialzeGreyOutPanel()
        {
            // The grey panel texture is only loaded when LoadResource added it, so both places use
            // the same IsNeedGreyOutPanel check.
            if (IsNeedGreyOutPanel() == false) return;

            // Asks for the fetch form of the same panel path that LoadResource queued in its
            // non-fetch form.
            _freeBattleGreyPanel.mainTexture = ResourcesManager.LoadObject(GetGreyOutPanelName(true)) as Texture;
        }

        /// <summary>
        /// 初期化->Activeしていい状態にしていくやで
        /// </summary>
        void InitializeTwoPickCompetitionLobbyView()
        {
            // Saves the label set by InitializeBattleButton so the callback below can put it back
            // after a deck is chosen.
            string buttonLabelText = _battleButtonLabel.text;
            // The first callback opens the deck view for whichever deck the two-pick list passes.
            // The second one re-enables the battle button and restores its label.
            _twoPickCompetitionLobby.InitializeDeckInfos(
                (deckData) => ShowDeckView(deckData),
                () =>
                {
                    SetBattleButtonEnable(true);
                    _battleButtonLabel.text = buttonLabelText;
                });

            // クラス選択の必要ないやで
            _classCharacter.gameObject.SetActive(false);

            // The single-deck view button is hidden, because two-pick decks are opened through the
            // list callback instead.
            _deckViewButton.gameObject.SetActive(false);

            // A battle is allowed but no deck is chosen yet, so the button is disabled and shows a
            // prompt text until the selection callback turns it back on.
            if (_twoPickCompetitionLobby.SelectedDeckInfoUnit == null && _lobbyData.IsEnableBattle)
            {
                SetBattleButtonEnable(false);
                _battleButtonLabel.text = Data.SystemText.Get("Competition_0086");
            }
        }

        /// <summary>
        /// Releases the lobby's asset group when the screen object is destroyed. Deck card assets
        /// are released separately in CloseDeckView.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            ResourcesManager.RemoveAssetGroup(_loadFileList);
            // Clearing the list after removal means a second unload call has nothing left to
            // remove.
            _loadFileList.Clear();
        }

        /// <summary>
        /// The skin id is formatted as two digits, so skin 5 gives "05". isFetch chooses between
        /// the path form added to the load list (false) and the form given to LoadObject (true).
        /// </summary>
        string GetCharacterTexturePath(bool isFetch)
        {
            int characterId = _lobbyData.DeckData.GetSkinId();
            return ResourcesManager.GetAssetTypePath(characterId.ToString("00"), ResourcesManager.AssetLoadPathType.ClassCharaBase, isFetch);
        }

        /// <summary>
        /// ラヴィーで優遇されない場合のパネル
        /// </summary>
        string GetGreyOutPanelName(bool isFetch)
        {
            // All three must hold for panel_competition_8: no entry cost, zero current wins and
            // permanent entry still possible. Any other mix gives panel_competition_7.
            if (_lobbyData.CompetitionInfo.CostType == ArenaCompetition.EntryCostType.NoCost
                && _lobbyData.CompetitionInfo.CurrentWinCount == 0
                && _lobbyData.CompetitionInfo.FreebieStatus == ArenaCompetition.FreebieStatusType.CanPermanentEntry)
            {
                return ResourcesManager.GetAssetTypePath("panel_competition_8", ResourcesManager.AssetLoadPathType.Competition, isFetch);
            }
            return ResourcesManager.GetAssetTypePath("panel_competition_7", ResourcesManager.AssetLoadPathType.Competition, isFetch);
        }

        /// <summary>
        /// フリーバトルで白いパネルを上に張る必要がある
        /// </summary>
        /// <returns></returns>
        bool IsNeedGreyOutPanel()
        {
            // True in either freebie state where the free-battle panel covers the background.
            return _lobbyData.CompetitionInfo.FreebieStatus == ArenaCompetition.FreebieStatusType.CanPermanentEntry ||
                _lobbyData.CompetitionInfo.FreebieStatus == ArenaCompetition.FreebieStatusType.InFreeBattle;
        }

        string GetBackGroundTexturePath(bool isFetch)
        {
            return ResourcesManager.GetAssetTypePath(BG_TEXTURE_PATH, ResourcesManager.AssetLoadPathType.Background, isFetch);
        }
        /// <summary>
        /// Builds _loadFileList and loads it as one group, then calls onFinish. Every path here
        /// uses isFetch false, while later loads of the same assets pass true.
        /// </summary>
        void LoadResource(Action onFinish)
        {
            if (_lobbyData.IsSelectDecks)
            {
                // Two-pick loads the class button textures of its decks instead of a single class
                // character.
                _loadFileList.AddRange(_twoPickCompetitionLobby.GetClassCharaButtonTexturePath(false));
            }
            else
            {
                _loadFileList.Add(GetCharacterTexturePath(false)); // クラスキャラクターの立ち絵の画像
            }
            _loadFileList.Add(GetBackGroundTexturePath(false)); // 背景画像
            // Effect assets are queued ahead of time. cmn_ui_btn_1 is the effect created on the
            // battle button in InitializeBattleButton.
            _loadFileList.Add(ResourcesManager.GetAssetTypePath("cmn_ui_btn_1", ResourcesManager.AssetLoadPathType.Effect2D, false));
            _loadFileList.Add(ResourcesManager.GetAssetTypePath("cmn_ui_orb_1", ResourcesManager.AssetLoadPathType.Effect2D, false));
            _loadFileList.Add(ResourcesManager.GetAssetTypePath("cmn_ui_orb_2", ResourcesManager.AssetLoadPathType.Effect2D, false));
            // Queued only when InitialzeGreyOutPanel will later load it.
            if (IsNeedGreyOutPanel())
            {
                _loadFileList.Add(GetGreyOutPanelName(false));
            }

            int competitionId = _lobbyData.CompetitionInfo.CompetitionId;
            // Both the win and lose dialog textures are queued, whichever result dialog
            // InitializeInduceEntryDialog ends up showing.
            _loadFileList.Add(ResourcesManager.GetAssetTypePath(string.Format(COMPETITION_DIALOG_TEXTURE_PATH_WIN, competitionId), ResourcesManager.AssetLoadPathType.UiDownLoad, false));
            _loadFileList.Add(ResourcesManager.GetAssetTypePath(string.Format(COMPETITION_DIALOG_TEXTURE_PATH_LOSE, competitionId), ResourcesManager.AssetLoadPathType.UiDownLoad, false));

            // リソースをロード
            StartCoroutine(ResourcesManager.LoadAssetGroupAsync(_loadFileList, () =>
            {
                onFinish.Call();
            }));
        }

        /// <summary>
        /// クラス表示
        /// </summary>
        void InitializeClassCharacter()
        {
            // Loads the standing class character chosen by the deck's skin id, using the fetch
            // path.
            _classCharacter.mainTexture = ResourcesManager.LoadObject(GetCharacterTexturePath(true)) as Texture;
        }

        /// <summary>
        /// 背景表示
        /// </summary>
        void InitializeBackGround()
        {
            // Loading the background here also gives BgTexture.mainTexture its value, which Init
            // checks on a later run for the two-pick fade decision.
            BgTexture.mainTexture = ResourcesManager.LoadObject(GetBackGroundTexturePath(true)) as Texture;
        }

        /// <summary>
        ///  ラヴィ告知だよーダイアログだよー☆
        /// </summary>
        void InitializeInduceEntryDialog()
        {
            // 挑戦状態の告知状態では無いので終了
            if (_lobbyData.FreebieFinishDialogType == CompetitionLobbyData.FreebieFinishDialog.None ||
                _lobbyData.CompetitionInfo.CostType == ArenaCompetition.EntryCostType.EntryWithCost) return;

            // Reached only when there is a result dialog type and the competition has no entry
            // cost. The single OK button is relabeled to lead into the entry flow.
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            dialog.SetButtonText(Data.SystemText.Get("Competition_0036")); // 大会に挑戦する
            dialog.SetTitleLabel(Data.SystemText.Get("Competition_0060")); // 大会フリーバトル終了

            // Content prefab for the dialog. It is attached only in the Victory and Lose cases
            // below.
            GameObject dialogPrefab = GameObject.Instantiate(_freeBattleDialog);


            switch (_lobbyData.FreebieFinishDialogType)
            {
                case CompetitionLobbyData.FreebieFinishDialog.Victory:
                    // ここにリソースロード
                    string path_Win = string.Format(COMPETITION_DIALOG_TEXTURE_PATH_WIN, _lobbyData.CompetitionInfo.CompetitionId);
                    // Passes the formatted name alone, not the full asset path built in
                    // LoadResource.
                    dialogPrefab.GetComponent<CompetitionFreeBattleDialog>().Init(path_Win);
                    dialog.SetObj(dialogPrefab);
                    break;
                case CompetitionLobbyData.FreebieFinishDialog.Lose:
                    // ここに負け用ロード
                    string path_Lose = string.Format(COMPETITION_DIALOG_TEXTURE_PATH_LOSE, _lobbyData.CompetitionInfo.CompetitionId);
                    dialogPrefab.GetComponent<CompetitionFreeBattleDialog>().Init(path_Lose);
                    dialog.SetObj(dialogPrefab);
                    break;
                // An unknown type is only logged. The dialog still opens, with title and button
                // but no content object.
                default:
                    Debug.LogError("_lobbyData.FreebieFinishDialogに対応していないタイプになっている：" + _lobbyData.FreebieFinishDialogType);
                    break;
            }

            // Pressing OK opens the entry dialog, the same one the battle button opens when
            // permanent entry is possible.
            dialog.onPushButton1 = () => OnClickEntryButton();
        }

        /// <summary>
        /// 降参ボタン初期化
        /// </summary>
        private void InitializeRetireButton()
        {
            // When battles are not allowed, the button is hidden after a tournament win or when no
            // challenges were used, and shown grey otherwise. For example, IsEnableBattle false,
            // not a win and ChallangeCount 2 gives a grey, visible button. When battles are
            // allowed, visibility is left as set in the scene.
            bool isGrey = false;
            if (_lobbyData.IsEnableBattle == false)
            {
                bool active_ = false;
                if (_lobbyData.IsTournamentWin)
                {
                    active_ = false;
                }
                else if (_lobbyData.ChallangeCount == 0)
                {
                    active_ = false;
                }
                else
                {
                    active_ = true;
                    isGrey = true;
                }
                _retireButton.gameObject.SetActive(active_);
            }

            // Before the permanent entry, the button is greyed even when battles are allowed.
            isGrey = isGrey || _lobbyData.IsBeforePermanentEntry; // 本戦に参加表明する前
            UIManager.SetObjectToGrey(_retireButton.gameObject, isGrey);

            // The handler is added even when the button is hidden or grey.
            _retireButton.onClick.Add(new EventDelegate(() => OnClickRetireButton()));
        }

        /// <summary>
        ///  最高記録ラベル表示
        /// </summary>
        void InitializeBestWinCountLabel()
        {
            // 参加費が必要な場合、又はフリーバトルを終了している場合は最高記録ラベルを通常通り表示する
            if (_lobbyData.CompetitionInfo.CostType == ArenaCompetition.EntryCostType.EntryWithCost
                || _lobbyData.CompetitionInfo.FreebieStatus == ArenaCompetition.FreebieStatusType.PermanentEntryDone)
            {

                // Paid entry or a finished freebie shows the normal record: the win message after
                // a tournament win, otherwise the best win count, or a no-record text when it is
                // 0.
                if (_lobbyData.IsTournamentWin)
                {
                    // 優勝
                    _bestWinCountLabel.text = Data.SystemText.Get("Competition_0033", _lobbyData.CompetitionInfo.CompetitionName);
                }
                else
                {
                    // 勝ち数による
                    if (_lobbyData.BestWinCount == 0)
                    {
                        _bestWinCountLabel.text = Data.SystemText.Get("Competition_0041");
                    }
                    else
                    {
                        _bestWinCountLabel.text = Data.SystemText.Get("Competition_0013", _lobbyData.BestWinCount.ToString());
                    }

                }
            }
            else
            {
                // While permanent entry is possible, the label shows the freebie challenge count
                // instead of a record.
                if (_lobbyData.CompetitionInfo.FreebieStatus == ArenaCompetition.FreebieStatusType.CanPermanentEntry)
                {
                    _bestWinCountLabel.text = Data.SystemText.Get("Competition_0053", _lobbyData.CompetitionInfo.FreebieChallengeCount.ToString());
                }
                else
                {
                    // 制限された参加（優遇含む）の場合は勝ち数での表示を変える(通信は１戦だけ何戦目以内限定になっている
                    if (_lobbyData.CompetitionInfo.CurrentWinCount == 0)
                    {
                        // Only current win counts of 0 and 1 set a text here. Any other count
                        // keeps the label's earlier text.
                        _bestWinCountLabel.text = Data.SystemText.Get("Competition_0052");
                    }
                    else if (_lobbyData.CompetitionInfo.CurrentWinCount == 1)
                    {
                        _bestWinCountLabel.text = Data.SystemText.Get("Competition_0051");
                    }
                }
            }
        }

        /// <summary>
        /// 決定ボタン
        /// 　・OnClickBattleStartButton：大会続行ボタンの処理
        /// 　・OnClickReceiveRewardButton：大会終了
        /// </summary>
        void InitializeBattleButton()
        {
            // Default glow color for the button effect. Only the permanent-entry case changes it.
            eColorCodeId buttonEffectColor = eColorCodeId.DECISION_BTN_2_COLOR;
            // Permanent entry takes priority over every other button state below.
            if (_lobbyData.IsEnablePermanentEntry)
            {
                // 本戦IN処理を行う
                _battleButton.gameObject.GetComponent<UISprite>().spriteName = "btn_decision_03_off";
                // The sprite is changed on the UISprite and on both button states, so press and
                // release keep the same sprite family.
                _battleButton.normalSprite = "btn_decision_03_off";
                _battleButton.pressedSprite = "btn_decision_03_on";

                _battleButtonLabel.text = Data.SystemText.Get("Competition_0068");
                _permanentEntryDetailTextLabel.text = Data.SystemText.Get("Competition_0057", _lobbyData.ChallangeCount.ToString());
                _battleButton.onClick.Add(new EventDelegate(() => OnClickEntryButton()));
                _permanentEntryParts.SetActive(true);
                buttonEffectColor = eColorCodeId.COMPETITION_DECISION_BUTTON_EFFECT_COLOR;
            }
            else
            {
                _permanentEntryParts.SetActive(false);
                // Checked in order: battle allowed, tournament won, challenges left, any reward,
                // fallback. For example, IsEnableBattle false, not won and ChallangeCount 1 gives
                // the finish label and OnClickChallangeFinishRestChallangeCount.
                if (_lobbyData.IsEnableBattle)
                {
                    _battleButtonLabel.text = Data.SystemText.Get("Competition_0044");
                    _battleButton.onClick.Add(new EventDelegate(() => OnClickBattleStartButton()));
                }
                else if (_lobbyData.IsTournamentWin)
                {
                    _battleButtonLabel.text = Data.SystemText.Get("Arena_0027");
                    _battleButton.onClick.Add(new EventDelegate(() => OnClickReceiveRewardButton()));
                }
                else if (_lobbyData.ChallangeCount > 0)
                {
                    _battleButtonLabel.text = Data.SystemText.Get("Competition_0030");
                    _battleButton.onClick.Add(new EventDelegate(() => OnClickChallangeFinishRestChallangeCount()));
                }
                else if (_lobbyData.HaveAnyReward)
                {
                    _battleButtonLabel.text = Data.SystemText.Get("Arena_0027");
                    _battleButton.onClick.Add(new EventDelegate(() => OnClickReceiveRewardButton()));
                }
                else
                {
                    // The fallback uses the same label as the challenges-left case but the
                    // reward-receiving handler, which ends the competition.
                    _battleButtonLabel.text = Data.SystemText.Get("Competition_0030");
                    _battleButton.onClick.Add(new EventDelegate(() => OnClickReceiveRewardButton()));
                }
            }
            // The effect is created inactive. StartAnimationUI and SetBattleButtonEnable set its
            // visibility later, and it shares _loadFileList as the list of assets to unload.
            _battleButtonEffect = EffectUtility.CreateEffect2D(new Effect2dCreateParam()
            {
                Parent = _battleButton.gameObject,
                EffectName = "cmn_ui_btn_1",
                ColorCode = buttonEffectColor,
                InitActive = false,
                UnloadAssetList = _loadFileList
            });
        }

        /// <summary>
        /// 編成画面の初期化
        /// </summary>
        private void InitializeDeckView()
        {
            // 編成
            DetailLayer = LayerMask.NameToLayer("Detail");
            // One card detail view is instantiated under this screen and placed at its origin with
            // unit scale. The flavor, voice and evolution buttons are hidden.
            _cardDetail = UnityEngine.Object.Instantiate(_cardDetailPrefab).GetComponent<CardDetailUI>();
            _cardDetail.transform.parent = base.transform;
            _cardDetail.transform.localPosition = Vector3.zero;
            _cardDetail.transform.localScale = Vector3.one;
            _cardDetail.Initialize(DetailLayer, CardMaster.CardMasterId.Default);
            _cardDetail.IsShowFlavorTextButton = false;
            _cardDetail.IsShowVoiceButton = false;
            _cardDetail.IsShowEvolutionButton = false;
            // Kept inactive until the deck view shows a card.
            _cardDetail.gameObject.SetActive(false);
            // The deck list prefab is instantiated once and reused for every ShowDeckView call.
            // Its close callback is CloseDeckView, which unloads the card assets.
            UiCardList = UnityEngine.Object.Instantiate(_deckViewPrefab).GetComponent<UICardList>();
            UiCardList.Init(gameObject, _cardDetail, null, () => CloseDeckView(), LayerMask.LayerToName(DetailLayer), true);
            // Hidden until ShowDeckView has loaded the card assets.
            UiCardList.SetActive(false);
        }

        private void InitializeTopBar()
        {
            UIManager.ChangeViewSceneParam chgParam = new UIManager.ChangeViewSceneParam();
            chgParam.MyPageMenuIndex = (int)FooterMenu.ViewIndex.Competition;
            chgParam.IsCutCardMotion = true;
            // When the top bar's view change finishes, the my page menu goes to competition.
            chgParam.OnFinishChangeView = () => MyPageMenu.Instance.GoToCompetition();
            string title = Data.SystemText.Get("Competition_0006");
            // The top bar is moved onto the FrontUI layer after creation.
            UIManager.GetInstance().CreateTopBar(gameObject, title, UIManager.ViewScene.MyPage, false, chgParam).gameObject.layer = LayerMask.NameToLayer("FrontUI");
        }

        /// <summary>
        /// 特定の機種ではシェーダー？の関係でボールがぶれるので、時間差でActiveをTrueにしている。
        /// </summary>
        /// <param name="lobbyData"></param>
        private void InitializeOrbList(CompetitionLobbyData lobbyData)
        {
            // Uses _lobbyData for the grid and line choice but the lobbyData parameter for counts.
            // Init passes the same object for both.
            var firstWinGrid = _winOrbGridFirst4;
            var lastWinGrid = _lobbyData.MaxWinCount == ORB_LAYOUT_BASE_WIN ? _winOrbGridLast4For8Win : _winOrbGridLast3For7Win;

            _winOrbLineFor7Win.SetActive(_lobbyData.MaxWinCount != ORB_LAYOUT_BASE_WIN);
            _winOrbLineFor8Win.SetActive(_lobbyData.MaxWinCount == ORB_LAYOUT_BASE_WIN);

            List<GameObject> orbList = new List<GameObject>();

            // With MaxWinCount 7 and WinCount 3, orbs 0 to 3 go to the first grid and 4 to 6 go to
            // the 3-slot grid. Orbs 0 to 2 are ON and the rest OFF.
            for (int order = 0; order < lobbyData.MaxWinCount; order++)
            {
                GameObject orb = NGUITools.AddChild((order < FIST_WIN_GRID_COUNT ? firstWinGrid : lastWinGrid).gameObject, _orbPrefab);
                CompetitionOrb competitionOrb = orb.GetComponent<CompetitionOrb>();

                CompetitionOrbData.OrbStatus orbStatus = (order < lobbyData.WinCount) ? CompetitionOrbData.OrbStatus.ON : CompetitionOrbData.OrbStatus.OFF;
                // Titles are 1-based, so the first orb gets the text for win 1.
                string winTitleText = Data.SystemText.Get("Arena_0043", (order + 1).ToString());
                CompetitionOrbData orbData = new CompetitionOrbData(orbStatus, winTitleText);
                competitionOrb.Initialize(orbData, false);
                orbList.Add(orb);
            }

            // With MaxLoseCount 3 and LoseCount 1, one BAD orb and two OFF orbs are made, each
            // scaled down.
            for (int order = 0; order < lobbyData.MaxLoseCount; order++)
            {
                GameObject orb = NGUITools.AddChild(_loseOrbgrid.gameObject, _orbPrefab);

                // スケール変更
                orb.transform.localScale = LOSE_ORB_SCALE;

                CompetitionOrb competitionOrb = orb.GetComponent<CompetitionOrb>();
                CompetitionOrbData.OrbStatus orbStatus = (order < lobbyData.LoseCount) ? CompetitionOrbData.OrbStatus.BAD : CompetitionOrbData.OrbStatus.OFF;
                CompetitionOrbData orbData = new CompetitionOrbData(orbStatus, string.Empty);
                competitionOrb.Initialize(orbData, false);
                orbList.Add(orb);
            }

            // Before the permanent entry, the locked cover and free-battle text replace the lose
            // orb area.
            _battleLocked.SetActive(_lobbyData.IsBeforePermanentEntry);
            _loseObjects.SetActive(!_lobbyData.IsBeforePermanentEntry);
            _freeBattleText.gameObject.SetActive(_lobbyData.IsBeforePermanentEntry);
            // The locked label text includes the maximum freebie challenge count from the
            // competition info.
            _lockedLabel.text = Data.SystemText.Get("Competition_0050", _lobbyData.CompetitionInfo.MaxFreebieChallengeCount.ToString());

            // シェーダのバグ（？）で、最初Activeにすると、色が真っ白になってしまうことがあり
            // シェーダー設定完了のコールバックでActiveにする

            GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(orbList, () =>
            {
                // Orbs are made active only in the shader callback, as the comment above explains.
                foreach (GameObject orb in orbList)
                {
                    orb.SetActive(true);
                }
            }, false, false);

            // The grids are repositioned right away, without waiting for the shader callback.
            firstWinGrid.Reposition();
            lastWinGrid.Reposition();
            _loseOrbgrid.Reposition();
        }

        /// <summary>
        /// Shows the stage select prefab inside a closable dialog with a single OK button.
        /// </summary>
        private void OnClickStageSelectButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);

            GameObject stageSelect = UnityEngine.Object.Instantiate(_stageSelectPrefab);
            SystemText systemText = Data.SystemText;
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetObj(stageSelect);
            dialog.SetTitleLabel(systemText.Get("Common_0021"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        }

        /// <summary>
        /// Opens the lobby's own deck. In two-pick mode this button is hidden and decks come from
        /// the list callback.
        /// </summary>
        private void OnClickDeckViewButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);

            ShowDeckView(_lobbyData.DeckData);
        }
        /// <summary>
        /// Shows a loading indicator, loads the deck's card assets, then fills and shows the list.
        /// The indicator is closed in the load callback.
        /// </summary>
        void ShowDeckView(DeckData deck)
        {
            UIManager.GetInstance().createInSceneCenterLoading();
            UiCardList.SetShareButtonUse(true);

            // Two-pick decks get no deck-name label position and a card limit of 30.
            if (_lobbyData.CompetitionInfo.Rule == ArenaColosseum.eRule.TwoPick)
            {
                UiCardList.SetLabelPositionToNoDeckName();
                UiCardList.SetMaxCardNum(30);
            }
            StartCoroutine(LoadDeckCard(deck,
                () =>
                {
                    UIManager.GetInstance().closeInSceneCenterLoading();
                    UiCardList.SetDeck(deck);
                    // After loading, two-pick decks use the two-pick submit type and icon, while
                    // other decks use the QR small texture.
                    if (_lobbyData.CompetitionInfo.Rule == ArenaColosseum.eRule.TwoPick)
                    {
                        UiCardList.SubmitDeckType = GenerateDeckCodeTask.SubmitDeckType.TWO_PICK;
                        UiCardList.SetFormatIcon("icon_2pick");
                    }
                    else
                    {
                        UiCardList.SetQRSmallTexture();
                    }
                    // The list is made active one frame after it is filled.
                    StartCoroutine(WaitSingleFrame(() => UiCardList.SetActive(true)));
                }));
        }

        /// <summary>
        /// Changes the label color, the button's enabled flag and the glow together. It expects
        /// _battleButtonEffect to exist, so it is only safe to call after InitializeBattleButton.
        /// </summary>
        protected void SetBattleButtonEnable(Boolean isEnable)
        {
            var color = (UnityEngine.Color)(isEnable ? LabelDefine.TEXT_COLOR_BUTTON_ENABLE : LabelDefine.TEXT_COLOR_BUTTON_DISABLE);

            _battleButton.GetComponentInChildren<UILabel>().color = color;
            _battleButton.gameObject.GetComponent<UIButton>().isEnabled = isEnable;

            _battleButtonEffect.SetActive(isEnable);
        }

        /// <summary>
        /// Yields once, then runs onFinish on the next frame.
        /// </summary>
        IEnumerator WaitSingleFrame(Action onFinish)
        {
            yield return null;
            onFinish.Call();
        }

        /// <summary>
        /// デッキ表示
        /// </summary>
        /// <returns></returns>
        IEnumerator LoadDeckCard(DeckData deck, Action onFinish)
        {
            IList<int> cardList = deck.GetCardIdList();
            // Clears the list's previous deck data before the asset list for the new cards is
            // built.
            UiCardList.RemoveData();
            _loadCardAssetList = UiCardList.GetLoadFileList(cardList as List<int>);
            // Waits for the card assets to load before running onFinish.
            yield return StartCoroutine(ResourcesManager.LoadAssetGroupAsync(_loadCardAssetList));
            onFinish();
        }

        /// <summary>
        /// Unloads the card assets of the closed deck, if any, then hides the list.
        /// </summary>
        private void CloseDeckView()
        {
            if (_loadCardAssetList != null)
            {
                // アンロードする
                ResourcesManager.RemoveAssetGroup(_loadCardAssetList);
                _loadCardAssetList = null;
            }
            UiCardList.SetActive(false);
        }

        /// <summary>
        /// Record line added under dialog text: the best win count, or the no-record text when it
        /// is 0.
        /// </summary>
        String GetWinCountMessage()
        {
            if (_lobbyData.BestWinCount > 0)
            {
                return Data.SystemText.Get("Competition_0013", _lobbyData.BestWinCount.ToString());
            }
            else
            {
                return Data.SystemText.Get("Competition_0041");
            }
        }

        /// <summary>
        /// 撤退ダイアログを作成して、上のボタンの処理を実行させるやで
        /// </summary>
        void OnClickRetireButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);

            var systemText = Data.SystemText;
            var dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetTitleLabel(systemText.Get("Common_0051"));
            // Red confirm button plus cancel. The confirm action is set at the end of this method.
            dialog.SetButtonLayout(DialogBase.ButtonLayout.RedBtn_CancelBtn);
            dialog.SetButtonText(systemText.Get("Dia_Arena_006_Button"));
            string explainMsg = String.Empty;
            String winCountMsg = GetWinCountMessage();
            // With no challenges used, the text depends on whether a reward is waiting. Otherwise
            // it is the remaining-challenge explanation.
            if (_lobbyData.ChallangeCount == 0)
            {
                // 勝ち抜いて、かつ景品も無い場合は「退出するか」
                if (_lobbyData.HaveAnyReward)
                {
                    explainMsg = Data.SystemText.Get("Competition_0008");
                }
                else
                {
                    explainMsg = Data.SystemText.Get("Competition_0034");
                }
            }
            else
            {
                explainMsg = Data.SystemText.Get("Competition_0020");
            }

            // Explanation and record are separated by a blank line.
            dialog.SetText(explainMsg + "\n\n" + winCountMsg);

            // 撤退ボタンを押した際の処理

            if (_lobbyData.ChallangeCount == 0)
            {
                // The handler is chosen on the same ChallangeCount value as the message above.
                dialog.onPushButton1 = () => DecideRetireWithoutChallangeCount();
            }
            else
            {
                dialog.onPushButton1 = () => DecideRetireExistChallangeCount();
            }
        }

        /// <summary>
        /// 挑戦回数を使っていない時の撤退ボタンタップ時の処理
        /// </summary>
        void DecideRetireWithoutChallangeCount()
        {
            // Sends the retire request. The callback ignores the result code and goes on to the
            // reward check.
            CompetitionRetireTask competitionRetireTask = new CompetitionRetireTask();

            StartCoroutine(NetworkManager.Connect(competitionRetireTask,
                resultCode =>
                {
                    RetireTaskSuccessWithReward(competitionRetireTask);
                }));
        }
        /// <summary>
        /// Shows the rewards returned by the retire task when the lobby had any, then returns to my
        /// page. Without rewards it follows the common post-retire path.
        /// </summary>
        void RetireTaskSuccessWithReward(CompetitionRetireTask task)
        {
            if (_lobbyData.HaveAnyReward)
            {
                ShowReceiveRewardDialog(task.RewardList, () =>
                {
                    UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage);
                });
            }
            else
            {
                // Only reached from DecideRetireWithoutChallangeCount, where ChallangeCount is 0,
                // so this goes straight to my page.
                OnAfterRetireTask();
            }
        }

        /// <summary>
        /// With no challenges used, it leaves for my page. Otherwise it first shows the remaining
        /// count and record, and leaves when that dialog closes.
        /// </summary>
        void OnAfterRetireTask()
        {
            if (_lobbyData.ChallangeCount == 0)
            {
                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage);
            }
            else
            {
                string explainMsg = Data.SystemText.Get("Competition_0037", _lobbyData.ChallangeCount.ToString());
                String winCountMsg = GetWinCountMessage();
                var dialog = UIManager.GetInstance().CreateConfirmationDialog(explainMsg + "\n\n" + winCountMsg);
                dialog.SetTitleLabel(Data.SystemText.Get("Competition_0006"));
                dialog.OnClose = () =>
                {
                    UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage);
                };
            }
        }

        /// <summary>
        /// Retire when challenges were used. No reward dialog is shown on this path, only the count
        /// message.
        /// </summary>
        void DecideRetireExistChallangeCount()
        {
            CompetitionRetireTask competitionRetireTask = new CompetitionRetireTask();

            StartCoroutine(NetworkManager.Connect(competitionRetireTask,
                resultCode =>
                {
                    OnAfterRetireTask();
                }));
        }

        /// <summary>
        /// 大会トップ画面の「決定ボタン」には2つの処理がある
        /// バトルに進むため
        /// 景品受け取り
        /// </summary>
        void OnClickBattleStartButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS, false);
            // Battle type is set again here: CompetitionTwoPick for two-pick, otherwise
            // Competition, replacing the CompetitionNormal value set in Init.
            GameMgr.GetIns().GetDataMgr().m_BattleType = _lobbyData.IsSelectDecks ? DataMgr.BattleType.CompetitionTwoPick : DataMgr.BattleType.Competition;
            // Two-pick saves the selected deck from the list, so SelectedDeckInfoUnit must be set.
            // The battle button is disabled while it is null.
            DeckListUtility.DataMgrSaveLastSelectDeckData(_lobbyData.IsSelectDecks ? _twoPickCompetitionLobby.SelectedDeckInfoUnit.DeckData : _lobbyData.DeckData);

            Data.ArenaData.CompetitionData.IsRankMatching = false; // マッチングではない。ここ何となく他大会もマッチングな雰囲気がするのでどうせなら大会自体にこの項目入れて上げたい

            // 2Pickじゃない場合は_lobbyData.CompetitionInfo.DeckFormatになっていますね
            if (_lobbyData.IsSelectDecks)
            {
                // Two-pick takes the format from the competition info, the normal lobby from the
                // lobby data's Format.
                Data.CurrentFormat = _lobbyData.CompetitionInfo.DeckFormat; // こいつはこいつで赤黒とかNTってデータ持ってて音声系とかの処理しているのでここで変えて置いてあげるやで

                // だってドラフトからの変更ってユーザーがデータ持ってないし！って思ったらAPIのセットデッキしたら変更したのになっていたので
                CompetitionSetCurrentDeckTask task = new CompetitionSetCurrentDeckTask();
                // The chosen deck id is sent to the server first. The view moves to rank match
                // only in the request callback.
                task.SetParameter(_twoPickCompetitionLobby.SelectedDeckInfoUnit.SelectedId);
                StartCoroutine(NetworkManager.Connect(task,
                    resultCode =>
                    {
                        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.RankMatch);
                    }));
                // Returns so the two-pick path never reaches the immediate view change used for
                // normal decks.
                return;
            }
            else
            {
                Data.CurrentFormat = _lobbyData.Format; // こいつはこいつで赤黒とかNTってデータ持ってて音声系とかの処理しているのでここで変えて置いてあげるやで
                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.RankMatch);
            }
        }

        /// <summary>
        /// 大会挑戦表明ダイアログを開く
        /// </summary>
        void OnClickEntryButton()
        {
            // Builds an XL dialog holding the entry prefab, with the entry reward list added under
            // it.
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);

            var dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetSize(DialogBase.Size.XL);
            dialog.SetTitleLabel(Data.SystemText.Get("Competition_0017"));

            GameObject content = UnityEngine.Object.Instantiate(_competitionEntryDialog);
            ArenaEntryDialogBase competitionEntryDialogBase = content.GetComponent<ArenaEntryDialogBase>();
            competitionEntryDialogBase.ParentDialog = dialog;
            dialog.SetObj(content.gameObject);

            // 景品の一覧
            var rewards = Data.ArenaData.CompetitionData.EntryRewardList;
            // The reward list is a child of the entry content, so it is destroyed with the dialog.
            RewardBase competitionRewardDialogBase = NGUITools.AddChild(competitionEntryDialogBase.gameObject, UIManager.GetInstance().GetRewardDialogPrefab().gameObject)
                                                                                .GetComponent<RewardBase>();
            // Moves the reward list's depth 100 lower so it draws behind the entry content.
            NGUITools.AdjustDepth(competitionRewardDialogBase.gameObject, -100);
            competitionRewardDialogBase.SetCardDetailUI(_cardDetailDialog);

            foreach (var reward in rewards)
            {
                competitionRewardDialogBase.AddReward(reward);
            }

            competitionRewardDialogBase.SetActiveRewardLabel(false);
            competitionRewardDialogBase.SetOnlyIconEndCreate(false);
            // Sets the reward list's local y to -95, taking x and z from the object's position.
            competitionRewardDialogBase.transform.localPosition = new Vector3(competitionRewardDialogBase.transform.position.x, -95f, competitionRewardDialogBase.transform.position.z);

            // Only a close button; the entry action itself is left to the entry content.
            DialogBase.ButtonLayout buttonLayout = DialogBase.ButtonLayout.CloseBtn;
            dialog.SetButtonLayout(buttonLayout);
        }

        /// <summary>
        /// 挑戦回数を消化した場合の大会終了処理
        /// </summary>
        void OnClickChallangeFinishRestChallangeCount()
        {
            // Ends the competition when challenges remain, then shows the remaining count with the
            // record. The user returns to my page when that dialog closes.
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);

            CompetitionFinishTask competitionFinishTask = new CompetitionFinishTask();

            StartCoroutine(NetworkManager.Connect(competitionFinishTask,
                resultCode =>
                {
                    String explainMsg = Data.SystemText.Get("Competition_0037", _lobbyData.ChallangeCount.ToString());
                    String winCountMsg = GetWinCountMessage();

                    var dialog = UIManager.GetInstance().CreateConfirmationDialog(explainMsg + "\n\n" + winCountMsg);
                    dialog.SetTitleLabel(Data.SystemText.Get("Competition_0006"));
                    dialog.OnClose = () =>
                    {
                        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage);
                    };
                }));
        }

        /// <summary>
        ///  大会終了
        ///  景品を受け取ることになる
        /// </summary>
        void OnClickReceiveRewardButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);

            // Finish request. The callback ignores the result code and passes the task on, so its
            // RewardList can be shown.
            CompetitionFinishTask task = new CompetitionFinishTask();

            StartCoroutine(NetworkManager.Connect(task,
                resultCode =>
                {
                    OnSuccessCompetitionFinish(task);
                }));
        }

        /// <summary>
        /// Builds a reward dialog on the Loading layer, adds every reward in order, then finishes
        /// with EndCreate. onFinish runs when the dialog closes.
        /// </summary>
        void ShowReceiveRewardDialog(List<ReceivedReward> rewardList, Action onFinish)
        {
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetTitleLabel(Data.SystemText.Get("Mail_0021"));  // 「アイテムを受け取りました。」
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            dialog.SetLayer("Loading");
            RewardBase rewardBase = NGUITools.AddChild(dialog.gameObject, UIManager.GetInstance().GetRewardDialogPrefab().gameObject)
                                                                                .GetComponent<RewardBase>();

            for (int i = 0; i < rewardList.Count; i++)
            {
                rewardBase.AddReward(rewardList[i]);
            }

            // Called once after all rewards have been added.
            rewardBase.EndCreate();
            dialog.OnClose = () => onFinish.Call();
        }

        void OnSuccessCompetitionFinish(CompetitionFinishTask task)
        {
            // Uses the lobby's HaveAnyReward flag, not the returned list, to decide whether to
            // show the reward dialog before going to my page.
            if (_lobbyData.HaveAnyReward == false)
            {
                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage);
            }
            else
            {
                ShowReceiveRewardDialog(task.RewardList, () => UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage));
            }
        }

        void OnClickDetailButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);

            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
            GameObject detailObject = Instantiate(_competitionDetailPrefab);
            dialog.SetObj(detailObject);
            // The detail view gets its parent dialog and the competition info, with true as the
            // last argument.
            detailObject.GetComponent<CompetitionDetail>().Init(dialog, _lobbyData.CompetitionInfo, true);
        }

        /// <summary>
        /// ボタン初期化が終わり次第
        /// カードとかが動く
        /// </summary>
        /// <returns>The lobby top animation.</returns>
        private IEnumerator StartAnimationUI()
        {
            // フェード終了まで待機
            while (UIManager.GetInstance().isFading())
            {
                // Polls once per frame while the UI manager reports a fade in progress.
                yield return null;
            }

            // Saves each group's resting position, moves it off by an entry offset, and then
            // tweens it back to that position.
            var animFromRightStartPos = _animationFromRight.transform.localPosition;   // 歯車のボタン
            var animFromLeftStartPos = _animationFromLeft.transform.localPosition;     // デッキのボタン
            var animFromRight2StartPos = _animationFromRight2.transform.localPosition;   // リーダー等のリスト
            _animationFromRight.transform.localPosition = animFromRightStartPos + ArenaUIBase.LEADER_ENTRY_POSITION;
            _animationFromLeft.transform.localPosition = animFromLeftStartPos + ArenaUIBase.WINDOW_ENTRY_POSITION;
            _animationFromRight2.transform.localPosition = animFromRight2StartPos + ArenaUIBase.BATTLE_BUTTON_ENTRY_POSITION;
            // The panel is made visible only after the offsets are applied, so the groups never
            // flash at their resting positions.
            _rootPanel.alpha = 1f;
            _animationFromLeft.SetActive(true);

            // All three tweens last 0.5 seconds with ease-out expo. They start after delays of 0,
            // 0.2 and 0.5 seconds.
            iTween.MoveTo(_animationFromRight, iTween.Hash("position", animFromRightStartPos, "time", 0.5f, "delay", 0f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo, "oncomplete", "OnCompleteWindowMoveTween", "oncompletetarget", this.gameObject));
            iTween.MoveTo(_animationFromLeft, iTween.Hash("position", animFromLeftStartPos, "time", 0.5f, "delay", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
            // Runs alongside the tweens and plays a sound once the deck panel comes into view.
            StartCoroutine(WindowMoveSePlay());

            // 横の4枚（大会ボタンとかの）
            iTween.MoveTo(_animationFromRight2, iTween.Hash("position", animFromRight2StartPos, "time", 0.5f, "delay", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo, "oncompletetarget", this.gameObject));

            // Waits until InitializeBattleButton, which runs later in the Init callback, has
            // created the effect.
            while (_battleButtonEffect == null)
            {
                yield return null;
            }
            _battleButtonEffect.SetActive(IsBattleButtonEffectActive());

            // Two-pick deck selection starts only after the tweens have been launched.
            if (_lobbyData.IsSelectDecks)
            {
                // スクロールリストの中身の移動完了を待って、デッキを選択する
                _twoPickCompetitionLobby.InitializeSelectDeckInfo();
            }
        }

        /// <summary>
        /// The glow stays on whenever battles are not allowed. When they are, it is off only in
        /// two-pick mode with no deck chosen. For example, IsEnableBattle true, IsSelectDecks true
        /// and no selection gives false.
        /// </summary>
        bool IsBattleButtonEffectActive()
        {
            if (_lobbyData.IsEnableBattle == false)
            {
                return true;
            }

            if (_lobbyData.IsSelectDecks && _twoPickCompetitionLobby.SelectedDeckInfoUnit == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// デッキのパネルが表示されたタイミングでSEを流すやで
        /// </summary>
        /// <returns></returns>
        IEnumerator WindowMoveSePlay()
        {
            // Checks every frame until the deck panel sprite is visible, plays the sound once, and
            // ends. If the sprite never becomes visible, the loop keeps running.
            while (true)
            {
                if (_rootPanel.IsVisible(_windowSprite))
                {
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_WINDOW_MOVE, false);
                    break;
                }
                else
                {
                    yield return null;
                }
            }
        }
    }
}
