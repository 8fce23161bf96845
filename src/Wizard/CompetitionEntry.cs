/*
 * Runs the competition entry panel on the arena menu. Initialize copies the entry status and
 * remaining counts from Data.ArenaData.CompetitionData into fields, then sets the headlines,
 * labels, badges and greyed buttons from those fields. EntryBaseInit gives the base class
 * delegates for resume, join check, free battle and the free-battle check. Button presses start
 * network tasks for entry, join and deck registration. Their callbacks change the cached fields
 * locally, call Initialize again and move on to deck selection, the 2Pick draft or the lobby. So
 * the normal path is entry, then join (AdmissionCompetition), then deck choice, then registration,
 * then the lobby.
 */
using System.Collections;
using UnityEngine;
using Cute;
using System;



namespace Wizard
{

	public class CompetitionEntry : ArenaEntryBase
	{

        /// <summary>
        /// The panel sort order given to the card list inside the deck confirmation dialog. The
        /// card detail value below is higher (110 against 100) so that the detail draws above the
        /// list.
        /// </summary>
        private const int CARD_LIST_SORT_ORDER = 100;
        private const int CARD_DETAIL_SORT_ORDER = 110;

        [SerializeField]
        private UIButton _buttonFreeBattle;        //フリーバトルボタン

        [SerializeField]
        GameObject _detailPrefab;   //　詳細ダイアログPrefab

        [SerializeField]
        UIButton _detailButton; //詳細表示ボタン

        [SerializeField]
        GameObject _costRoot;

        [SerializeField]
        UILabel _periodTimeTitleLabel;

        [SerializeField]
        UILabel _periodTimeLabel;

        [SerializeField]
        UILabel _ownBeforeStatusLabel;

        [SerializeField]
        UILabel _ownAfterStatusLabel;

        [SerializeField]
        UILabel _formatLabel;

        [SerializeField]
        UILabel _retryNumberLabel;

        [SerializeField]
        public GameObject CompetitionEntryCompleteDialog;

        [SerializeField]
        private GameObject _beforeEntryHeadLine;

        [SerializeField]
        private GameObject _afterEntryHeadLine;

        [SerializeField]
        private GameObject _competitionBadge;

        [SerializeField]
        private GameObject _freeEntryBadge;

        /// <summary>
        /// Set only through EntryMenuUpdate. It feeds IsEnableEntry, the badge rule and the choice
        /// of status text in Initialize.
        /// </summary>
        public bool _isEntryTimeEnd = false; //エントリー時間終了

        /// <summary>
        /// Invoked directly by CompetitionUpdateEntryResumeButton, so it must be assigned before
        /// any entry completes.
        /// </summary>
        public Action EntryAction;

        /// <summary>
        /// The fields below are local copies of the server data. After a task succeeds, the code
        /// changes them itself, so the panel reflects the new state without a fresh fetch.
        /// </summary>
        private ArenaCompetition.EntryStatusType _entryStatus;

        private int _restChallengeCount;

        private int _restEntryCount;

        /// <summary>
        /// Controls whether Initialize reloads the cached fields from CompetitionData. Initialize
        /// clears it on first use, so later calls keep the locally changed values until something
        /// sets it true again.
        /// </summary>
        public bool IsEnableUpdate = true;

        private const float GLAY_SCALE = 0.33f;

        private Color baseStatusTextColor;

        private Color grayStatusTextColor;

        private const float NO_FREE_BATTLE_STATUS_LABEL_POSITION_X = 3f;
        private const float NO_FREE_BATTLE_STATUS_LABEL_POSITION_Y = 47f;

        private const int NO_FREE_BATTLE_TEXT_FONT_SIZE = 22;

        private const int LONG_TEXT_FONT_SIZE = 21;

        /// <summary>
        /// True for every status except NotEntry, the same test as IsJoin.
        /// </summary>
        private bool _isEntry => _entryStatus != ArenaCompetition.EntryStatusType.NotEntry;

