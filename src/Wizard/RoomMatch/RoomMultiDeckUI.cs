/*
 * Runs the room screen for multi-deck matches, where each side submits a list of decks before
 * readying up. On each UpdateUIBody pass, it derives a SelectState from both players' flags:
 * validity, winner, rematch choice, received deck list and ready sent. That state is used to
 * refresh both player displays, pick the one visible center button, and enable or lock deck
 * selection. Deck lists arrive from the selection dialog, from the opponent's OnMultiDeck event
 * and from recovery data. They are written through RoomDeckListSerialize so they can be restored
 * when returning to the room after a battle. Watch mode swaps in spectator prefabs and blocks
 * interaction.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Wizard.Utility;
using Wizard.Audio;
using DalnolioLibrary;

namespace Wizard.RoomMatch
{
    public class RoomMultiDeckUI : RoomUIBase
    {
        /// <summary>
        /// The same count sizes the selection dialog and the number of slots restored from prefs.
        /// </summary>
        public int DeckCount { get { return ConnectController.SelectDeckCount; } }

        [SerializeField]
        private GameObject _roomMultiDeckPlayeryPrefab = null;
        [SerializeField]
        private GameObject _roomMultiDeckEnemyPrefab = null;
        [SerializeField]
        private GameObject _roomMultiDeckWatchOwnerPrefab = null;
        [SerializeField]
        private GameObject _roomMultiDeckWatchGuestPrefab = null;
        [SerializeField]
        private UIButton _deckSetButton;
        [SerializeField]
        private GameObject _rematchButton;
        [SerializeField]
        private GameObject _conventionFinishBattleExitButton;
        [SerializeField]
        private UIPanel _panel;
        /// <summary>
        /// Created in Initialize; every deck save and restore in this class goes through it.
        /// </summary>
        private RoomDeckListSerialize _deckSerialize;
        private RoomDeckMultiSelect _deckSelect;
        /// <summary>
        /// Set only by UpdateCenterButton in the two ready-wait states.
        /// GetAlternativeChangeSceneDialogText reads it to decide whether to warn before leaving.
        /// </summary>
        private bool _isWaitReadyState = false;

        /// <summary>
        /// Returns deckCount null entries, used as the empty starting selection for the multi-deck
        /// dialog; a count of 0 gives an empty list.
        /// </summary>
        public static List<DeckData> CreateEmptyDeckList(int deckCount)
        {
            List<DeckData> result = new List<DeckData>();

            for (int i = 0; i < deckCount; ++i)
            {
                result.Add(null);
            }

            return result;
        }

        private RoomMultiDeckPlayerDisplay _playerDisplay;
        private RoomMultiDeckPlayerDisplay _enemyDisplay;

        /// <summary>
        /// Must run before any UpdateUI, because it creates the serializer and both displays.
        /// Watchers get the owner and guest prefabs instead of the player and enemy ones. Either
        /// pair is assigned to the base display fields, so base-class code updates the same
        /// objects.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            _deckSerialize = new RoomDeckListSerialize(IsDeckOpenRule);

            if (ConnectController.IsWatch)
            {
                _playerDisplay = NGUITools.AddChild(gameObject, _roomMultiDeckWatchOwnerPrefab).GetComponent<RoomMultiDeckPlayerDisplay>();
                _enemyDisplay = NGUITools.AddChild(gameObject, _roomMultiDeckWatchGuestPrefab).GetComponent<RoomMultiDeckPlayerDisplay>();
            }
            else
            {
                _playerDisplay = NGUITools.AddChild(gameObject, _roomMultiDeckPlayeryPrefab).GetComponent<RoomMultiDeckPlayerDisplay>();
                _enemyDisplay = NGUITools.AddChild(gameObject, _roomMultiDeckEnemyPrefab).GetComponent<RoomMultiDeckPlayerDisplay>();
            }
            _roomDisplayBasePlayer = _playerDisplay;
            _roomDisplayBaseEnemy = _enemyDisplay;

            if(_conventionFinishBattleExitButton != null)
            {
                _conventionFinishBattleExitButton.gameObject.SetActive(false);
            }

            UIEventListener.Get(_deckSetButton.gameObject).onClick += OnPushDeckSetButton;
            UIEventListener.Get(_rematchButton.gameObject).onClick += OnPushHistroyResetButton;

            Player own = ConnectController.OwnCtrl.Target;
            Player opponent = ConnectController.OppoCtrl.Target;

            _playerDisplay.Initialize(this, own);
            _enemyDisplay.Initialize(this, opponent);

            if (ConnectController.IsWatch)
            {
                _playerDisplay.SetReadyLabelEnableForWatch();
            }
        }

        /// <summary>
        /// The panel starts fully transparent, and SetupFinish sets alpha to 1 only after calling
        /// UpdateUI, so the panel becomes visible only after the first update.
        /// </summary>
        protected override void SetupSoon()
        {
            base.SetupSoon();

            _panel.alpha = 0.0f;
        }

        /// <summary>
        /// GetState tests these in a fixed precedence: tournament end, then a missing player, then
        /// a finished match, then a received opponent deck list, then whether the own deck list was
        /// sent.
        /// </summary>
        private enum SelectState
        {
            NoGuest,
            DeckSelect,
            DeckSelectAfter,
            WaitReadyPush,
            WaitReadyCommand,
            FinishBattle,
            FinishBattleWaitRematch,
            ReturnTournament //WCS Pvp WS3
        }

        /// <summary>
        /// For a finished match, roles depend on own.IsOwnerRematchSelected. While it is false, the
        /// owner gets FinishBattle (active rematch button) and the guest gets
        /// FinishBattleWaitRematch (greyed). Once it is true, the roles swap: the owner waits and
        /// the guest can press rematch.
        /// </summary>
        private SelectState GetState()
        {
            Player own = ConnectController.OwnCtrl.Target;
            Player opponent = ConnectController.OppoCtrl.Target;
            
            //WCS Pvp WS3--Start
            if (IsTournament && IsTournamentRoomEnd())
	        {
                return SelectState.ReturnTournament;
	        }
            //If opponent or player has deserted
            else if (!own.IsValid || !opponent.IsValid)
	        {
                return SelectState.NoGuest;
	        }
            //WCS Pvp WS3--End
            else if(own.IsMultiDeckWinner(ConnectController) || opponent.IsMultiDeckWinner(ConnectController))
            {
                if (own.IsOwnerRematchSelected)
                {
                    if (own.IsOwner)
                    {
                        return SelectState.FinishBattleWaitRematch;
                    }
                    else
                    {
                        return SelectState.FinishBattle;
                    }
                }
                else
                {
                    if (own.IsOwner)
                    {
                        return SelectState.FinishBattle;
                    }
                    else
                    {
                        return SelectState.FinishBattleWaitRematch;
                    }
                }
            }
            else if (opponent.DeckList != null)
            {
                if(own.IsReadySend)
                {
                    return SelectState.WaitReadyCommand;
                }
                else
                {
                    return SelectState.WaitReadyPush;
                }
            }
            else if (own.IsDeckListSendFinish == false)
            {
                return SelectState.DeckSelect;
            }
            else
            {
                return SelectState.DeckSelectAfter;
            }
        }

        protected override void UpdateUIBody()
        {
            base.UpdateUIBody();

            Player own = ConnectController.OwnCtrl.Target;
            Player opponent = ConnectController.OppoCtrl.Target;

            // Only watchers are barred. The own display's ready controls are enabled just in the
            // two ready-wait states.
            bool can_interact = !(ConnectController.PositionModeValue == RoomConnectController.PositionMode.WATCHER);
            SelectState state = GetState();
            _playerDisplay.UpdateUI(own, (state == SelectState.WaitReadyCommand || state == SelectState.WaitReadyPush) && can_interact);

            // While a friend invite is pending, the enemy display is not refreshed.
            if (!opponent.IsFriendInviting)
            {
                _enemyDisplay.UpdateUI(opponent, false);
                _enemyDisplay.SetReadyLabel(Data.SystemText.Get("RoomBattle_0023"));
            }

            UpdateCenterButton(state);
            UpdateDeckOpenButton(state);
        }

        /// <summary>
        /// Hides every center button, then shows at most one for the state; watchers see none.
        /// _isWaitReadyState is cleared on each pass, so it reflects only the current state.
        /// </summary>
        private void UpdateCenterButton(SelectState state)
        {
            Player own = ConnectController.OwnCtrl.Target;

            HideAllCenterButton();
            _isWaitReadyState = false;

            if (OwnRole == RoomConnectController.PositionMode.WATCHER)
            {
                return;
            }

            switch(state)
            {
                case SelectState.NoGuest:
                    _deckSetButton.gameObject.SetActive(true);
                    UIManager.SetObjectToGrey(_deckSetButton.gameObject, true);
                    break;
                case SelectState.DeckSelect:
                    _deckSetButton.gameObject.SetActive(true);
                    // In DeckSelect, the set button stays greyed until a deck list has been chosen
                    // locally.
                    if (own.DeckList == null)
                    {
                        UIManager.SetObjectToGrey(_deckSetButton.gameObject, true);
                    }
                    else
                    {
                        UIManager.SetObjectToGrey(_deckSetButton.gameObject, false);
                    }
                    break;
                case SelectState.DeckSelectAfter:
                    _deckSetButton.gameObject.SetActive(true);
                    UIManager.SetObjectToGrey(_deckSetButton.gameObject, true);
                    break;
                case SelectState.WaitReadyPush:
                    SetReadyButtonGameObjectActive(true);
                    _isWaitReadyState = true;
                    break;
                case SelectState.WaitReadyCommand:
                    SetReadyButtonGameObjectActive(true);
                    _isWaitReadyState = true;
                    break;
                case SelectState.FinishBattle:
                    _rematchButton.SetActive(true);
                    UIManager.SetObjectToGrey(_rematchButton, false);
                    break;
                case SelectState.FinishBattleWaitRematch:
                    _rematchButton.SetActive(true);
                    UIManager.SetObjectToGrey(_rematchButton, true);
                    break;
                //WCS Pvp WS3--Start
                case SelectState.ReturnTournament:
                    ReturnTournamentButton.gameObject.SetActive(true);
		            break;
                //WCS Pvp WS3--End

            }
        }

        protected override void CloseDialog()
        {
            if (_deckSelect != null)
            {
                _deckSelect.Close();
            }
        }

        /// <summary>
        /// Opens the dialog with every slot empty. Both callbacks clear _deckSelect, so CloseDialog
        /// only acts on a dialog that is still open.
        /// </summary>
        public void OnPushChangeDeckButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
            _deckSelect = RoomDeckMultiSelect.Create(DeckCount, CreateEmptyDeckList(DeckCount), this);
            _deckSelect.OnDecide = OnSelectMultiDeck;
            _deckSelect.OnClose = OnSelectMultiDeckFinish;
        }

        private void OnSelectMultiDeckFinish()
        {
            _deckSelect = null;
        }

        /// <summary>
        /// Stores the chosen set on the own player only; nothing is sent until the set button is
        /// pushed.
        /// </summary>
        private void OnSelectMultiDeck(List<DeckData> deckSet)
        {
            _deckSelect = null;
            ConnectController.OwnCtrl.Target.DeckList = deckSet;
            UpdateUI();
        }

        /// <summary>
        /// Player slots are saved without a ban deck, so the stored player ban ID is left as it
        /// was.
        /// </summary>
        private void SaveDeckList()
        {
            _deckSerialize.SavePlayerDeck(ConnectController.OwnCtrl.Target.DeckList, null);
            _deckSerialize.SaveEnemyDeckList(ConnectController.OppoCtrl.Target.DeckList, this.BattleParameterInstance.DeckFormat);
        }

        /// <summary>
        /// Watchers keep their current lists. For players, both lists are reloaded slot by slot
        /// from prefs. The deck-select button is disabled after UpdateUI, so this overrides
        /// whatever UpdateDeckOpenButton set during that update.
        /// </summary>
        private void RestoreDeckList()
        {
            if (OwnRole == RoomConnectController.PositionMode.WATCHER)
            {
                return;
            }

            ConnectController.OwnCtrl.Target.DeckList = _deckSerialize.LoadPlayerDeck(ConnectController.SelectDeckCount, this);
            ConnectController.OppoCtrl.Target.DeckList = _deckSerialize.LoadEnemyDeckList(ConnectController.SelectDeckCount, this.BattleParameterInstance.DeckFormat);
            UpdateUI();
            _playerDisplay.SetDeckButtonOpenDeckSelectUIEnable(false);
        }

        /// <summary>
        /// Persists the opponent's decks as soon as they arrive, so a later RestoreDeckList can
        /// rebuild them.
        /// </summary>
        private void OnDeckReceive(List<DeckData> deckList)
        {
            _deckSerialize.SaveEnemyDeckList(ConnectController.OppoCtrl.Target.DeckList, this.BattleParameterInstance.DeckFormat);
            UpdateUI();
        }

        public override void OnInviteCancel()
        {
            _enemyDisplay.OnInviteFriendCancel();
            UpdateUI();
        }

        /// <summary>
        /// Deck selection is open only before the own list is sent or while a player is missing;
        /// every later state locks it.
        /// </summary>
        private void UpdateDeckOpenButton(SelectState state)
        {
            switch (state)
            {
                case SelectState.NoGuest:
                case SelectState.DeckSelect:
                    _playerDisplay.SetDeckButtonOpenDeckSelectUIEnable(true);
                    break;
                case SelectState.DeckSelectAfter:
                case SelectState.FinishBattle:
                case SelectState.FinishBattleWaitRematch:
                case SelectState.WaitReadyPush:
                case SelectState.WaitReadyCommand:
                case SelectState.ReturnTournament:
                    _playerDisplay.SetDeckButtonOpenDeckSelectUIEnable(false);
                    break;
            }
        }

        /// <summary>
        /// 中央の各種ボタンをすべて非表示にする
        /// </summary>
        private void HideAllCenterButton()
        {
            SetReadyButtonGameObjectActive(false);
            _deckSetButton.gameObject.SetActive(false);
            _rematchButton.gameObject.SetActive(false);
            //WCS Pvp WS3--Start
            if (ReturnTournamentButton != null)
            {
                ReturnTournamentButton.gameObject.SetActive(false);
            }
            //WCS Pvp WS3--End
        }

        /// <summary>
        /// Only a PlayerControllerForOwn sends the set, which is taken from the display. Prefs are
        /// then written from the own player's DeckList after UpdateUI.
        /// </summary>
        private void OnPushDeckSetButton(GameObject obj)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);

            if (ConnectController.OwnCtrl is PlayerControllerForOwn forOwn)
            {
                forOwn.SendSetMultiDeck(_playerDisplay.GetDeckList());
            }

            UpdateUI();
            _deckSerialize.SavePlayerDeck(ConnectController.OwnCtrl.Target.DeckList, null);
        }

        /// <summary>
        /// Saves both sides' lists before validating, and returns false without sending when no
        /// deck is selected. On success, Ready is issued from the callback passed to
        /// SelectDeckForMutliDeck rather than directly here.
        /// </summary>
        protected override bool SendReady()
        {
            SaveDeckList();

            DeckData deck = _playerDisplay.GetSelectedDeck();
            if(deck == null)
            {
                return false;
            }
            SetBattleDeckData(deck);
            (ConnectController.OwnCtrl as PlayerControllerForOwn).SelectDeckForMutliDeck(deck, deck.IsDefaultDeck(), SendDeckReadyFinish);
            return true;
        }

        private void SendDeckReadyFinish()
        {
            ConnectController.OwnCtrl.Ready();
        }

        /// <summary>
        /// The rematch request is sent only through a PlayerControllerForOwn; the UI then refreshes
        /// from the players' current flags.
        /// </summary>
        private void OnPushHistroyResetButton(GameObject obj)
        {
            LocalLog.AccumulateLastTraceLog("6757080OnPushHistroyResetButton");
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
            PlayerControllerForOwn forOwn = ConnectController.OwnCtrl as PlayerControllerForOwn;
            if (forOwn != null)
            {
                forOwn.SendMultiDeckRematch();
            }

            UpdateUI();
        }

        /// <summary>
        /// Restores both deck lists from prefs and clears the chosen battle deck before the base
        /// return-to-room setup runs.
        /// </summary>
        protected override IEnumerator SetupOnlyReturnRoom(bool isBattleEnd)
        {
            RestoreDeckList();
            ConnectController.OwnCtrl.Target.SelectedDeck = null;
            UpdateUI();
            yield return base.SetupOnlyReturnRoom(isBattleEnd);
        }

        protected override IEnumerator SetupFinish(bool isBattleEnd)
        {
            UpdateUI();
            _panel.alpha = 1.0f;
            yield return null;
        }

        /// <summary>
        /// Rebuilds deck lists from the recovery task after base recovery; nothing happens when
        /// there is no task. IsDeckListSendFinish is derived from whether the own list exists, so
        /// GetState resolves DeckSelect versus DeckSelectAfter in line with the recovered data.
        /// </summary>
        protected override IEnumerator RecoveryRoom()
        {
            yield return base.RecoveryRoom();

            if (RecoveryTask == null)
            {
                yield break;
            }

            Player own = ConnectController.OwnCtrl.Target;
            Player opponent = ConnectController.OppoCtrl.Target;

            own.DeckList = RecoveryTask.SelfDeckList;
            opponent.DeckList = RecoveryTask.OpponentDeckList;

            if (RecoveryTask.OpponentDeckList != null)
            {
                _deckSerialize.SaveEnemyDeckList(RecoveryTask.OpponentDeckList, this.BattleParameterInstance.DeckFormat);
            }

            own.IsDeckListSendFinish = own.DeckList != null;
            own.IsOwnerRematchSelected = RecoveryTask.IsOwnerSelectRematch;

            UpdateUI();
        }

        /// <summary>
        /// Watchers subscribe to the own player's rematch and watch events, and every role
        /// subscribes to the opponent's rematch and deck events. Handlers are assigned with =, so
        /// each call replaces any earlier ones.
        /// </summary>
        protected override void AttachPlayerEvent()
        {
            if (ConnectController.IsWatch)
            {
                //自分の記録プレイヤーは常に再戦OKのまま
                Player own = ConnectController.OwnCtrl.Target;
                own.EventHolder.OnMultiDeckRematchDecide = (() =>
                {
                    _playerDisplay.SetReadyLabelEnableForWatch();
                    UpdateUI();
                });
                own.EventHolder.OnMultiDeckWatch = ((List<DeckData> ownerdeck, List<DeckData> guestDeck) =>
                {
                    UpdateUI();
                });
            }

            //対戦相手の情報を見る
            {
                Player opponent = ConnectController.OppoCtrl.Target;
                opponent.EventHolder.OnMultiDeckRematch = (() =>
                {
                    if (!ConnectController.IsWatch)
                    {
                        UpdateUI();
                    }
                });

                opponent.EventHolder.OnMultiDeck = ((List<DeckData> deckList) =>
                {
                    OnDeckReceive(deckList);

                });
            }
        }

        protected override void OnChangeExistOpponent(bool exist, bool beforeValue)
        {
            base.OnChangeExistOpponent(exist, beforeValue);
            UpdateUI();
        }

        /// <summary>
        /// Empty override: opponent deck-open events change nothing on this screen.
        /// </summary>
        protected override void OnPlayerEventOpponentSelectDeckOpen()
        {
        }

        /// <summary>
        /// Returns a leave warning only in a gathering room during a ready-wait state, or once the
        /// tournament room has ended. In the ready-wait case, tournaments get one text and other
        /// rooms get an owner or visitor text. Any other role or situation returns null.
        /// </summary>
        protected override string GetAlternativeChangeSceneDialogText()
        {
            if (IsConnectControllerActive() && this.IsGathering && _isWaitReadyState)
            {
                if (this.IsTournament)
                {
                    return Data.SystemText.Get("Gathering_Room_0002");
                }
                else
                {
                    switch (ConnectController.PositionModeValue)
                    {
                        case RoomConnectController.PositionMode.OWNER:
                            return Data.SystemText.Get("Gathering_Room_0001");
                        case RoomConnectController.PositionMode.VISITOR:
                            return Data.SystemText.Get("Gathering_Room_0002");
                    }
                }
            }
            else if (IsTournamentRoomEnd()) //WCS Pvp WS3
            {
                return Data.SystemText.Get("Gathering_Room_0004");
            }

            return null;
        }
    }
}
