/*
 * Runs the room screen for a multi-deck two-pick match, where the Bo3 and Bo5 rules each have a
 * win count in FinishWinCount. CreateDisplayPrefabInstance builds the player and enemy displays
 * and wires the deck-create, deck-list and rematch buttons. Players get the regular prefabs and
 * everyone else gets the watch prefabs. UpdateUIBody then refreshes both displays and four button
 * groups from the own and opponent Player targets held by RoomBase.ConnectController. RecoveryRoom
 * puts an interrupted session back into class select, card select or a built deck. The
 * IsEnableDeckListButton flag is set once a side has won and cleared on opponent entry or rematch,
 * and it decides which buttons show; the open deck-list dialog is kept in _deckListDialog so
 * resets and kicks can close it.
 */
namespace Wizard.RoomMatch
{
    using System.Collections;
    using System.Collections.Generic;
    using Cute;
    // using Wizard.Scripts.Network.Data.API.ArenaData;  (no such namespace: its two class-candidate types are the two-pick tables')
    using TwoPickClassInfo = Wizard.Scripts.Network.Data.TableData.Arena.TwoPick.CandidateClass;
    using TwoPickChaosClassInfo = Wizard.Scripts.Network.Data.TableData.Arena.TwoPick.CandidateChaos;
    using UnityEngine;
    using static Cute.Toolbox;
    using Wizard.Scripts.Database;

    /// <summary>２ピックバトルのマルチ専用UI</summary>
    public class RoomTwoPickMultiDeckUI : RoomTwoPickUICommon
    {
        /// <summary>デッキ未作成者のみに見えるデッキ作成ボタンRoot</summary>
        [UnityEngine.SerializeField]
        private GameObject _deckCreateButtonRoot = null;

        /// <summary>デッキ作成ボタンガオブジェクト</summary>
        [UnityEngine.SerializeField]
        private GameObject _deckCreateButtonObj = null;

        /// <summary>デッキ一覧見えるボタンのゲームオブジェクト</summary>
        [UnityEngine.SerializeField]
        private GameObject _deckListButtonObj = null;

        /// <summary>再戦ボタンのゲームオブジェクト</summary>
        [UnityEngine.SerializeField]
        private GameObject _rematchButtonObj = null;

        /// <summary>プレイヤー用の表示物Prefab</summary>
        [UnityEngine.SerializeField]
        private GameObject _playerDisplayPrefab = null;

        /// <summary>エネミー用の表示物Prefab</summary>
        [UnityEngine.SerializeField]
        private GameObject _enemyDisplayPrefab = null;

        /// <summary>観戦者用のプレイヤー表示物</summary>
        [UnityEngine.SerializeField]
        private GameObject _watchPlayerDisplayPrefab = null;

        /// <summary>観戦者用のエネミー表示物</summary>
        [UnityEngine.SerializeField]
        private GameObject _watchEnemyDisplayPrefab = null;

        /// <summary>デッキ一覧のダイアログPrefab</summary>
        [UnityEngine.SerializeField]
        private GameObject _resultDeckListPrefab = null;

        /// <summary>選択済みのデッキの表示用オブジェクト</summary>
        [UnityEngine.SerializeField]
        private RoomDeckDisplay _ownSelectDeck = null;

        /// <summary>プレイヤー側表示物のキャッシュ</summary>
        private RoomTwoPickMultiDeckPlayerDisplay _playerDisplay;

        /// <summary>エネミー側表示物のキャッシュ</summary>
        private RoomTwoPickMultiDeckPlayerDisplay _enemyDisplay;

        /// <summary>デッキ一覧ボタンを有効にしているか</summary>
        public bool IsEnableDeckListButton
        {
            // Set true in RecoveryRoom and OnSetupFinish once the match is decided. Cleared when
            // an opponent enters, on a watcher's rematch decide, on an owner's OnRematch and on a
            // visitor's rematch click. While true it hides the create button and the own deck view
            // and shows the deck-list button.
            get;
            private set;
        }

