/*
 * Runs the open-deck best-of-one room screen. It builds the own and opponent panels under
 * _basePanel and lets the player pick a deck in a dialog. The player then commits that deck with
 * the end button, which saves it and sends it. The ready button appears only once the opponent's
 * deck has arrived. On each refresh, GetState derives a State from three things: whether the
 * opponent is present, the own IsDeckListSendFinish flag, and whether the opponent's SelectedDeck
 * is set. UpdateUIBody uses that State to choose which buttons show. The opponent's deck comes in
 * through the OnMultiDeck event and is handled by OnDeckReceive. After a room recovery or a return
 * from battle, both decks are restored from RecoveryTask or _deckSerialize, and the own deck is
 * resent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard.Scripts.Network.Connect;



namespace Wizard.RoomMatch
{
	public class RoomBo1DeckOpenUI : RoomUIBase
	{
		[SerializeField]
		private GameObject				_playerDisplayPrefab;

		[SerializeField]
		private GameObject				_enemyDisplayPrefab;


		[SerializeField]
		private UIButton				_deckSelectEndButton;

		[SerializeField]
		private UIPanel					_basePanel;


		[SerializeField]
		private UIButton				_deckSelectButton;


        /// <summary>
        /// Stores both the own deck and the received opponent deck, so SetupFinish can reload them
        /// after a battle.
        /// </summary>
        private RoomDeckListSerialize _deckSerialize = new RoomDeckListSerialize(true);

		RoomBo1DeckOpenPlayerDisplay	_playerDisplay;

		RoomBo1DeckOpenPlayerDisplay	_enemyDisplay;


		/// <summary>
		/// GetState checks these states in order of progress, so the earliest condition that is not
		/// yet met decides the state.
		/// </summary>
		private enum State
		{
			NoGuest,	// ゲストがまだ入って来ていない
			DeckSelect,	// デッキ選択できる状態
			DeckSelectEnd,	// デッキ選択が完了された
			WaitReady,	// Ready待ち
		}


		/// <summary>
		/// 初期化
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			// This must run before the handler assignments below, because _playerDisplay stays
			// null until the prefabs are instantiated.
			CreateDisplayPrefabInstance();

			// The panel's deck-change button and _deckSelectButton both open the same selection
			// dialog.
			_playerDisplay.OnDeckChangeButton = ()=>
			{
				OnDeckSelectButton();
			};

			UIEventListener.Get(_deckSelectButton.gameObject).onClick += delegate(GameObject g)
			{
				OnDeckSelectButton();
			};

			UIEventListener.Get(_deckSelectEndButton.gameObject).onClick += delegate(GameObject g)
			{
				OnClickDeckSelectEndButton();
			};
		}

		/// <summary>
		/// プレハブの作成とOnClick設定
		/// </summary>
		private void CreateDisplayPrefabInstance()
		{
			_playerDisplay = NGUITools.AddChild(_basePanel.gameObject, _playerDisplayPrefab)
																				.GetComponent<RoomBo1DeckOpenPlayerDisplay>();
			
			_enemyDisplay = NGUITools.AddChild(_basePanel.gameObject, _enemyDisplayPrefab)
																				.GetComponent<RoomBo1DeckOpenPlayerDisplay>();
			_playerDisplay.Initialize(this, RoomBase.ConnectController.OwnCtrl.Target);
            _enemyDisplay.Initialize(this, RoomBase.ConnectController.OppoCtrl.Target);

			// RoomUIBaseにも持たせる
			_roomDisplayBasePlayer = _playerDisplay;
			_roomDisplayBaseEnemy = _enemyDisplay;
		}

		private void OnDeckSelectButton()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			// Callback given to the dialog with the chosen deck. It opens the single-deck
			// confirmation dialog, which receives OnConfirmedDeck.
			Action<DialogBase, DeckData> cancelAction = (dialog, deck) =>
			{
				RoomDeckSelectConfirmDialog.CreateForSingleDeck(dialog, deck, ConventionDeckList, OnConfirmedDeck, null);
			};

			var deckSelectUIDialog = DeckSelectUIDialog.Create(Data.SystemText.Get("Battle_0007"),
				DeckGroupListData, RoomBase.ConnectController.BattleParameterInstance.DeckFormat, DeckSelectUIDialog.eFormatChangeUIType.SingleFormat, false, cancelAction, new DeckSelectUI.InitOptions
				{
					CanUseNonPossessionCard = RoomBase.ConnectController.CanUseNonPossessionCard,
					OnUpdateDeckUICustomize = (deckUI)=>
						{
							// Decks that are not usable under the room's CanUseNonPossessionCard
							// setting are shown but cannot be selected.
							deckUI.SetSelectable(deckUI.Deck.IsUsable(RoomBase.ConnectController.CanUseNonPossessionCard));
						},
				});
			_deckDialog = deckSelectUIDialog.Dialog;

			// ConnectController is null-checked here because the dialog can start closing after
			// the room connection is gone.
			_deckDialog.OnCloseStart = ()=>
			{
				if(RoomBase.ConnectController != null)
				{
					RoomBase.ConnectController.OwnCtrl.SelectDeckClose();
				}
			};



			RoomBase.ConnectController.OwnCtrl.SelectDeckOpen();
		}

		/// <summary>
		/// デッキが確定した
		/// </summary>
		/// <param name="deck">選択したデッキ</param>
		private void OnConfirmedDeck(DeckData deck)
		{

			// Confirming a deck only sets it locally; nothing is sent until the end button is
			// pressed. In the DeckSelect state this also un-greys the end button.
			RoomBase.ConnectController.OwnCtrl.Target.SelectedDeck = deck;
			

			UpdateUI();
		}

		private void OnClickDeckSelectEndButton()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			// The deck is saved before it is sent, so SetupFinish can restore it after the battle.
			_deckSerialize.SavePlayerDeck(RoomBase.ConnectController.OwnCtrl.Target.SelectedDeck);
			(RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn).SendSetDeckForDeckOpenBo1(RoomBase.ConnectController.OwnCtrl.Target.SelectedDeck);
			UpdateUI();
		}
		
		protected override IEnumerator RecoveryRoom()
		{
			// The deck restore below runs only after the base recovery has finished.
			yield return base.RecoveryRoom();

			if(RoomBase.ConnectController != null)
			{
				if(RecoveryTask.SelfDeckList != null)
				{
					// Only the first entry is used, because each player has a single deck in this
					// mode.
					RoomBase.ConnectController.OwnCtrl.Target.SelectedDeck = RecoveryTask.SelfDeckList[0];//オープン1で最大1個
					// Marking the send as finished moves GetState past DeckSelect, so the deck
					// select button is hidden.
					RoomBase.ConnectController.OwnCtrl.Target.IsDeckListSendFinish = true;
					if(RoomBase.ConnectController.OwnCtrl.Target.SelectedDeck != null)
					{
						PlayerControllerForOwn ownCtrl = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;
						if(ownCtrl != null)
						{
							ownCtrl.SendSetDeckForDeckOpenBo1(RoomBase.ConnectController.OwnCtrl.Target.SelectedDeck);
						}
					}
				}
				if(RecoveryTask.OpponentDeckList != null)
				{
					RoomBase.ConnectController.OppoCtrl.Target.SelectedDeck = RecoveryTask.OpponentDeckList[0];
				}
			}
		}
		
		/// <summary>
		/// Watchers skip all of this. For players returning from a battle, both decks are first
		/// reloaded from _deckSerialize. The own deck is then resent whenever one is set, whether
		/// or not a battle just ended.
		/// </summary>
		protected override IEnumerator SetupFinish(bool isBattleEnd)
		{
			if(RoomBase.ConnectController != null)
			{
				if(!RoomBase.ConnectController.IsWatch)
				{
					if(isBattleEnd)
					{
						RoomBase.ConnectController.OwnCtrl.Target.IsDeckListSendFinish = true;
						RoomBase.ConnectController.OwnCtrl.Target.SelectedDeck = _deckSerialize.LoadPlayerDeckSingle(this);
						RoomBase.ConnectController.OppoCtrl.Target.SelectedDeck = _deckSerialize.LoadEnemyDeckSingle(BattleParameterInstance.DeckFormat);
					}
					if(RoomBase.ConnectController.OwnCtrl.Target.SelectedDeck != null)
					{
						PlayerControllerForOwn ownCtrl = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;
						if(ownCtrl != null)
						{
							ownCtrl.SendSetDeckForDeckOpenBo1(RoomBase.ConnectController.OwnCtrl.Target.SelectedDeck);
						}
					}
				}
			}
			yield break;
		}

		/// <summary>
		/// 準備完了ボタン押下
		/// </summary>
		/// <param name="ready">true：準備完了 false：準備完了キャンセル</param>
		protected override void OnChangeReady(bool ready)
		{
			base.OnChangeReady(ready);
			// The battle deck is set only when readying with a deck. Cancelling ready leaves it
			// unchanged.
			if(ready && RoomBase.ConnectController != null && RoomBase.ConnectController.OwnCtrl.Target.SelectedDeck != null)
			{
				SetBattleDeckData(RoomBase.ConnectController.OwnCtrl.Target.SelectedDeck);
			}
		}

		/// <summary>
		/// プレイヤーにイベント追加
		/// </summary>
		protected override void AttachPlayerEvent()
		{
			base.AttachPlayerEvent();

			// 自身の情報にイベント追加
			Player own = RoomBase.ConnectController.OwnCtrl.Target;
			// Opening or closing the own selection dialog triggers a full refresh.
			own.EventHolder.OnSelectDeckOpen = () =>
			{
				UpdateUI();
			};
			own.EventHolder.OnSelectDeckClose = () =>
			{
				UpdateUI();
			};


			// 相手の情報にイベント追加
			Player enemy = RoomBase.ConnectController.OppoCtrl.Target;

			// Hands the opponent's deck list to OnDeckReceive, which keeps only the first deck.
			enemy.EventHolder.OnMultiDeck = (List<DeckData> deckList)=>
			{
				OnDeckReceive(deckList);
			};
		}
		private State GetState()
		{
			Player own = RoomBase.ConnectController.OwnCtrl.Target;
			Player enemy = RoomBase.ConnectController.OppoCtrl.Target;

			// Example: the opponent is present, the own deck is sent, and the opponent's deck is
			// still null, so the state is DeckSelectEnd.
			if(!enemy.IsValid)
			{
				return State.NoGuest;
			}
			if(!own.IsDeckListSendFinish)
			{
				return State.DeckSelect;
			}
			if(enemy.SelectedDeck == null)
			{
				return State.DeckSelectEnd;
			}
			return State.WaitReady;
		}



		/// <summary>
		/// 更新 - Body
		/// </summary>
		protected override void UpdateUIBody()
		{
			base.UpdateUIBody();

			Player own = RoomBase.ConnectController.OwnCtrl.Target;
			Player enemy = RoomBase.ConnectController.OppoCtrl.Target;
			State state = GetState();

			UpdateCenterButton(state);
			UpdateDeckSelectButton(state);

			_playerDisplay.UpdateUI(own);

			// The opponent panel is not refreshed while a friend invite is still pending.
			if(!enemy.IsFriendInviting)
			{
				_enemyDisplay.UpdateUI(enemy);
			}
		}

		/// <summary>
		/// ロードが必要なリソースのパスリストを返す
		/// </summary>
		/// <returns>リソースのパスリスト</returns>
		protected override List<string> GetResourcePathList()
		{
			List<string> resourcePathList = base.GetResourcePathList();

			// Both decks' textures are requested with isUser set to true.
			if(RoomBase.ConnectController != null &&  RoomBase.ConnectController.OwnCtrl.Target.SelectedDeck != null)
			{
				resourcePathList.AddRange(RoomDeckDisplay.GetDeckTexturePath(RoomBase.ConnectController.OwnCtrl.Target.SelectedDeck, true));
			}
			if(RoomBase.ConnectController != null && RoomBase.ConnectController.OppoCtrl.Target.SelectedDeck != null)
			{
				resourcePathList.AddRange(RoomDeckDisplay.GetDeckTexturePath(RoomBase.ConnectController.OppoCtrl.Target.SelectedDeck, true));
			}
			return resourcePathList;
		}


		private void UpdateDeckSelectButton(State state)
		{
			// A watcher never sees the deck select button, whatever the state.
			switch(OwnRole)
			{
				// ウォッチャーは表示しない
				case RoomConnectController.PositionMode.WATCHER:
					_deckSelectButton.gameObject.SetActive(false);
					return;
			}


			switch(state)
			{
			case State.NoGuest:
			case State.DeckSelect:
				_deckSelectButton.gameObject.SetActive(true);
				break;
			case State.DeckSelectEnd:
			case State.WaitReady:
				_deckSelectButton.gameObject.SetActive(false);
				break;
			}
		}

		private void UpdateCenterButton(State state)
		{
			Player own = RoomBase.ConnectController.OwnCtrl.Target;

			// Both center buttons are hidden first, so each state only turns on what it needs.
			// Watchers return here with both hidden.
			SetReadyButtonGameObjectActive(false);
			_deckSelectEndButton.gameObject.SetActive(false);

			switch(OwnRole)
			{
				// ウォッチャーはボタン無し
				case RoomConnectController.PositionMode.WATCHER:
					return;
			}



			switch(state)
			{
			case State.NoGuest:
			case State.DeckSelectEnd:
				// In the NoGuest and DeckSelectEnd states the end button is visible but greyed. In
				// DeckSelect it stays greyed until a deck has been confirmed.
				UIManager.SetObjectToGrey(_deckSelectEndButton.gameObject, true);
				_deckSelectEndButton.gameObject.SetActive(true);
				break;
			case State.DeckSelect:
				UIManager.SetObjectToGrey(_deckSelectEndButton.gameObject, own.SelectedDeck == null);
				_deckSelectEndButton.gameObject.SetActive(true);
				break;
			case State.WaitReady:
				SetReadyButtonGameObjectActive(true);
				break;
			}
		}

		/// <summary>
		/// 相手の招待がキャンセルされた時の処理
		/// </summary>
		public override void OnInviteCancel()
		{
			// Resets the opponent panel's invite display, then refreshes; GetState will report
			// NoGuest if the opponent is no longer valid.
			_enemyDisplay.OnInviteFriendCancel();

			UpdateUI();
		}

		/// <summary>
		/// デッキ情報を受け取った
		/// </summary>
		void OnDeckReceive(List<DeckData> deckList)
		{

			// Only the first deck is saved and assigned, and it is saved under the room's
			// DeckFormat.
			_deckSerialize.SaveEnemyDeck(deckList[0], BattleParameterInstance.DeckFormat);
			RoomBase.ConnectController.OppoCtrl.Target.SelectedDeck = deckList[0];

			UpdateUI();   // ここで更新
		}
	}
}