        void Awake()
		{
            // Tells the shared base class code that this panel is the competition variant.
            _isCompetition = true;

            IsEnableUpdate = true;

            // The base colour is read before any call tints the label, so the grey is always
            // derived from the label's own colour.
            baseStatusTextColor = _ownAfterStatusLabel.color;

            // Each RGB channel is scaled by GLAY_SCALE. For example, a channel of 0.9 becomes 0.9
            // × 0.33 = 0.297.
            grayStatusTextColor = new Color(baseStatusTextColor.r * GLAY_SCALE,
                                            baseStatusTextColor.g * GLAY_SCALE,
                                            baseStatusTextColor.b * GLAY_SCALE, 255f);
            EntryBaseInit(_costRoot);
        }

        /// <summary>
        /// Connects this class to the base class through delegates that the base calls back, and
        /// hooks up the detail button.
        /// </summary>
        protected override void EntryBaseInit(GameObject costRootObject)
        {
            base.EntryBaseInit(costRootObject);

            _entryDialogTitleText = Data.SystemText.Get("Competition_0017"); // 大会に参加
            _resumeFunc = Resume;
            _isJoinFunc = IsJoin;
            _freeBattleFunc = FreeBattle;
            _isFreeBattleCompetition = IsFreeBattleCompetition;

            // Clearing first stops repeated initialisation from stacking duplicate click handlers.
            _detailButton.onClick.Clear();
            _detailButton.onClick.Add(new EventDelegate(OnClickDetailButton));
        }

        /// <summary>
        /// Shows only the reward icons in the confirmation dialog. A completed entry refreshes this
        /// panel; a confirmed join goes through AdmissionCompetitionNotFree, which uses up one
        /// challenge.
        /// </summary>
        protected override void EntryDialogCreate(GameObject inDialogObject)
        {
            CompetitionEntryDialog entryDialog = inDialogObject.GetComponent<CompetitionEntryDialog>();
            entryDialog.SetRewardInfoEntryConfirm();
            entryDialog.CompleteEntryHandler = SetMyPageCompetitionReload;
            entryDialog.CompleteJoinHandler = AdmissionCompetitionNotFree;

        }

        /// <summary>
        /// The free-battle path. It sends an entry task with the Crystal pay type. In the callback
        /// it refreshes the cached counts and then joins with isFreeBattleJoin true, so the
        /// challenge count is not decremented.
        /// </summary>
        void EntryAndAdmissionCompetition()
        {
            CompetitionEntryTask entryTask = new CompetitionEntryTask();
            entryTask.SetParameter(ArenaData.eARENA_PAY.Crystal);
            StartCoroutine(Toolbox.NetworkManager.Connect(entryTask, (result) =>
            {
                CompetitionUpdateEntryResumeButton();

                //エントリー後参加へ
                AdmissionCompetition(true);
            }));
        }

        /// <summary>
        /// For 2Pick competitions: NotChallenge joins, an unfinished draft (IsCompletedTwoPickDeck
        /// below 1) reopens the draft scene, and anything else goes to the lobby. Other formats are
        /// dispatched on the status in the switch below.
        /// </summary>
        void Resume()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS, false);