        /// <summary>プレイヤーのViewerId(自分が監視者なら自分自身のViewerId、観戦者の時は監視状態のプレイヤーのViewerIdとして扱う)</summary>
        private int PlayerViewerId
        {
            get
            {
                // A ViewerId of 0 on the own target is treated as unset. For example, a watcher
                // whose target has ViewerId 12345 gets 12345, while a target still at 0 falls back
                // to the locally stored PlayerStaticData.UserViewerID.
                int id = RoomBase.ConnectController.OwnCtrl.Target.ViewerId;
                if (id != 0)
                {
                    return id;
                }
                return PlayerStaticData.UserViewerID;
            }
        }

        /// <summary>勝敗数のマップ</summary>
        private static readonly Dictionary<RoomConnectController.BattleRule, int> FinishWinCount = new Dictionary<RoomConnectController.BattleRule, int>
        {
            { RoomConnectController.BattleRule.Bo3, 2 },
            { RoomConnectController.BattleRule.Bo5, 3 },
        };

        /// <summary>決着タイプ</summary>
        private enum FinishType
        {
            /// <summary>
            /// None is also what GetFinishType returns when the current rule has no entry in
            /// FinishWinCount, so an unlisted rule never counts as decided.
            /// </summary>
            None,
            PlayerWin,
            EnemyWin,
        }

        /// <summary>表示物を生成</summary>
        protected override void CreateDisplayPrefabInstance()
        {
            // Watchers get the watch prefabs, and their own-side display has its ready label and
            // ready line forced visible from the start.
            if (RoomBase.ConnectController.IsPlayer)
            {
                _playerDisplay = CreateDisplayPrefab(_playerDisplayPrefab).GetComponent<RoomTwoPickMultiDeckPlayerDisplay>();
                _enemyDisplay = CreateDisplayPrefab(_enemyDisplayPrefab).GetComponent<RoomTwoPickMultiDeckPlayerDisplay>();
            }
            else
            {
                _playerDisplay = CreateDisplayPrefab(_watchPlayerDisplayPrefab).GetComponent<RoomTwoPickMultiDeckPlayerDisplay>();
                _enemyDisplay = CreateDisplayPrefab(_watchEnemyDisplayPrefab).GetComponent<RoomTwoPickMultiDeckPlayerDisplay>();
                _playerDisplay.SetReadyLabelDisp(true);
                _playerDisplay.SetReadyLineDisp(true);
            }
            // The base-class display fields point at the same two instances, so shared base logic
            // acts on these displays too.
            _roomDisplayBasePlayer = _playerDisplay;
            _roomDisplayBaseEnemy = _enemyDisplay;

            Player playerCtrl = null;
            Player enemyCtrl = null;
            // Each display is initialized with the Player target on its own side, taken from the
            // connection controller's own and opponent controllers.
            playerCtrl = RoomBase.ConnectController.OwnCtrl.Target;
            enemyCtrl = RoomBase.ConnectController.OppoCtrl.Target;

            _playerDisplay.Initialize(this, playerCtrl);
            _enemyDisplay.Initialize(this, enemyCtrl);

            // Handlers are attached with +=, so each call to this method adds one more
            // subscription to each button.
            UIEventListener.Get(_deckCreateButtonObj).onClick += OnClickDeckCreateButton;
            UIEventListener.Get(_deckListButtonObj).onClick += OnClickDeckListButton;
            UIEventListener.Get(_rematchButtonObj).onClick += OnClickRematchButton;
        }

        /// <summary>初回だけ呼びたいセットアップ処理</summary>
        protected override void SetupFirstOnly()
        {
            base.SetupFirstOnly();
        }

