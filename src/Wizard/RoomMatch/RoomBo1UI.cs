/*
 * Runs the single-deck best-of-one room screen. CreateDisplayPrefabInstance picks the panel
 * prefabs by watcher mode and by convention or gathering mode. UpdateUIBody refreshes the panels,
 * the ready or exit button and the deck widget. OnBtnSelectDeck opens a selection dialog, which is
 * locked to one format for HoF, Windfall and Avatar rooms. A confirmed deck goes through
 * OnConfirmedDeck into SetDeckData. SetDeckData sets the battle deck, stores the choice in
 * PlayerPrefs and sends it through SelectDeck. SetLastUseDeck reads those PlayerPrefs back when
 * returning to the room and reselects that deck.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Scripts.Network.Connect;
using Wizard.Scripts.Network.Data;


namespace Wizard.RoomMatch
{
	public class RoomBo1UI : RoomSingleDeckUIBase
	{
		[SerializeField]
		protected GameObject			_deckButton;

		[SerializeField]
		private GameObject				_playerDisplayPrefab;

		[SerializeField]
		private GameObject				_enemyDisplayPrefab;

		[SerializeField]
		private GameObject				_conventionEnemyDisplayPrefab;

		[SerializeField]
		private GameObject				_watchPlayerDisplayPrefab;

		[SerializeField]
		private GameObject				_watchEnemyDisplayPrefab;

		[SerializeField]
		private RoomDeckDisplay			_selectDeckDisplay;


		protected RoomSingleDeckPlayerDisplay	_roomSingleDeckDisplayPlayer;
		protected RoomSingleDeckPlayerDisplay	_roomSingleDeckDisplayEnemy;


		public override void Initialize()
		{
			base.Initialize();

			// The deck button and _selectDeckDisplay's change button both lead to OnBtnSelectDeck.
			// Null is passed because the handler does not use its GameObject argument.
			AddOnClick(_deckButton.gameObject, OnBtnSelectDeck);

			_selectDeckDisplay.Initialize(this, 0);

			_selectDeckDisplay.OnDeckChangeButton = ()=>
			{
				OnBtnSelectDeck(null);
			};


			// 初期状態でウォッチャーならデッキ関連は非表示にしておく
			if(RoomBase.ConnectController.IsWatch)
			{
				if(_deckButton != null)
				{
					_deckButton.SetActive(false);
				}
			}
		}

		protected override void UpdateUIBody()
		{
			base.UpdateUIBody();

			Player own = RoomBase.ConnectController.OwnCtrl.Target;
			Player enemy = RoomBase.ConnectController.OppoCtrl.Target;

			// 自身のプレイヤー情報の表示
			_roomSingleDeckDisplayPlayer.UpdateUI(own);

			// 相手のプレイヤー情報の表示
			if(!enemy.IsFriendInviting)
			{
				// The opponent panel is not refreshed while a friend invite is still pending.
				_roomSingleDeckDisplayEnemy.UpdateUI(enemy);
			}

			// 準備完了ボタンの表示
			UpdateCenterButton();

			// デッキ選択ボタンの表示
			UpdateDeckSelectButton();
		}

		/// <summary>
		/// 中央のボタンの表示
		/// </summary>
		private void UpdateCenterButton()
		{

			// The exit and ready buttons are both hidden first, so at most one of them is turned
			// back on below.
			_conventionExitButton.gameObject.SetActive(false);
			SetReadyButtonGameObjectActive(false);	


			switch(OwnRole)
			{
				// ウォッチャーはボタン無し
				case RoomConnectController.PositionMode.WATCHER:
					return;
			}


			// Once the tournament room has ended, the exit button replaces the ready button.
			if(IsTournamentRoomEnd())
			{
				_conventionExitButton.gameObject.SetActive(true);
				return;
			}


			// Example: the opponent has joined but no own deck is chosen, so the ready button is
			// shown but disabled.
			SetReadyButtonGameObjectActive(true);

			// 準備完了ボタンの有効無効を設定
			ReadyButtonEnable =
				RoomBase.ConnectController.OppoCtrl.Target.IsValid &&
				RoomBase.ConnectController.OwnCtrl.Target.SelectedDeck != null;


		}

		/// <summary>
		/// デッキ選択ボタンの表示
		/// </summary>
		private void UpdateDeckSelectButton()
		{

			Player own = RoomBase.ConnectController.OwnCtrl.Target;




			if(RoomBase.ConnectController.IsWatch)
				{
					// 非表示
					_selectDeckDisplay.gameObject.SetActive(false);

					return;
				}


			// Shows the selected deck, or the empty state if there is none; isUser is always true
			// for the own deck.
			if(own.SelectedDeck != null)
			{
				// 何かを選択済みなら。
				_selectDeckDisplay.SetupWithoutLoad(own.SelectedDeck, true);
			}
			else
			{
				_selectDeckDisplay.SetEmpty();
			}

		}

		/// <summary>
		/// ロードが必要なリソースのパスリストを返す
		/// </summary>
		/// <returns>リソースのパスリスト</returns>
		protected override List<string> GetResourcePathList()
		{
			var resourcePathList = base.GetResourcePathList();
			// Only the own deck's textures are added here; the opponent deck is not included.
			if(RoomBase.ConnectController.OwnCtrl.Target.SelectedDeck != null)
			{
				//自身のデッキ情報(選択している場合)
				resourcePathList.AddRange(RoomDeckDisplay.GetDeckTexturePath(RoomBase.ConnectController.OwnCtrl.Target.SelectedDeck, true));
			}
			return resourcePathList;
		}

		protected override IEnumerator SetupOnlyReturnRoom(bool isBattleEnd)
		{
			// Reselects the last deck before the base return-room setup runs.
			SetLastUseDeck(isBattleEnd);
			yield return base.SetupOnlyReturnRoom(isBattleEnd);
		}

		/// <summary>
		/// プレハブの作成とOnClick設定
		/// </summary>
		protected override void CreateDisplayPrefabInstance()
		{
			// ウォッチャーの場合はここで分岐する。
			if(RoomBase.ConnectController.IsWatch)
			{
				_roomSingleDeckDisplayPlayer = CreateDisplayPrefab(_watchPlayerDisplayPrefab).GetComponent<RoomSingleDeckPlayerDisplay>();
				_roomSingleDeckDisplayEnemy = CreateDisplayPrefab(_watchEnemyDisplayPrefab).GetComponent<RoomSingleDeckPlayerDisplay>();
			}
			else
			{
				_roomSingleDeckDisplayPlayer = CreateDisplayPrefab(_playerDisplayPrefab).GetComponent<RoomSingleDeckPlayerDisplay>();

				// Convention and gathering rooms use the larger opponent panel prefab.
				if(RoomBase.ConnectController.IsConvention || RoomBase.ConnectController.IsGathering)
				{
					// コンベンションのパートナーは大きいパネルを使用
					_roomSingleDeckDisplayEnemy = CreateDisplayPrefab(_conventionEnemyDisplayPrefab).GetComponent<RoomSingleDeckPlayerDisplay>();

				}
				else
				{
					_roomSingleDeckDisplayEnemy = CreateDisplayPrefab(_enemyDisplayPrefab).GetComponent<RoomSingleDeckPlayerDisplay>();
				}
			}


			// RoomUIBaseにも持たせる
			_roomDisplayBasePlayer = _roomSingleDeckDisplayPlayer;
			_roomDisplayBaseEnemy = _roomSingleDeckDisplayEnemy;


			Player own = null;
			Player enemy = null;
			own = RoomBase.ConnectController.OwnCtrl.Target;
			enemy = RoomBase.ConnectController.OppoCtrl.Target;


			//初期化
			//部屋に入ってきたプレイヤーの情報を入れる。
			//Hostは必ず自分。
			_roomSingleDeckDisplayPlayer.Initialize(this, own);
			// The own panel always gets OwnCtrl's player and the opponent panel gets OppoCtrl's,
			// in watcher mode too.
			_roomSingleDeckDisplayEnemy.Initialize(this, enemy);
		}

		/// <summary>
		/// デッキが確定した
		/// </summary>
		/// <param name="deck">選択したデッキ</param>
		private void OnConfirmedDeck(DeckData deck)
		{
			// For trial decks, the deck name is also stored in PlayerPrefs.
			if (deck.IsDeckAttributeMatch(DeckAttributeType.TrialDeck))
			{
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_BATTLE_NAME_TRIALDECK, deck.GetDeckName());
			}

			SetDeckData(deck);
		}
		private void OnBtnSelectDeck(GameObject g)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			// 自分のデッキリストが空なら、デッキ編成する？メッセージ出して終わり。
			if (IsGathering && DeckGroupListData.IsDeckListByAttributeEmpty(DeckAttributeType.CustomDeck, Format.All))
			{
				OnGatheringDeckListIsEmpty();
				return;
			}

			// HOF/アバター/ウィンドフォールバトルであればFormat変更を禁止する
			if (HoFDeckList != null || WindFallDeckList != null || AvatarDeckList != null)
			{
				Action<UICardList> cardListCustomize = (UICardList uiCardList) =>
				{
					// カードのボタンの表示非表示は隠す
					uiCardList.CardDetail.IsShowVoiceButton = false;
					uiCardList.CardDetail.IsShowFlavorTextButton = false;
					uiCardList.CardDetail.IsShowEvolutionButton = false;
				};

				Action<DialogBase, DeckData> hofCancelAction = (dialogDeckList, deck) =>
				{
					RoomDeckSelectConfirmDialog.CreateForSingleDeck(dialogDeckList, deck, ConventionDeckList, OnConfirmedDeck, cardListCustomize);
				};

				string textId = "";
				// Format.Max is only an initial value; every branch below replaces it.
				Format format = Format.Max;
				if(HoFDeckList != null)
				{
					textId = "RoomBattle_0123";
					format = Format.Hof;
				}
				else if(WindFallDeckList != null)
				{
					textId = "RoomBattle_0168";
					format = Format.Windfall;
				}
				else
				{
					textId = "Battle_0007";
					format = Format.Avatar;
				}

				var deckHofUIDialog = DeckSelectUIDialog.Create(Data.SystemText.Get(textId),
					DeckGroupListData, format, DeckSelectUIDialog.eFormatChangeUIType.SingleFormat, false, hofCancelAction);
				_deckDialog = deckHofUIDialog.Dialog;
			}
			else
			{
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
							deckUI.SetSelectable(deckUI.Deck.IsUsable(RoomBase.ConnectController.CanUseNonPossessionCard));
						},
				});
				_deckDialog = deckSelectUIDialog.Dialog;

			}

			// Whichever branch built the dialog, closing it reports the close through
			// SelectDeckClose.
			_deckDialog.OnCloseStart = ()=>
			{
				RoomBase.ConnectController.OwnCtrl.SelectDeckClose();
			};


			RoomBase.ConnectController.OwnCtrl.SelectDeckOpen();
		}

		/// <summary>
		/// 選択したデッキのDeckDataを取得
		/// </summary>
		/// <returns>選択したデッキのDeckData</returns>
		public DeckData GetDeckData()
		{
			return RoomBase.ConnectController.OwnCtrl.Target.SelectedDeck;
		}

        /// <summary>
        /// 選択したデッキのDeckDataを設定
        /// </summary>
        /// <param name="deck">設定するデッキ情報</param>
        public void SetDeckData(DeckData deck)
        {
			// LastSelectDeckAttributeType must be set before the trial flag is written, because
			// that flag is read back from it. These PlayerPrefs keys are what SetLastUseDeck reads
			// on the next return to the room.
			DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();

			SetBattleDeckData(deck);
			dataMgr.LastSelectDeckAttributeType = deck.DeckAttributeType;
			PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.LAST_BATTLE_IS_DEFDECK, dataMgr.GetSelectDefDeck());
			PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.LAST_BATTLE_IS_TRIALDECK, dataMgr.IsLastSelectDeckAttributeType(DeckAttributeType.TrialDeck));
			PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_ID, dataMgr.GetSelectDeckId());

			// Convention rooms also store the id under a separate key. SetLastUseDeck prefers that
			// key in convention rooms.
			if (IsConvention)
			{
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.CONVENTION_LAST_SELECT_DECK_ID, dataMgr.GetSelectDeckId());
			}

			RoomBase.ConnectController.OwnCtrl.Target.SelectedDeck = deck;
			// The deck is stored on the local player first and then sent, with its default-deck
			// flag, through the own controller.
			RoomBase.ConnectController.OwnCtrl.SelectDeck(deck, deck.IsDefaultDeck());
        }


		protected override void OnChangeReady(bool ready)
		{
			base.OnChangeReady(ready);
			// The deck button stays disabled while the player is ready.
			SetButtonEnable(_deckButton, !ready);
		}

		protected override void AttachPlayerEvent()
		{
			base.AttachPlayerEvent();

			// 相手の情報にイベント追加
			Player enemy = RoomBase.ConnectController.OppoCtrl.Target;

			// 相手が切断状態に変更になるイベント
			enemy.EventHolder.OnRoomRecovery = (isReady)=>
			{
				if(!isReady)
				{
					// 準備完了していた場合は解除
					OnPlayerEventOpponentReadyCancel();

					// 後攻先攻の選択肢も更新
					FirstTurnSelect.RefreshEnableFirstTurnChange();
				}
			};
		}

        /// <summary>
        /// 最後に使用したデッキを自分にセット
        /// </summary>
        /// <param name="isBattleEnd">バトル終了後か</param>
        protected void SetLastUseDeck(bool isBattleEnd)
		{
			// Watchers keep their deck untouched. In convention rooms the default-deck flag is
			// forced off and the convention id key is used instead. The trial flag is checked
			// before the default flag. Example: trial flag true and stored id 12 means the first
			// trial deck whose id is 12 is used. With no match, deck stays null.
			DeckData deck = null;
			if (RoomBase.ConnectController.IsWatch)
			{
				return;
			}

			// コンベンションを立てた時のデッキ情報を取る
			bool isDefaultDeck = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.LAST_BATTLE_IS_DEFDECK);
			bool isTrialDeck = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.LAST_BATTLE_IS_TRIALDECK);
			int lastDeckId = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_ID);

			if (RoomBase.ConnectController.IsConvention)
			{
				isDefaultDeck = false;
				lastDeckId = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.CONVENTION_LAST_SELECT_DECK_ID);
			}

			if (isTrialDeck)
			{
				deck = DeckGroupListData.GetDeckListByAttribute(DeckAttributeType.TrialDeck, Format.All).FirstOrDefault(deckData =>
			   {
				   return deckData.GetDeckID() == lastDeckId;
			   });
			}
			else if (isDefaultDeck)
			{
				deck = DeckGroupListData.GetDeckListByAttribute(DeckAttributeType.DefaultDeck, Format.All).FirstOrDefault(deckData =>
				{
					return deckData.GetDeckID() == lastDeckId;
				});
			}
			else
			{
				deck = GetDeckByDeckId(lastDeckId);
			}

            // SelectedDeck is assigned even when deck is null, which clears any earlier choice;
            // SetDeckData and its send run only for a found deck.
            RoomBase.ConnectController.OwnCtrl.Target.SelectedDeck = deck;
            if (deck != null)
            {
                SetDeckData(deck);
            }
		}
	}
}