            if (Data.ArenaData.CompetitionData.DeckFormat == Format.TwoPick)
            {
                //デッキ未設定
                if (_entryStatus == ArenaCompetition.EntryStatusType.NotChallenge)
                {
                    AdmissionCompetition(false);
                    return;
                }
                //バトル開始前
                //ドラフト未完
                else if (Data.ArenaData.CompetitionData.IsCompletedTwoPickDeck < 1)
                {
                    UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Competition2Pick);
                }
                //バトル中
                else
                {
                    UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.CompetitionLobby);
                }
                return;
            }

            switch (_entryStatus)
            {
                     
                case ArenaCompetition.EntryStatusType.NotChallenge:     //救済措置挑戦へ
                    AdmissionCompetition(false);
                    break;
                case ArenaCompetition.EntryStatusType.NotRegistDeck:    //エントリしているのでデッキ編成画面へ飛ぶ
                    DeckListOpen();
                    break;
                case ArenaCompetition.EntryStatusType.InBattle:         //デッキ設定済みで大会ロビーへ
                    UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.CompetitionLobby);
                    break;
                case ArenaCompetition.EntryStatusType.NotEntry: //ボタンはそのままだが、押せない
                default: //それ以外
                    break;
            }


        }

        void FreeBattle()
        {
            EntryAndAdmissionCompetition();         //エントリー後、参加
        }

        bool IsJoin()
        {
            return _entryStatus != ArenaCompetition.EntryStatusType.NotEntry;
        }

        /// <summary>
        /// Relies on the declared order of FreebieStatusType. It is true for statuses ordered
        /// before CanPermanentEntry, unless the competition is complete.
        /// </summary>
        bool IsBeforePermanentEntry()
        {
            return Data.ArenaData.CompetitionData.FreebieStatus < ArenaCompetition.FreebieStatusType.CanPermanentEntry && !IsCompetitionComplete;
        }

        /// <summary>
        /// The free-battle button plays its sound and then calls whatever _freeBattleFunc holds,
        /// which EntryBaseInit sets to FreeBattle. The base coroutine is returned as is rather than
        /// yielded.
        /// </summary>
        protected override IEnumerator _InitCoroutine()
        {
            _buttonFreeBattle.onClick.Clear();
            _buttonFreeBattle.onClick.Add(new EventDelegate(() =>
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS, false);
                _freeBattleFunc();
            }));                

            return base._InitCoroutine();
        }

        /// <summary>
        /// The base class sets up the entry and resume buttons first. The free-battle button is
        /// then hidden by default and swapped in only when the competition qualifies.
        /// </summary>
        protected override void UpdateEntryResumeButton()
        {
            base.UpdateEntryResumeButton();

            //フリーバトルによる挑戦料０の場合
            _buttonFreeBattle.gameObject.SetActive(false);

            if (_isCompetition  && _isFreeBattleCompetition != null)
            {
                if (_isFreeBattleCompetition())
                {
                    ButtonEntry.gameObject.SetActive(false);
                    ButtonResume.gameObject.SetActive(false);
                    _buttonFreeBattle.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Competitions with an entry cost never qualify. Otherwise all of these must hold: free
        /// registration is offered, the player has not entered, entries remain, the entry window is
        /// open and the competition is not complete.
        /// </summary>
        bool IsFreeBattleCompetition()
        {
            if (Data.ArenaData.CompetitionData.CostType == ArenaCompetition.EntryCostType.EntryWithCost)
            {
                return false;
            }

            // Estimates the current server time as the last known server time plus the real
            // seconds since it was recorded. For example, server time 1000 recorded at realtime
            // 50, read at realtime 80, gives 1030. An EntryRemainingUnixTime of 1020 then gives
            // 1020 − 1030 < 0, so the entry time is over.
            double currentServerUnixTime = Data.ArenaData.CompetitionData.RemainingServerUnixTime + Time.realtimeSinceStartup - Data.ArenaData.CompetitionData.RemainingSinceTime;
            bool isOverEntryTime = Data.ArenaData.CompetitionData.EntryRemainingUnixTime - currentServerUnixTime < 0;

            return Data.ArenaData.CompetitionData.FreebieStatus == ArenaCompetition.FreebieStatusType.CanRegisterForFree &&
                   _entryStatus == ArenaCompetition.EntryStatusType.NotEntry &&
                   _restEntryCount > 0 &&
                   !isOverEntryTime &&
                   !IsCompetitionComplete;
        }

        /// <summary>
        /// Complete means no entries are left, the reward has been received and the player is not
        /// currently entered.
        /// </summary>
        private bool IsCompetitionComplete
        {
            get
            {
                return _restEntryCount == 0 &&
                       Data.ArenaData.CompetitionData.IsRewardReceived &&
                       _entryStatus == ArenaCompetition.EntryStatusType.NotEntry;
            }
        }

        /// <summary>
        /// Entry is possible only if the player is not entered, the entry time has not ended and
        /// the competition is not complete. This drives the headlines and the choice of status
        /// text.
        /// </summary>
        private bool IsEnableEntry
        {
            get
            {
                return !_isEntry && !_isEntryTimeEnd && !IsCompetitionComplete;
            }
        }

        /// <summary>
        /// The flag must be stored before Initialize, because the badge and IsEnableEntry read it.
        /// </summary>
        public void EntryMenuUpdate(bool isEntryTimeEnd)
        {

            _isEntryTimeEnd = isEntryTimeEnd;

            Initialize();
        }

        private void Initialize()
        {
            ArenaCompetition data = Data.ArenaData.CompetitionData;
            SystemText textData = Data.SystemText;

            // Reset on every rebuild.
            _isFreeEntry = false;

            // Only the first call after IsEnableUpdate is set copies the server values. Later
            // calls keep the local changes made by joins, entries and deck registration.
            if (IsEnableUpdate)
            {
                IsEnableUpdate = false;

                _entryStatus = data.EntryStatus;
                _restChallengeCount = data.RestChallangeCount;
                _restEntryCount = data.RestEntryCount;
            }

            // AdmissionCompetition stores the joined competition id. Any competition with an id at
            // or below that stored value counts as already read. The badge then needs, in
            // addition: reward not received, not entered and entry time not over.
            bool isAlreadyRead = (data.CompetitionId <= PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.COMPETITION_JOIN_BUTTON_LATEST_ID));
            Data.MyPageNotifications.data.IsCompetitionBadge =
                !data.IsRewardReceived &&
                _entryStatus == ArenaCompetition.EntryStatusType.NotEntry &&
                !_isEntryTimeEnd &&
                !isAlreadyRead;

            // The footer's arena badge depends on the flag just set, so it is refreshed right
            // away.
            UIManager.GetInstance()._Footer.UpdateArenaBadgeIcon();

            UpdateMenu();

            // Only cost competitions touch the cost root and the label position here. Other cost
            // types leave both as they were.
            if (Data.ArenaData.CompetitionData.CostType == ArenaCompetition.EntryCostType.EntryWithCost)
            {
                _costRoot.SetActive(true);
                _ownBeforeStatusLabel.transform.localPosition = new Vector3(NO_FREE_BATTLE_STATUS_LABEL_POSITION_X,
                                                                            NO_FREE_BATTLE_STATUS_LABEL_POSITION_Y,
                                                                            0f);
            }

            // エントリバッジ更新
            UpdateCompetitionEntryBadge();

            _freeEntryBadge.SetActive(Data.MyPageNotifications.data.IsCompetitionBadge);

            // 大会によって参加するボタン、再開ボタンの文言を変更
            ButtonEntry.GetComponentInChildren<UILabel>().text = textData.Get("Competition_0012"); // 大会へ参加

            UILabel resumeLabel = ButtonResume.GetComponentInChildren<UILabel>();

            // Once a deck is pending or the player is in battle, the resume button gets a
            // different text from the one used before joining.
            bool isNeedDeckList = _entryStatus == ArenaCompetition.EntryStatusType.NotRegistDeck ||
                                  _entryStatus == ArenaCompetition.EntryStatusType.InBattle;
            resumeLabel.text = (isNeedDeckList) ? textData.Get("Arena_0024") : textData.Get("Arena_0034"); // "次へ"/"バトルへ"

            _buttonFreeBattle.GetComponentInChildren<UILabel>().text = textData.Get("Competition_0065"); //フリーバトルに挑戦する



            string formatText = "";
            switch (Data.ArenaData.CompetitionData.DeckFormat)
            {
                case Format.Standard:
                    formatText = textData.Get("Common_0154"); // "スタンダード"
                    break;
                case Format.TwoPick:
                    formatText = textData.Get("Arena_0002"); // "2Pick"
                    break;
                default:
                    formatText = textData.Get("Common_0155"); // "フリーマッチ"
                    break;
            }

            _formatLabel.text = textData.Get("Colosseum_0054", formatText) + textData.Get("Colosseum_0093"); // "フォーマット" + "  " + "フォーマット名"

            // Exactly one of the two headlines is shown, chosen by IsEnableEntry.
            _beforeEntryHeadLine.SetActive(IsEnableEntry);
            _afterEntryHeadLine.SetActive(!IsEnableEntry);

            // Defaults: buttons enabled and normal status colour. The branches below override
            // them.
            bool isEnableEntryButton = true;
            bool isAlreadyStart = false;
            bool isEnableStatusColor = true;

            // Uses the same server-time estimate as IsFreeBattleCompetition.
            double currentServerUnixTime = Data.ArenaData.CompetitionData.RemainingServerUnixTime + Time.realtimeSinceStartup - Data.ArenaData.CompetitionData.RemainingSinceTime;
            bool isOverEntryTime = Data.ArenaData.CompetitionData.EntryRemainingUnixTime - currentServerUnixTime < 0;
            // Counts as started if the player has joined, or if the entry window closed after free
            // challenges were used without an entry. A started competition shows the current
            // round's remaining time instead of the entry start time.
            bool isStarted = IsJoin() || (isOverEntryTime && data.FreebieChallengeCount > 0 && !data.IsEntry);

            _periodTimeTitleLabel.text = isStarted ? textData.Get("Competition_0029")   /* 残り時間 */
                                                   : textData.Get("Competition_0028"); /* 開始時間 */

            _periodTimeLabel.text = isStarted ? data.NowRoundTimeText : data.EntryTimeText;

            if (IsEnableEntry)
            { // エントリー可能
                if (IsFreeBattleCompetition())
                {
                    _ownBeforeStatusLabel.text = textData.Get("Competition_0063", Data.ArenaData.CompetitionData.MaxFreebieChallengeCount.ToString());	                   //　挑戦無料

                    // The free-challenge text uses a smaller font than the paid text below (21
                    // against 22).
                    _ownBeforeStatusLabel.fontSize = LONG_TEXT_FONT_SIZE;

                    _retryNumberLabel.text = textData.Get("Competition_0024"); //残りリトライ回数       
                    isEnableEntryButton = true;        
                }
                else
                {
                    _ownBeforeStatusLabel.text = textData.Get("Competition_0073", Data.ArenaData.CompetitionData.RestEntryCount.ToString()); //綴込　挑戦料：残り挑戦回数NUM

                    _ownBeforeStatusLabel.fontSize = NO_FREE_BATTLE_TEXT_FONT_SIZE;

                    isEnableEntryButton = true;
                }
            }
            else
            { // エントリー不可能
            
                // groupName is chosen by priority: entry time ended without an entry, then
                // champion, then no challenges left, then the free-cost text. isAlreadyStart marks
                // that a branch has set the text, so the fallback count text is skipped.
                string	groupName			= string.Empty;									
                                                                                              
                if (!_isEntry && _isEntryTimeEnd)
                {                                                                             
                    groupName		    = textData.Get("Competition_0025"); //綴済の為のメッセージ		
                    isEnableEntryButton = false;                                              
                    isAlreadyStart		= true;                                               
                }
                else if (data.IsChampion)
                {	// 優勝者はチャンピオンマークに加えて大会名を表示	
                    groupName			= textData.Get("Colosseum_0038", data.CompetitionName);
                    // A champion can still use the buttons only while entered.
                    isEnableEntryButton = _entryStatus != ArenaCompetition.EntryStatusType.NotEntry;        
                    isAlreadyStart		= true;
                }
                else if (_restChallengeCount == 0)
                {
                    // 予選落ち
                    groupName			= IsCompetitionComplete ? textData.Get("Competition_0026") : textData.Get("Colosseum_0051"); // "獲得済み" : "失格"
                    isEnableEntryButton	= _entryStatus != ArenaCompetition.EntryStatusType.NotEntry;
                    // A disqualified player's status is greyed; a completed competition keeps the
                    // normal colour.
                    isEnableStatusColor	= IsCompetitionComplete;
                    isAlreadyStart		= true;
                }
                else if (Data.ArenaData.CompetitionData.CostType == ArenaCompetition.EntryCostType.EntryWithFree)
                {
                    // TryGetFreeEntryStatusText returns false for the other freebie statuses.
                    // isAlreadyStart then stays false, and the fallback below overwrites
                    // groupName.
                    isAlreadyStart = TryGetFreeEntryStatusText(out groupName);
                    isEnableStatusColor = _entryStatus != ArenaCompetition.EntryStatusType.NotRegistDeck &&
                                          _entryStatus != ArenaCompetition.EntryStatusType.InBattle;
                }

                if (!isAlreadyStart)
                {
                    // Fallback text with the remaining challenge count. It is greyed while a deck
                    // is pending or the player is in battle.
                    groupName			= textData.Get("Colosseum_0050", _restChallengeCount.ToString());
                    isEnableStatusColor = _entryStatus != ArenaCompetition.EntryStatusType.NotRegistDeck &&
                                          _entryStatus != ArenaCompetition.EntryStatusType.InBattle;
                }                                                                                

                _ownAfterStatusLabel.text = groupName; // "挑戦回数 ×  1回"
            }

            _ownAfterStatusLabel.color = isEnableStatusColor ? baseStatusTextColor : grayStatusTextColor;

            // Both buttons are greyed together from the same flag.
            UIManager.SetObjectToGrey(ButtonEntry.gameObject, !isEnableEntryButton);
            UIManager.SetObjectToGrey(ButtonResume.gameObject, !isEnableEntryButton);
        }

        protected override void UpdateCompetitionEntryBadge()
        {
            base.UpdateCompetitionEntryBadge();
            _competitionBadge.SetActive(Data.MyPageNotifications.data.IsCompetitionBadge);

        }

        /// <summary>
        /// The join task runs on UIManager's coroutine, so it keeps running if this panel is
        /// deactivated. In the callback it hides the badge and stores the competition id so the
        /// badge stays hidden. It sets the status to NotRegistDeck, decrements the challenge count
        /// unless this was a free-battle join, redraws with those local values, and then opens the
        /// 2Pick draft or the deck list.
        /// </summary>
        public void AdmissionCompetition(bool isFreeBattleJoin)
        {
            CompetitionJoinTask joinTask = new CompetitionJoinTask();
            UIManager.GetInstance().StartCoroutine(Toolbox.NetworkManager.Connect(joinTask, (result) =>
            {
                //バッジを表示させない
                Data.MyPageNotifications.data.IsCompetitionBadge = false;
                PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.COMPETITION_JOIN_BUTTON_LATEST_ID, Data.ArenaData.CompetitionData.CompetitionId);

                _entryStatus = ArenaCompetition.EntryStatusType.NotRegistDeck;

                if (!isFreeBattleJoin)
                {
                    --_restChallengeCount;
                }

                // エントリーの可否を更新
                Initialize();

                if (Data.ArenaData.CompetitionData.DeckFormat == Format.TwoPick)
                {
                    UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Competition2Pick);
                }
                else
                {
                    DeckListOpen();
                }
            }));
        }

        /// <summary>
        /// Refreshes the buttons and marks the battle type as a competition battle. It then fetches
        /// the decks for the competition's format and opens a single-format deck selection, which
        /// calls CreateDeckSelectConfirmDialog with the chosen deck.
        /// </summary>
        public void DeckListOpen()
        {
            UpdateEntryResumeButton();

            GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.CompetitionNormal;

            //デッキ選択後デッキ決定ダイアログへ
            DeckInfoTask task = new DeckInfoTask(false);
            task.SetParameter(Data.ArenaData.CompetitionData.DeckFormat);
            UIManager.GetInstance().StartCoroutine(Toolbox.NetworkManager.Connect(task, (result) =>
            {
                DeckSelectUIDialog.Create(Data.SystemText.Get("Competition_0006"), task.DeckGroupListData, Data.ArenaData.CompetitionData.DeckFormat, DeckSelectUIDialog.eFormatChangeUIType.SingleFormat, true, CreateDeckSelectConfirmDialog);
            }));
        }

        /// <summary>
        /// An unusable deck gets the incomplete-deck dialog and stops there. A usable deck gets a
        /// confirmation dialog whose decide button registers it.
        /// </summary>
        void CreateDeckSelectConfirmDialog(DialogBase dialogDeckList, DeckData deck)
        {
            if (!deck.IsUsable())
            {
                InCompleteDeckDecideDialog.Create(dialogDeckList, deck, null, false);
                return;
            }

            CompleteDeckDecideDialog completeDeckDecideDialog = CompleteDeckDecideDialog.CreateForSingleDeck(dialogDeckList, deck, true, () =>
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
                DeckSetAndMoveCompetition(deck);
            });

            // Hides the extra card detail buttons and applies the sort orders, so the detail and
            // list draw above the dialog in a fixed order.
            completeDeckDecideDialog.DecisionUI.CardDetailCustomize = (detailUI) =>
            {
                detailUI.IsShowFlavorTextButton = false;
                detailUI.IsShowVoiceButton = false;
                detailUI.IsShowEvolutionButton = false;

                detailUI.SetSortOrder(CARD_DETAIL_SORT_ORDER);
            };

            completeDeckDecideDialog.DecisionUI.CardListCustomize = (uiCardList) =>
            {
                uiCardList.SetPanelSortOrder(CARD_LIST_SORT_ORDER);
            };

            // The default decision UI is made invisible. A DeckDecisionCompetition object becomes
            // the dialog content instead, and the decision UI is reparented beside it.
            completeDeckDecideDialog.DecisionUI.gameObject.GetComponent<UIWidget>().alpha = 0f;

            DeckDecisionCompetition deckDecision = UnityEngine.Object.Instantiate(Toolbox.ResourcesManager.LoadObject<DeckDecisionCompetition>("UI/DeckList/DeckDecisionCompetition", false));
            completeDeckDecideDialog.Dialog.SetObj(deckDecision.gameObject);
            deckDecision.Init(deck);
            completeDeckDecideDialog.DecisionUI.transform.SetParent(deckDecision.transform.parent.transform);
        }

        /// <summary>
        /// The local deck list is replaced by the chosen deck before the request is sent. The
        /// publish flag comes from player prefs. On success the status becomes InBattle and the
        /// lobby opens.
        /// </summary>
        void DeckSetAndMoveCompetition(DeckData inDeckData)
        {
            //デッキ確定時
            Data.ArenaData.CompetitionData.DeckList.Clear();
            Data.ArenaData.CompetitionData.DeckList.Add(inDeckData);

            //公開設定フラグ
            bool isPublished = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.COMPETITION_PUBLISHED_SETTING);

            CompetitionRegisterDeckTask task = new CompetitionRegisterDeckTask();
            task.SetParameter(new System.Collections.Generic.List<DeckData>() { inDeckData }, isPublished);
            StartCoroutine(Toolbox.NetworkManager.Connect(task, (result) =>
            {
                _entryStatus = ArenaCompetition.EntryStatusType.InBattle;
                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.CompetitionLobby);
            }));
        }

        /// <summary>
        /// Reloads the remaining counts from the data and marks the player as entered but not yet
        /// joined (NotChallenge). It then notifies the owner through EntryAction.
        /// </summary>
        public void CompetitionUpdateEntryResumeButton()
        {
            _restEntryCount = Data.ArenaData.CompetitionData.RestEntryCount;
            _restChallengeCount = Data.ArenaData.CompetitionData.RestChallangeCount;
            _entryStatus = ArenaCompetition.EntryStatusType.NotChallenge;
            EntryAction();
        }

        public void OnClickDetailButton()
        {
            // 詳細表示
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
            GameObject detailObject = UnityEngine.Object.Instantiate(_detailPrefab);
            dialog.SetObj(detailObject);
            // The detail view receives its dialog, the competition data and whether the player is
            // entered.
            detailObject.GetComponent<CompetitionDetail>().Init(dialog, Data.ArenaData.CompetitionData, _isEntry);
        }

        /// <summary>
        /// フリーバトル、救済措置挑戦の表示文言
        /// </summary>
        private bool TryGetFreeEntryStatusText(out string freeEntryText)
        {
            // Returns true with a text for the two freebie statuses: the free challenge count for
            // CanRegisterForFree, or the cached remaining challenges for CanPermanentEntry. Any
            // other status gives false and an empty string.
            ArenaCompetition data = Data.ArenaData.CompetitionData;
            SystemText textData = Data.SystemText;
            freeEntryText = string.Empty;
            bool isDisplayFreeEntryText = true;

            if (data.FreebieStatus == ArenaCompetition.FreebieStatusType.CanRegisterForFree)
            {
                freeEntryText = textData.Get("Competition_0072", data.FreebieChallengeCount.ToString());
            }
            else if (data.FreebieStatus == ArenaCompetition.FreebieStatusType.CanPermanentEntry)
            {
                freeEntryText = textData.Get("Competition_0073", _restChallengeCount.ToString());
            }
            else
            {
                isDisplayFreeEntryText = false;
            }

            return isDisplayFreeEntryText;
        }

        private void AdmissionCompetitionNotFree()
        {
            // Joining from the entry dialog always uses up a challenge.
            AdmissionCompetition(false);
        }

        private void SetMyPageCompetitionReload()
        {
            // The status is set to NotChallenge first, so the following Initialize and button
            // update already see the player as entered.
            CompetitionUpdateEntryResumeButton();
            Initialize();
            UpdateEntryResumeButton();
        }
    }
}   // namespace Wizard