        /// <summary>ルーム状態復帰</summary>
        protected override IEnumerator RecoveryRoom()
        {
            // Base recovery finishes before any RecoveryTask field is looked at here.
            yield return base.RecoveryRoom();

            // When opponent info is present and the owner win-class history must be cleared, the
            // reset is sent, any open deck-list dialog is closed, and recovery goes on to restore
            // the deck. A match that is already decided only restores the rematch flag and, with
            // opponent info, the deck-list button, then stops.
            if (RecoveryTask.IsEnableOpponentInfo
                && RecoveryTask.IsNeedClearOwnerWinClassHistory)
            {
                SendResetOwnerHistory();

                ResetDisplay();
            }
            else if (IsFinishBattle())
            {
                // The owner's rematch choice is copied straight from the recovery task;
                // UpdateCenterButton later inverts it for non-owners.
                RoomBase.ConnectController.OwnCtrl.Target.IsOwnerRematchSelected = RecoveryTask.IsOwnerSelectRematch;
                if (RecoveryTask.IsEnableOpponentInfo)
                {
                    IsEnableDeckListButton = true;
                }
                yield break;
            }

            // Class candidates take precedence over chaos candidates. When both are null, recovery
            // stops here and restores nothing more.
            TwoPickClassInfo candidateClass = RecoveryTask.CandidateClass;
            TwoPickChaosClassInfo candidateChaos = RecoveryTask.CandidateChaos;

            if (candidateClass != null)
            {
                Data.TwoPickInfo.classInfo = candidateClass;
                // A selected id of 0 sends the user back to class selection and skips the rest of
                // recovery, including the opponent card count at the end.
                if (candidateClass.selectedClassId == 0)
                {
                    _roomTwoPickUI.MoveFromRoomToClassSelect(RecoveryTask);
                    yield break;
                }
            }
            else if (candidateChaos != null)
            {
                Data.RoomTwoPickInfo.CandidateChaos = candidateChaos;
                if (candidateChaos.SelectedChaosId == 0)
                {
                    _roomTwoPickUI.MoveFromRoomToClassSelect(RecoveryTask);
                    yield break;
                }
            }
            else
            {
                //ありえない
                yield break;
            }

            // A saved deck with fewer than TWO_PICK_MAX cards is still being picked. A full deck
            // is turned into the selected deck only when the recovery task does not report the
            // two-pick battle as finished.
            if (RecoveryTask.TwoPickSelectedDeck != null)
            {
                Wizard.Scripts.Network.Data.TableData.Arena.TwoPick.Deck resultDeck = RecoveryTask.TwoPickSelectedDeck;

                Data.RoomTwoPickInfo.deckData = resultDeck;

                if (resultDeck.cardIds.Length < FormatBehaviorManager.TWO_PICK_MAX)
                {//カード作成中
                    Data.RoomTwoPickInfo.candidateCardInfo = RecoveryTask.CandidateCardInfo;

                    _roomTwoPickUI.MoveFromRoomToCardSelect(resultDeck.classId);

                    // Cards already picked are reloaded into the card-select screen after the
                    // move. An empty card array skips the load.
                    if (resultDeck.cardIds.Length != 0)
                    {
                        List<int> cardIdList = new List<int>();
                        cardIdList.AddRange(resultDeck.cardIds);
                        _roomTwoPickUI.CardLoad(cardIdList);
                    }
                }
                else if (!RecoveryTask.IsTwoPickFinishBattle)
                {//デッキ選択して遷移した時(これは以降問題がここから起こるとまずいので、ちゃんとバトル収束してからしかやらない方向へ)
                    // A DeckData is built from the server deck's class id and card ids. It is
                    // stored as the own deck and announced to the room with SendDeckNotify.
                    List<int> cardIdList = new List<int>();
                    cardIdList.AddRange(resultDeck.cardIds);
                    var dammyDeck = new DeckData(Format.Max, DeckAttributeType.Invalid);
                    dammyDeck.SetDeckClassID(resultDeck.classId);
                    dammyDeck.SetCardIdList(cardIdList);
                    SetDeckData(dammyDeck);
                    SendDeckNotify(dammyDeck);
                }
            }

            if (RecoveryTask.IsEnableOpponentInfo)
            {
                // The opponent's created-deck count is copied only when opponent info is
                // available, so the enemy side's DeckCreateNumber matches the server.
                RoomBase.ConnectController.OppoCtrl.Target.DeckCreateNumber = RecoveryTask.OpponentCardCount;
            }
        }

