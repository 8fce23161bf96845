/*
 * Runs the multi-deck room in which each player submits a set of decks, bans one of the
 * opponent's, and then readies with one of their own remaining decks. All drawing goes through
 * UpdateUIBody, which works out a State from the two Player objects with GetState and then
 * configures both displays and the centre buttons. Button clicks, opponent events, and own-player
 * events for watchers all end in UpdateUI. Deck lists and ban decks are written to
 * RoomDeckListSerialize, so SetupOnlyReturnRoom can reload them after a battle and RecoveryRoom
 * can restore them after a reconnect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.RoomMatch
{
	public class RoomMultiDeckBanUI : RoomUIBase
	{
		public int SelectDeckCount
		{
			get
			{
				return RoomBase.ConnectController.SelectDeckCount;
			}
		}
		public override void Initialize()
		{
			base.Initialize();
			// Watchers get their own prefab for both sides.
			GameObject playerPrefab = (OwnRole == RoomConnectController.PositionMode.WATCHER) ? this._roomMultiDeckPlayerWatchPrefab : this._roomMultiDeckPlayerPrefab;
			GameObject enemyPrefab = (OwnRole == RoomConnectController.PositionMode.WATCHER) ? this._roomMultiDeckEnemyWatchPrefab : this._roomMultiDeckEnemyPrefab;
			this._playerDisplay = NGUITools.AddChild(base.gameObject, playerPrefab).GetComponent<RoomMultiDeckBanPlayerDisplay>();
			this._enemyDisplay = NGUITools.AddChild(base.gameObject, enemyPrefab).GetComponent<RoomMultiDeckBanPlayerDisplay>();
			this._roomDisplayBasePlayer = this._playerDisplay;
			this._roomDisplayBaseEnemy = this._enemyDisplay;
			Player target = RoomBase.ConnectController.OwnCtrl.Target;
			Player oppoTarget = RoomBase.ConnectController.OppoCtrl.Target;
			this._playerDisplay.Initialize(this, target);
			this._enemyDisplay.Initialize(this, oppoTarget);
			// Tapping an empty deck slot on the own side opens the multi-deck selector.
			this._playerDisplay.OnClickEmptyDeck = new Action(this.OnClickDeckSelect);
			// The click handlers are assigned with =, which replaces earlier handlers instead of
			// adding to them.
			UIEventListener.Get(this._deckSetButton.gameObject).onClick = delegate(GameObject g)
			{
				this.OnClickDeckSelectFinishButton();
			};
			UIEventListener.Get(this._banButton.gameObject).onClick = delegate(GameObject g)
			{
				this.OnClickBanDeckDecideButton();
			};
			UIEventListener.Get(this._reMatchButton.gameObject).onClick = delegate(GameObject g)
			{
				this.OnClickRematchButton();
			};
		}
		private void OnClickDeckSelect()
		{
			// The selector always starts from SelectDeckCount empty decks, not from the deck list
			// already chosen.
			this._deckSelect = RoomDeckMultiSelect.Create(this.SelectDeckCount, RoomMultiDeckUI.CreateEmptyDeckList(this.SelectDeckCount), this);
			this._deckSelect.OnDecide = new Action<List<DeckData>>(this.OnSelectMultiDeck);
			this._deckSelect.OnClose = new Action(this.OnSelectMultiDeckFinish);
		}
		private void OnSelectMultiDeck(List<DeckData> deckSet)
		{
			// Choosing decks only stores them locally; they are sent to the opponent later by the
			// deck-set button.
			RoomBase.ConnectController.OwnCtrl.Target.DeckList = deckSet;
			this.UpdateUI();
			this._deckSelect = null;
		}
		private void OnSelectMultiDeckFinish()
		{
			this._deckSelect = null;
		}
		private void OnClickDeckSelectFinishButton()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
			PlayerControllerForOwn playerControllerForOwn = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;
			if (playerControllerForOwn != null)
			{
				// Sends the decks the player display currently shows, not the Player's stored
				// list.
				playerControllerForOwn.SendSetMultiDeck(this._playerDisplay.GetDeckList());
			}
			this.UpdateUI();
		}
		private void OnClickBanDeckDecideButton()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
			DeckData selectedDeck = this._enemyDisplay.GetSelectedDeck();
			// The ban is not sent here; the confirm dialog calls OnDecideBanDeck with the deck
			// once the player confirms.
			RoomMultiDeckBanConfirmDialog.Create(this._confirmDialogPrefab, new Action<DeckData>(this.OnDecideBanDeck), selectedDeck, this);
		}
		private void OnClickRematchButton()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
			PlayerControllerForOwn playerControllerForOwn = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;
			if (playerControllerForOwn != null)
			{
				playerControllerForOwn.SendMultiDeckRematch();
			}
			this.UpdateUI();
		}
		private void OnDecideBanDeck(DeckData deck)
		{
			// Stores the banned deck's ID in player prefs before sending the ban.
			PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_BATTLE_ENEMY_BAN_DECK_ID, deck.GetDeckID());
			(RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn).SendBanDeck(deck);
			this.UpdateUI();
		}
		private void OnReceiveBanDeck(DeckData banDeck)
		{
			this.UpdateUI();
			// Saves the own deck list together with the received ban deck so both can be restored
			// after returning from a battle.
			this._deckSerialize.SavePlayerDeck(RoomBase.ConnectController.OwnCtrl.Target.DeckList, banDeck);
		}
		protected override IEnumerator RecoveryRoom()
		{
			// Base recovery runs first, then the recovered lists are copied into the Players
			// before anything is saved or drawn.
			yield return base.RecoveryRoom();
			this.RecoveryPlayerData();
			Player player = RoomBase.ConnectController.OwnCtrl.Target;
			Player opponent = RoomBase.ConnectController.OppoCtrl.Target;
			if (opponent.DeckList != null)
			{
				this._deckSerialize.SaveEnemyDeckList(opponent.DeckList, BattleParameterInstance.DeckFormat);
			}
			if (player.BanDeck != null)
			{
				this._deckSerialize.SavePlayerDeck(player.DeckList, player.BanDeck);
			}
			this.UpdateUI();
			// Waits until IsNeedStopNodeReceive returns false before the coroutine ends.
			while (this.IsNeedStopNodeReceive())
			{
				yield return null;
			}
			yield break;
		}
		protected override void UpdateUIBody()
		{
			base.UpdateUIBody();
			Player target = RoomBase.ConnectController.OwnCtrl.Target;
			Player oppoTarget = RoomBase.ConnectController.OppoCtrl.Target;
			bool isWatcher = RoomBase.ConnectController.PositionModeValue == RoomConnectController.PositionMode.WATCHER;
			RoomMultiDeckBanUI.State state = this.GetState();
			// The own deck can be picked only in WaitReadyPush, and only by a player who is not
			// watching.
			this._playerDisplay.UpdateUI(target, state == RoomMultiDeckBanUI.State.WaitReadyPush && !isWatcher);
			// While the opponent slot holds a friend invite, the enemy display is not overwritten.
			if (!oppoTarget.IsFriendInviting)
			{
				this._enemyDisplay.UpdateUI(oppoTarget, state == RoomMultiDeckBanUI.State.SelectBanDeck && !isWatcher);
				this._enemyDisplay.SetReadyLabel(Data.SystemText.Get("RoomBattle_0023"));
			}
			this.UpdateCenterButton(state);
			this.UpdatePlayerSelectedDeckButton(state);
			this.UpdateEnemySelectedDeckButton(state);
		}
		/// <summary>
		/// Checks run in priority order: tournament settled, no opponent, both bans decided,
		/// opponent ban status Select, opponent deck list received, then the own list. For example,
		/// with the opponent's list present and the ban status not yet Select, the result is
		/// SelectBanDeck.
		/// </summary>
		private RoomMultiDeckBanUI.State GetState()
		{
			Player target = RoomBase.ConnectController.OwnCtrl.Target;
			Player oppoTarget = RoomBase.ConnectController.OppoCtrl.Target;
			if (RoomBase.ConnectController.IsTournamentSettled)
			{
				return RoomMultiDeckBanUI.State.ReturnTournament;
			}
			if (!oppoTarget.IsValid)
			{
				return RoomMultiDeckBanUI.State.NoGuest;
			}
			// Ban progress for both sides is kept in the opponent Player's BanDeckStatus.
			if (oppoTarget.BanDeckStatus == Player.eBanDeckStatus.DecideBoth)
			{
				if (target.IsMultiDeckWinner(RoomBase.ConnectController) || oppoTarget.IsMultiDeckWinner(RoomBase.ConnectController))
				{
					if (RoomBase.ConnectController.PositionModeValue != RoomConnectController.PositionMode.WATCHER)
					{
						// The stored flag is inverted for a visitor. So for a visitor a stored
						// true gives FinishBattle, and false gives FinishBattleWaitRematch.
						bool isOwnRematchSelected = target.IsOwnerRematchSelected;
						if (RoomBase.ConnectController.PositionModeValue != RoomConnectController.PositionMode.OWNER)
						{
							isOwnRematchSelected = !isOwnRematchSelected;
						}
						if (isOwnRematchSelected)
						{
							return RoomMultiDeckBanUI.State.FinishBattleWaitRematch;
						}
						return RoomMultiDeckBanUI.State.FinishBattle;
					}
				}
				// Watchers, and finished rounds with no winner yet, land here even after a battle.
				return RoomMultiDeckBanUI.State.WaitReadyPush;
			}
			if (oppoTarget.BanDeckStatus == Player.eBanDeckStatus.Select)
			{
				return RoomMultiDeckBanUI.State.SelectBanDeckAfter;
			}
			if (oppoTarget.DeckList != null)
			{
				return RoomMultiDeckBanUI.State.SelectBanDeck;
			}
			// An own list that has not been sent yet still counts as DeckSelect, the same as
			// having no list.
			if (target.DeckList != null)
			{
				if (target.IsDeckListSendFinish)
				{
					return RoomMultiDeckBanUI.State.DeckSelectAfter;
				}
				return RoomMultiDeckBanUI.State.DeckSelect;
			}
			else
			{
				return RoomMultiDeckBanUI.State.DeckSelect;
			}
		}
		private void RecoveryPlayerData()
		{
			if (this.RecoveryTask.SelfDeckList != null)
			{
				RoomBase.ConnectController.OwnCtrl.Target.DeckList = this.RecoveryTask.SelfDeckList;
			}
			if (this.RecoveryTask.OpponentDeckList != null)
			{
				RoomBase.ConnectController.OppoCtrl.Target.DeckList = this.RecoveryTask.OpponentDeckList;
				this._deckSerialize.SaveEnemyDeckList(this.RecoveryTask.OpponentDeckList, BattleParameterInstance.DeckFormat);
			}
			if (this.RecoveryTask.OpponentBanDeck != null)
			{
				RoomBase.ConnectController.OppoCtrl.Target.BanDeck = this.RecoveryTask.OpponentBanDeck;
				// A recovered opponent ban marks the status as Select.
				RoomBase.ConnectController.OppoCtrl.Target.BanDeckStatus = Player.eBanDeckStatus.Select;
			}
			if (this.RecoveryTask.SelfBanDeck != null)
			{
				RoomBase.ConnectController.OwnCtrl.Target.BanDeck = this.RecoveryTask.SelfBanDeck;
				// A recovered own ban raises the status to DecideBoth. It must come after the
				// Select assignment above, which it overrides.
				RoomBase.ConnectController.OppoCtrl.Target.BanDeckStatus = Player.eBanDeckStatus.DecideBoth;
			}
			// Any restored own deck list is treated as already sent.
			RoomBase.ConnectController.OwnCtrl.Target.IsDeckListSendFinish = (RoomBase.ConnectController.OwnCtrl.Target.DeckList != null);
			RoomBase.ConnectController.OwnCtrl.Target.IsOwnerRematchSelected = this.RecoveryTask.IsOwnerSelectRematch;
		}
		protected override void AttachPlayerEvent()
		{
			Player target = RoomBase.ConnectController.OppoCtrl.Target;
			target.EventHolder.OnMultiDeck = delegate(List<DeckData> deckList)
			{
				this.OnEnemyDeckReceive(deckList);
			};
			target.EventHolder.OnBanDeckDecide = delegate(DeckData banDeck)
			{
				this.OnReceiveBanDeck(banDeck);
			};
			target.EventHolder.OnMultiDeckRematch = delegate
			{
				// Watchers ignore the opponent's rematch event; they refresh through
				// OnMultiDeckRematchDecide on the own target instead.
				if (!RoomBase.ConnectController.IsWatch)
				{
					this.UpdateUI();
				}
			};
			if (this.OwnRole == RoomConnectController.PositionMode.WATCHER)
			{
				Player ownTarget = RoomBase.ConnectController.OwnCtrl.Target;
				ownTarget.EventHolder.OnMultiDeckWatch = delegate(List<DeckData> ownerdeck, List<DeckData> guestDeck)
				{
					this.UpdateUI();
				};
				ownTarget.EventHolder.OnBanDeckDecideWatch = delegate(DeckData ownerBanDeck, DeckData guestBanDeck)
				{
					this.UpdateUI();
				};
				ownTarget.EventHolder.OnMultiDeckRematchDecide = delegate
				{
					this.UpdateUI();
				};
			}
		}
		private void OnEnemyDeckReceive(List<DeckData> deckList)
		{
			this._deckSerialize.SaveEnemyDeckList(deckList, BattleParameterInstance.DeckFormat);
			this.UpdateUI();
		}
		private void UpdatePlayerSelectedDeckButton(RoomMultiDeckBanUI.State state)
		{
			// Resetting before the switch means states not listed, DeckSelectAfter and
			// ReturnTournament, leave the deck buttons with no handler.
			this._playerDisplay.OnClickSelectedDeck = null;
			this._playerDisplay.IsDeckSelectEnable = false;
			switch (state)
			{
			case RoomMultiDeckBanUI.State.NoGuest:
			case RoomMultiDeckBanUI.State.DeckSelect:
				this._playerDisplay.OnClickSelectedDeck = delegate(DeckData deckData)
				{
					this.OnClickDeckSelect();
				};
				this._playerDisplay.IsDeckSelectEnable = true;
				break;
			case RoomMultiDeckBanUI.State.WaitReadyPush:
				this._playerDisplay.OnClickSelectedDeck = delegate(DeckData deckData)
				{
					// Once ready, tapping a deck no longer changes the selection, but the UI is
					// still refreshed.
					if (!this.IsReady)
					{
						RoomBase.ConnectController.OwnCtrl.Target.SelectedDeck = deckData;
					}
					this.UpdateUI();
				};
				this._playerDisplay.IsDeckSelectEnable = true;
				break;
			case RoomMultiDeckBanUI.State.SelectBanDeck:
			case RoomMultiDeckBanUI.State.SelectBanDeckAfter:
			case RoomMultiDeckBanUI.State.FinishBattle:
			case RoomMultiDeckBanUI.State.FinishBattleWaitRematch:
				this._playerDisplay.SetAllButtonColliderEnable(false);
				break;
			}
		}
		private void UpdateEnemySelectedDeckButton(RoomMultiDeckBanUI.State state)
		{
			this._enemyDisplay.IsDeckSelectEnable = false;
			this._enemyDisplay.OnClickSelectedDeck = null;
			// The enemy's decks can be tapped only while a ban is being chosen, and a tap only
			// moves the selection frame.
			if (state == RoomMultiDeckBanUI.State.SelectBanDeck)
			{
				this._enemyDisplay.IsDeckSelectEnable = true;
				this._enemyDisplay.OnClickSelectedDeck = delegate(DeckData deckData)
				{
					this._enemyDisplay.SetSelectDeck(deckData);
				};
				return;
			}
			if (state != RoomMultiDeckBanUI.State.SelectBanDeckAfter && state != RoomMultiDeckBanUI.State.WaitReadyPush)
			{
				return;
			}
			// The frame is hidden in SelectBanDeckAfter and WaitReadyPush; every other state
			// leaves it as it was.
			this._enemyDisplay.HideSelectFrame();
		}
		private void UpdateCenterButton(RoomMultiDeckBanUI.State state)
		{
			// Every centre control is hidden first so each state turns on only its own control;
			// watchers see none of them.
			this._deckSetButton.gameObject.SetActive(false);
			this._reMatchButton.gameObject.SetActive(false);
			this._banButton.gameObject.SetActive(false);
			this.ReturnTournamentButtonVisible = false;
			this.SetReadyButtonGameObjectActive(false);
			if (this.OwnRole == RoomConnectController.PositionMode.WATCHER)
			{
				return;
			}
			Player target = RoomBase.ConnectController.OwnCtrl.Target;
			switch (state)
			{
			case RoomMultiDeckBanUI.State.NoGuest:
				this._deckSetButton.gameObject.SetActive(true);
				UIManager.SetObjectToGrey(this._deckSetButton.gameObject, true, null, null);
				return;
			case RoomMultiDeckBanUI.State.DeckSelect:
				this._deckSetButton.gameObject.SetActive(true);
				// The deck-set button can be pressed only when an own list exists, has not been
				// sent, and an opponent is present.
				if (!target.IsDeckListSendFinish && this.IsExistOppo && target.DeckList != null)
				{
					UIManager.SetObjectToGrey(this._deckSetButton.gameObject, false, null, null);
					return;
				}
				UIManager.SetObjectToGrey(this._deckSetButton.gameObject, true, null, null);
				return;
			case RoomMultiDeckBanUI.State.DeckSelectAfter:
				this._deckSetButton.gameObject.SetActive(true);
				UIManager.SetObjectToGrey(this._deckSetButton.gameObject, true, null, null);
				return;
			case RoomMultiDeckBanUI.State.SelectBanDeck:
				this._banButton.gameObject.SetActive(true);
				UIManager.SetObjectToGrey(this._banButton.gameObject, false, null, null);
				return;
			case RoomMultiDeckBanUI.State.SelectBanDeckAfter:
				this._banButton.gameObject.SetActive(true);
				UIManager.SetObjectToGrey(this._banButton.gameObject, true, null, null);
				return;
			case RoomMultiDeckBanUI.State.WaitReadyPush:
				this.SetReadyButtonGameObjectActive(true);
				return;
			case RoomMultiDeckBanUI.State.FinishBattle:
				this._reMatchButton.gameObject.SetActive(true);
				UIManager.SetObjectToGrey(this._reMatchButton.gameObject, false, null, null);
				return;
			case RoomMultiDeckBanUI.State.FinishBattleWaitRematch:
				this._reMatchButton.gameObject.SetActive(true);
				UIManager.SetObjectToGrey(this._reMatchButton.gameObject, true, null, null);
				return;
			case RoomMultiDeckBanUI.State.ReturnTournament:
				this.ReturnTournamentButtonVisible = true;
				break;
			default:
				return;
			}
		}
		protected override IEnumerator SetupOnlyReturnRoom(bool isBattleEnd)
		{
			if (this.OwnRole != RoomConnectController.PositionMode.WATCHER)
			{
				// Non-watchers reload both sides from saved data and force DecideBoth, so GetState
				// goes to WaitReadyPush or a finish state after a battle.
				RoomBase.ConnectController.OwnCtrl.Target.DeckList = this._deckSerialize.LoadPlayerDeck(this.SelectDeckCount, this);
				RoomBase.ConnectController.OwnCtrl.Target.BanDeck = this._deckSerialize.LoadPlayerBanDeck(this);
				List<DeckData> deckList;
				DeckData banDeck;
				this._deckSerialize.LoadEnemyDeckListAndBanDeck(this.SelectDeckCount, BattleParameterInstance.DeckFormat, out deckList, out banDeck);
				RoomBase.ConnectController.OppoCtrl.Target.DeckList = deckList;
				RoomBase.ConnectController.OppoCtrl.Target.BanDeck = banDeck;
				RoomBase.ConnectController.OppoCtrl.Target.BanDeckStatus = Player.eBanDeckStatus.DecideBoth;
			}
			yield break;
		}
		protected override void SetupSoon()
		{
			base.SetupSoon();
			// The panel stays invisible from here until SetupFinish has drawn the UI and waited
			// for the node wait to end.
			this._panel.alpha = 0f;
		}
		protected override IEnumerator SetupFinish(bool isBattleEnd)
		{
			this.UpdateUI();
			while (this.IsNeedStopNodeReceive())
			{
				yield return null;
			}
			this._panel.alpha = 1f;
			yield break;
		}
		protected override void CloseDialog()
		{
			base.CloseDialog();
			if (this._deckSelect != null)
			{
				// Also closes any deck selector that is still open.
				this._deckSelect.Close();
			}
		}
		public override void OnInviteCancel()
		{
			this._enemyDisplay.OnInviteFriendCancel();
			this.UpdateUI();
		}
		protected override bool SendReady()
		{
			DeckData selectedDeck = this._playerDisplay.GetSelectedDeck();
			base.SetBattleDeckData(selectedDeck);
			(RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn).SelectDeckForMutliDeck(selectedDeck, selectedDeck.IsDefaultDeck(), new Action(this.SendDeckReadyFinish));
			return true;
		}
		private void SendDeckReadyFinish()
		{
			RoomBase.ConnectController.OwnCtrl.Ready();
		}
		protected override string GetAlternativeChangeSceneDialogText()
		{
			if (!this.IsGathering)
			{
				return null;
			}
			RoomMultiDeckBanUI.State state = this.GetState();
			// This range relies on enum order: SelectBanDeck, SelectBanDeckAfter and WaitReadyPush
			// form the ban and ready phase. In it, an owner or visitor gets the gathering warning
			// text.
			if (state >= RoomMultiDeckBanUI.State.SelectBanDeck && state <= RoomMultiDeckBanUI.State.WaitReadyPush && (RoomBase.ConnectController.PositionModeValue == RoomConnectController.PositionMode.OWNER || RoomBase.ConnectController.PositionModeValue == RoomConnectController.PositionMode.VISITOR))
			{
				if (this.IsTournament)
				{
					return Data.SystemText.Get("Gathering_Room_0002");
				}
				if (RoomBase.ConnectController.PositionModeValue == RoomConnectController.PositionMode.OWNER)
				{
					return Data.SystemText.Get("Gathering_Room_0001");
				}
				if (RoomBase.ConnectController.PositionModeValue == RoomConnectController.PositionMode.VISITOR)
				{
					return Data.SystemText.Get("Gathering_Room_0002");
				}
			}
			if (this.IsTournamentRoomEnd())
			{
				return Data.SystemText.Get("Gathering_Room_0004");
			}
			return null;
		}
		protected override void OnChangeExistOpponent(bool exist, bool beforeValue)
		{
			base.OnChangeExistOpponent(exist, beforeValue);
			// Resets the enemy ready label whenever the opponent appears or leaves, then redraws.
			this._enemyDisplay.SetReadyLabel(Data.SystemText.Get("RoomBattle_0023"));
			this.UpdateUI();
		}
		private RoomDeckListSerialize _deckSerialize = new RoomDeckListSerialize(true);
		[SerializeField]
		private GameObject _roomMultiDeckPlayerPrefab;
		[SerializeField]
		private GameObject _roomMultiDeckPlayerWatchPrefab;
		[SerializeField]
		private GameObject _roomMultiDeckEnemyPrefab;
		[SerializeField]
		private GameObject _roomMultiDeckEnemyWatchPrefab;
		[SerializeField]
		private UIButton _deckSetButton;
		[SerializeField]
		private UIButton _reMatchButton;
		[SerializeField]
		private UIButton _banButton;
		[SerializeField]
		private GameObject _confirmDialogPrefab;
		[SerializeField]
		private UIPanel _panel;
		private RoomMultiDeckBanPlayerDisplay _playerDisplay;
		private RoomMultiDeckBanPlayerDisplay _enemyDisplay;
		private RoomDeckMultiSelect _deckSelect;
		/// <summary>
		/// The declaration order matters, because GetAlternativeChangeSceneDialogText compares
		/// states with &gt;= and &lt;=.
		/// </summary>
		private enum State
		{
			NoGuest,
			DeckSelect,
			DeckSelectAfter,
			SelectBanDeck,
			SelectBanDeckAfter,
			WaitReadyPush,
			FinishBattle,
			FinishBattleWaitRematch,
			ReturnTournament
		}
	}
}