        /// <summary>セットアップ終了時処理</summary>
        protected override void OnSetupFinish(bool isBattleEnd)
        {
            base.OnSetupFinish(isBattleEnd);

            // The own deck view is initialized with 0 here. Whether it shows is decided on each
            // update by UpdateDeckViewButton.
            _ownSelectDeck.Initialize(this, 0);

            // The two-pick format icon is set only when the battle parameters ask for it through
            // IsDisplayTwoPickIcon.
            if (BattleParameterInstance.IsDisplayTwoPickIcon)
            {
                UICardListInstance.SetFormatIcon("icon_2pick");
            }
            else
            {
                UICardListInstance.SetFormatIcon(string.Empty);
            }
            UICardListInstance.SetLabelPositionToNoDeckName();

            // After a battle that used a deck, the own selection and created-deck count are
            // cleared, and a watching controller also gets fresh TwoPickWatchData. The enemy side
            // is not reset here.
            if (isBattleEnd && Data.InitializeRoomBattle.IsUsedDeck) {
                RoomBase.ConnectController.OwnCtrl.Target.SelectedDeck = null;

                PlayerControllerForWatching playerCtrlForWatch = RoomBase.ConnectController.OwnCtrl as PlayerControllerForWatching;
                if (playerCtrlForWatch != null)
                {
                    playerCtrlForWatch.TwoPickData = new TwoPickWatchData();
                }

                // 自分が作った場合は↑の初期化で問題なし
                RoomBase.ConnectController.OwnCtrl.Target.DeckCreateNumber = 0;
                //エネミー側の情報はここでは落とさない
            }

            //本当にゲームが終了している場合、Finish〜になっているので双方のプレイヤー情報が有効になっているはずのタイミングでデッキリストボタンを有効にする
            Player ownPlayer = RoomBase.ConnectController.OwnCtrl.Target;
            // The deck-list button is turned on after setup when either side already counts as the
            // multi-deck winner. It is never turned off here.
            Player oppoPlayer = RoomBase.ConnectController.OppoCtrl.Target;

            if (ownPlayer.IsMultiDeckWinner(RoomBase.ConnectController)
                || oppoPlayer.IsMultiDeckWinner(RoomBase.ConnectController))
            {
                IsEnableDeckListButton = true;
            }

            // The watch UI is notified last, after the flags above have been settled.
            if (_twoPickWatchUI != null)
            {
                _twoPickWatchUI.OnRoomUISetupFinish();
            }
        }

        /// <summary>セットアップ終了後のチェーンノードパース後の通知</summary>
        protected override void SetupFinishAfterNodeParse(bool isBattleEnd)
        {
            base.SetupFinishAfterNodeParse(isBattleEnd);

            if (isBattleEnd)
            {
                // Only an own (non-watching) controller with a target whose DeckCreateNumber is
                // above 0 re-announces its current deck from GetDeckData.
                PlayerControllerForOwn ownCtrlForOwn = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;
                if (ownCtrlForOwn != null && ownCtrlForOwn.Target != null)
                {
                    if (ownCtrlForOwn.Target.DeckCreateNumber > 0)
                    {//ルーム状態復帰上、この処理内でデッキを作るのは不適切。復帰時にロジックの枝によってデッキ情報はクリアされ、
                     //結果ウィンドウを地続きに見れないプレイヤーが生じてしまうので
                     //事後処理としてデッキのnotify送信
                        SendDeckNotify(GetDeckData());
                    }
                }
            }
        }

        /// <summary>UIのアップデート</summary>
        protected override void UpdateUIBody()
        {
            base.UpdateUIBody();
            base.UpdateUIBody();

            Player ownCtrl = RoomBase.ConnectController.OwnCtrl.Target;
            Player oppoCtrl = RoomBase.ConnectController.OppoCtrl.Target;

            _playerDisplay.UpdateUI(ownCtrl);

            // While the opponent is in the friend-inviting state, the enemy display is not
            // refreshed and keeps what it shows.
            if (!oppoCtrl.IsFriendInviting)
            {
                _enemyDisplay.UpdateUI(oppoCtrl);
            }

            // None of these four helpers changes IsEnableDeckListButton; each one only toggles its
            // own objects from the current state.
            UpdateDeckViewButton();
            UpdatePickStartbutton();
            UpdateCenterButton();
            UpdateDeckListButton();
        }

        /// <summary>ロードが必要なリソースの名前の取得</summary>
        protected override List<string> GetResourcePathList()
        {
            // The own selected deck's textures are added to the base paths so they load with the
            // room. When no deck is selected, nothing is added.
            List<string> pathList = base.GetResourcePathList();

            Player playerCtrl = RoomBase.ConnectController.OwnCtrl.Target;

            if (playerCtrl.SelectedDeck != null)
            {
                pathList.AddRange(RoomDeckDisplay.GetDeckTexturePath(playerCtrl.SelectedDeck, true));
            }

            return pathList;
        }

        /// <summary>中央付近のボタンのアップデート</summary>
        private void UpdateCenterButton()
        {
            Player ownCtrl = RoomBase.ConnectController.OwnCtrl.Target;
            Player oppoCtrl = RoomBase.ConnectController.OppoCtrl.Target;

            // The rematch and ready buttons are both hidden first, and each branch below turns on
            // only what applies. Watchers return with both hidden.
            _rematchButtonObj.SetActive(false);
            SetReadyButtonGameObjectActive(false);

            if (OwnRole == RoomConnectController.PositionMode.WATCHER)
            {//観戦者は見ない
                return;
            }

            // Cases in order: no opponent shows a disabled ready button; a decided match shows the
            // rematch button; no own deck shows a disabled ready button. Only a chosen deck with
            // an opponent present enables ready.
            if (!oppoCtrl.IsValid)
            {
                // 相手が入室していない
                SetReadyButtonGameObjectActive(true);
                ReadyButtonEnable = false;
                return;
            }

            if (ownCtrl.IsMultiDeckWinner(RoomBase.ConnectController)
                || oppoCtrl.IsMultiDeckWinner(RoomBase.ConnectController))
            {//決着がついてしまっている
                _rematchButtonObj.SetActive(true);

                // Example: an owner whose flag is true sees the button greyed. A visitor reading
                // the same true flag gets false, so the button stays active for them.
                bool isselected = ownCtrl.IsOwnerRematchSelected;
                if (RoomBase.ConnectController.PositionModeValue != RoomConnectController.PositionMode.OWNER)
                {
                    isselected = !isselected;   //再戦のonoff自体はownerHistory上にあるが、そのプレイヤー視点で意味があるのでvisitorは反転して見る必要がある
                }
                UIManager.SetObjectToGrey(_rematchButtonObj, isselected);
                return;
            }

            if (ownCtrl.SelectedDeck == null)
            {
                //自分はデッキをまだ決めてない
                SetReadyButtonGameObjectActive(true);
                ReadyButtonEnable = false;
                return;
            }

            SetReadyButtonGameObjectActive(true);
            ReadyButtonEnable = true;
        }

        /// <summary>２ピック固有のデッキリストボタンのアップデート</summary>
        private void UpdateDeckListButton()
        {
            _deckListButtonObj.SetActive(IsEnableDeckListButton);
        }

        /// <summary>デッキ作成ボタンのアップデート</summary>
        private void UpdatePickStartbutton()
        {
            Player ownCtrl = RoomBase.ConnectController.OwnCtrl.Target;
            Player oppoCtrl = RoomBase.ConnectController.OppoCtrl.Target;

            // Watchers and a shown deck-list button hide the create button. An absent opponent
            // shows it greyed. Otherwise it is active only while the own deck is not chosen and
            // nobody has won.
            if (OwnRole == RoomConnectController.PositionMode.WATCHER)
            {//観戦者は見ない
                _deckCreateButtonRoot.SetActive(false);
                return;
            }

            if(IsEnableDeckListButton)
            {
                _deckCreateButtonRoot.SetActive(false);
                return;
            }

            if (!oppoCtrl.IsValid)
            {//相手が入室していない
                _deckCreateButtonRoot.SetActive(true);
                _deckCreateButtonObj.SetActive(true);
                UIManager.SetObjectToGrey(_deckCreateButtonObj, true);
                return;
            }

            // The root is hidden by default from here on; only the final branch turns it back on.
            _deckCreateButtonRoot.SetActive(false);

            if(ownCtrl.SelectedDeck != null)
            {
                //デッキリストボタンも有効ではない、デッキも作っていない、相手も入室している
                //作成ボタン、デッキリストボタンに関してはこれでケース網羅完了
                return;
            }

            //１決着目突入中
            if (ownCtrl.IsMultiDeckWinner(RoomBase.ConnectController)
                || oppoCtrl.IsMultiDeckWinner(RoomBase.ConnectController))
            {
                return;
            }

            // The grey is lifted before the button is shown, so it does not keep the greyed look
            // from the no-opponent state.
            UIManager.SetObjectToGrey(_deckCreateButtonObj, false);
            _deckCreateButtonRoot.SetActive(true);
            _deckCreateButtonObj.SetActive(true);

        }

        /// <summary>デッキ情報の確認ボタンのアップデート</summary>
        private void UpdateDeckViewButton()
        {
            Player ownCtrl = RoomBase.ConnectController.OwnCtrl.Target;
            Player oppoCtrl = RoomBase.ConnectController.OppoCtrl.Target;

            // Hidden by default. It is shown only when the opponent is present, the own deck is
            // chosen and no result is being shown.
            _ownSelectDeck.gameObject.SetActive(false);

            if (!oppoCtrl.IsValid)
            {//相手が入室していない
                return;
            }

            if(ownCtrl.SelectedDeck == null)
            {//まだ作業中
                return;
            }

            if(IsEnableDeckListButton)
            {//結果出てる
                return;
            }

            //普通に作業後の状態なのでデッキを見せる
            _ownSelectDeck.gameObject.SetActive(true);
            _ownSelectDeck.SetupWithoutLoad(ownCtrl.SelectedDeck, true);
        }

        /// <summary>現在の対戦が最初の対戦か</summary>
        private bool IsBeforeFirstBattle()
        {
            // A history count of 0 for the opponent, keyed by the own viewer id, is treated as no
            // battle played yet.
            return GetEnemyResultCount() == 0;
        }

        /// <summary>相手側の勝利数の取得</summary>
        private int GetEnemyResultCount()
        {
            return RoomBase.ConnectController.OppoCtrl.Target.GetMultiDeckHistoryCount(RoomBase.ConnectController.OwnCtrl.Target.ViewerId);
        }

        /// <summary>自分から見た対戦結果の勝利クラスの一覧の取得</summary>
        private List<int> GetPlayerResultMap()
        {
            return RoomBase.ConnectController.OwnCtrl.Target.MultiDeckWinClassList;
        }

        /// <summary>自分から見た対戦結果の相手の勝利クラスの一覧の取得</summary>
        private List<int> GetEnemyResultMap()
        {
            return RoomBase.ConnectController.OppoCtrl.Target.MultiDeckWinClassList;
        }

        /// <summary>決着が確定しているか</summary>
        private bool IsFinishBattle()
        {
            return GetFinishType() != FinishType.None;
        }

        //色々な条件から表示を決める部分はメソッドを分けた
        /// <summary>自分から見たゲームの決着</summary>
        private FinishType GetFinishType()
        {
            // The rule must be Bo3 or Bo5 to have an entry; otherwise None comes back even if a
            // player is flagged as the winner. The own side is checked first, so if both were
            // flagged, the result is PlayerWin.
            int finishWinCount;
            if (!FinishWinCount.TryGetValue(RoomBase.ConnectController.BattleParameterInstance.Rule, out finishWinCount))
            {
                return FinishType.None;
            }

            if (RoomBase.ConnectController.OwnCtrl.Target.IsMultiDeckWinner(RoomBase.ConnectController))
            {
                return FinishType.PlayerWin;
            }

            if (RoomBase.ConnectController.OppoCtrl.Target.IsMultiDeckWinner(RoomBase.ConnectController))
            {
                return FinishType.EnemyWin;
            }

            return FinishType.None;
        }

        /// <summary>マルチデッキ専用 相手が入ってきた、もしくは入っていないを切り替えた際の処理</summary>
        protected override void OnChangeExistOpponent(bool exist, bool beforeValue)
        {
            base.OnChangeExistOpponent(exist, beforeValue);

            //決着ついたルームで相手が出入りした場合
            if (exist)
            {
                IsEnableDeckListButton = false;
            }

            // The create button's enabled state follows whether an opponent is present.
            if (_deckCreateButtonObj != null)
            {//初回のボタンが押せるかどうか
                SetButtonEnable(_deckCreateButtonObj, exist);
            }
        }

        /// <summary>相手が入室した</summary>
        protected override void OnPlayerEventOpponentEnterRoom()
        {
            base.OnPlayerEventOpponentEnterRoom();

            // A new opponent closes any open deck-list dialog. Players, but not watchers, then
            // request the owner history reset, which first waits for pending invite API calls.
            ResetDisplay();

            //　では再戦の取得処理
            if (RoomBase.ConnectController.IsPlayer)
            {
                SendResetOwnerHistory();
            }
        }

        /// <summary>相手が退室</summary>
        protected override void OnPlayerEventOpponentExit()
        {
            base.OnPlayerEventOpponentExit();

            if (_roomTwoPickUI != null)
            {
                _roomTwoPickUI.OnEnemyExitRoom();
            }
        }

        /// <summary>相手がデッキを選択した</summary>
        protected override void OnPlayerEventOpponentSelectDeckOpen()
        {
            base.OnPlayerEventOpponentSelectDeckOpen();

            UpdateUI();
        }

        /// <summary>Player経由で発生するイベントをProtocolに接続する処理</summary>
        protected override void AttachPlayerEvent()
        {
            base.AttachPlayerEvent();

            if(RoomBase.ConnectController.IsWatch)
            {
                // Only watchers subscribe to the own target's rematch-decide event. It clears the
                // deck-list flag, closes the dialog and redraws.
                RoomBase.ConnectController.OwnCtrl.Target.EventHolder.OnMultiDeckRematchDecide = () =>
                {
                    IsEnableDeckListButton = false;
                    ResetDisplay();

                    UpdateUI();
                };
            }

            Player enemyPlayer = RoomBase.ConnectController.OppoCtrl.Target;
            // Assigned with =, so this replaces any earlier handler on the enemy's rematch event.
            // Only players react to it.
            enemyPlayer.EventHolder.OnMultiDeckRematch = () =>
            {
                if (RoomBase.ConnectController.IsPlayer)
                {
                    OnRematch();

                    UpdateUI();
                }
            };

            // Added with +=, so it runs alongside other kick handlers and closes an open deck-list
            // dialog.
            enemyPlayer.EventHolder.OnKickRoom += () =>
            {
                if (_deckListDialog != null)
                {
                    _deckListDialog.DestoryCardList();
                    _deckListDialog.Close();
                }
            };
        }

        private void OnRematch()
        {
            // On the opponent's rematch, only owners clear the deck-list flag, and visitors keep
            // their dialog open. A visitor clears both itself in OnClickRematchButton instead.
            if (OwnRole == RoomConnectController.PositionMode.OWNER)
            {
                IsEnableDeckListButton = false;
            }

            if(RoomBase.ConnectController.PositionModeValue != RoomConnectController.PositionMode.VISITOR)
            {
                ResetDisplay();
            }
        }

        /// <summary>表示のリセット（バトル状態に戻します）</summary>
        private void ResetDisplay()
        {
            // DestoryCardList runs before Close. _deckListDialog itself is cleared only by the
            // OnClose callback set in OpenDeckListDialog.
            if (_deckListDialog != null)
            {
                _deckListDialog.DestoryCardList();
                _deckListDialog.Close();
            }
        }

        /// <summary>自分が入室してきたときのルーム関連の初期状態を送信して履歴を削除する</summary>
        private void SendResetOwnerHistory()
        {
            StartCoroutine(SendResetHistoryCoroutine());
        }

        private IEnumerator SendResetHistoryCoroutine()
        {
            // Polls once per frame until RoomInviteFriendClass reports no API call in flight, so
            // the reset request is not sent while one is still pending.
            while (RoomInviteFriendClass.IsWaitingAPI)
            {
                yield return null;
            }
            OpenRoomInitializeOwnerRoomRelationsTask task = new OpenRoomInitializeOwnerRoomRelationsTask();
            // The request runs as a separate coroutine that is not awaited, so this coroutine ends
            // before the server answers.
            StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, null, null, null, true, false, true, true));
        }

        /// <summary>再戦の処理</summary>
        private void OnClickRematchButton(GameObject obj)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            // Visitors clear the deck-list flag before sending and close the dialog afterwards.
            // Owners clear the flag in OnRematch when the opponent's rematch event arrives.
            bool isVisitor = RoomBase.ConnectController.PositionModeValue == RoomConnectController.PositionMode.VISITOR;

            if (isVisitor)
            {//visitorのみ
                IsEnableDeckListButton = false;
            }

            // The cast gives null for a watching controller, so only an own controller sends the
            // rematch request.
            PlayerControllerForOwn ownCtrl = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;
            if (ownCtrl != null)
            {
                ownCtrl.SendMultiDeckRematch();
            }

            if (isVisitor)
            {
                ResetDisplay();
            }
            UpdateUI();
        }

        /// <summary>フレンド招待で招待したユーザーの情報の表示</summary>
        public override IEnumerator DisplayInviteFriendInfo(RoomVisitor friend)
        {
            yield return base.DisplayInviteFriendInfo(friend);

            SetOpponentAliveCheckDisp(false);
        }

        /// <summary>デッキ作成ボタンを押下</summary>
        private void OnClickDeckCreateButton(GameObject obj)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            // Clicks are ignored while the connection controller is inactive. Passing null starts
            // class selection without a recovery task.
            if (!RoomBase.IsConnectControllerActive())
            {
                return;
            }

            _roomTwoPickUI.MoveFromRoomToClassSelect(null);
        }

        /// <summary>デッキの履歴を見るボタンを押下</summary>
        private void OnClickDeckListButton(GameObject obj)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            if (!RoomBase.IsConnectControllerActive())
            {
                return;
            }

            // Players fetch the list through an API task, and other users request it through the
            // watching controller.
            StartCoroutine(RoomBase.ConnectController.IsPlayer ? OpenDeckListCoroutine() : OpenDeckListCoroutineForWatch());
        }

        /// <summary>バトル中のデッキ一覧のリスト式取得</summary>
        private IEnumerator OpenDeckListCoroutine()
        {
            // A cached DeckList skips the request. Otherwise the coroutine waits each frame until
            // the ConnectAPI callback sets isTaskSuccess.
            if (Data.RoomTwoPickMultiDeckInfo.DeckList == null)
            {
                bool isTaskSuccess = false;
                OpenRoom2PickMultiBattleDeckListTask task = new OpenRoom2PickMultiBattleDeckListTask();

                task.SetParameter(RoomBase.ConnectController.RoomID);
                RoomBase.ConnectController.OwnCtrl.ConnectAPI(task, () =>
                    {
                        isTaskSuccess = true;
                    });

                while (!isTaskSuccess)
                {
                    yield return null;
                }
            }

            OpenDeckListDialog();
        }

        /// <summary>バトル中のデッキ一覧のリスト式取得</summary>
        private IEnumerator OpenDeckListCoroutineForWatch()
        {
            if (Data.RoomTwoPickMultiDeckInfo.DeckList == null)
            {
                // Only a watcher whose target is the owner emits the request for PlayerViewerId.
                // Every watcher then polls until DeckList is non-null.
                PlayerControllerForWatching watchCtrl = RoomBase.ConnectController.OwnCtrl as PlayerControllerForWatching;
                if (watchCtrl != null && watchCtrl.Target.IsOwner)
                {
                    watchCtrl.EmitGetDeck(PlayerViewerId);
                }

                while (Data.RoomTwoPickMultiDeckInfo.DeckList == null)
                {
                    yield return null;
                }
            }

            OpenDeckListDialog();
        }

        private void OpenDeckListDialog()
        {
            // A null or empty list opens no dialog.
            if(Data.RoomTwoPickMultiDeckInfo.DeckList == null || Data.RoomTwoPickMultiDeckInfo.DeckList.Length == 0)
            {
                return;
            }

            // The dialog uses a close-only layout with the result-list prefab as its content. The
            // list component is remembered so that other handlers can close it.
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
            dialog.SetTitleLabel(Data.SystemText.Get("RoomBattle_0129"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetPanelDepth(-1, false);

            GameObject content = Instantiate(_resultDeckListPrefab);
            dialog.SetObj(content);

            RoomResultDeckListDialog listObj = content.GetComponent<RoomResultDeckListDialog>();
            listObj.Initialize(Data.RoomTwoPickMultiDeckInfo.DeckList, dialog);

            dialog.OnClose = () =>
            {
                _deckListDialog = null;
            };

            _deckListDialog = listObj;
        }
        /// <summary>
        /// Holds the content of the open deck-list dialog. ResetDisplay, the kick handler and
        /// OnClose use it; null means no dialog is open.
        /// </summary>
        private RoomResultDeckListDialog _deckListDialog;
    }
}
