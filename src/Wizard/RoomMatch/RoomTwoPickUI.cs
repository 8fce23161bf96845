/*
 * Runs the two-pick room screen for the local player and the opponent, on top of the shared
 * two-pick room logic. It creates both player panels and restores a draft after a reconnect. It
 * also keeps the deck-create and deck-recreate buttons in step with opponent presence, readiness
 * and battle results. Recovery runs after the base recovery and takes one of three paths: back to
 * class select, resume card picking with the cards already picked, or rebuild a finished deck and
 * select it. Every UI refresh passes through UpdateUIBody, which updates both panels and then
 * re-evaluates the deck-create button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;

namespace Wizard.RoomMatch{
	public class RoomTwoPickUI : RoomTwoPickUICommon
	{
		/// <summary>
		/// Deck-create button, set by UpdatePickStartButton and enabled only while an opponent is
		/// in the room.
		/// </summary>
		[SerializeField] private GameObject _twoPickDeckCreate;
		/// <summary>
		/// Button that rebuilds the deck after a battle; clicking it opens the shared confirmation
		/// dialog.
		/// </summary>
		[SerializeField] private GameObject _twoPickDeckReCreate;
		[SerializeField] private GameObject _twoPickPlayerPrefab;
		[SerializeField] private GameObject _twoPickEnemyPrefab;
		RoomTwoPickPlayerDisplay _playerDisplay;
		RoomTwoPickPlayerDisplay _enemyDisplay;

		protected override void CreateDisplayPrefabInstance ()
		{
			_playerDisplay = CreateDisplayPrefab( _twoPickPlayerPrefab ).GetComponent<RoomTwoPickPlayerDisplay>();
			_enemyDisplay = CreateDisplayPrefab ( _twoPickEnemyPrefab ).GetComponent<RoomTwoPickPlayerDisplay>();
			// Stored in the base fields so shared room code can refresh both panels without
			// knowing the two-pick display type.
			_roomDisplayBasePlayer = _playerDisplay;
			_roomDisplayBaseEnemy = _enemyDisplay;

			var player_player = RoomBase.ConnectController.OwnCtrl.Target;
			var player_enemy  = RoomBase.ConnectController.OppoCtrl.Target;
			_playerDisplay.Initialize ( this, player_player );
			_enemyDisplay.Initialize  ( this, player_enemy  );

			// Registered once, when the panels are created; adding the handler again would open
			// the dialog twice per click.
			UIEventListener.Get(_twoPickDeckReCreate).onClick += OnClickDeckReCreateButton;
		}

		protected override IEnumerator RecoveryRoom()
		{
			// The base recovery finishes before any two-pick state is restored from RecoveryTask.
			yield return base.RecoveryRoom();

			//リカバリ対象がなければ帰る
			if ( RecoveryTask.CandidateClass == null && RecoveryTask.CandidateChaos == null )
				yield break;

			//リカバリのための必要データ再取得
			Data.TwoPickInfo.classInfo = RecoveryTask.CandidateClass;
			// Class candidates are copied even when null, but chaos candidates are copied only
			// when present.
			if (RecoveryTask.CandidateChaos != null)
			{ 
				Data.RoomTwoPickInfo.CandidateChaos = RecoveryTask.CandidateChaos;
			}
			
			//デッキ作成開始シーンから
			if ((RoomBase.ConnectController.IsChaosFormat && RecoveryTask.CandidateChaos.SelectedChaosId == 0) ||
				(!RoomBase.ConnectController.IsChaosFormat && RecoveryTask.CandidateClass.selectedClassId == 0))
			{
				// A selected id of 0 counts as no pick yet, so the draft restarts at class select
				// and nothing else is restored.
				_roomTwoPickUI.MoveFromRoomToClassSelect ( RecoveryTask );
				yield break;
			}


			//デッキが保存されているならデッキに必要情報を入れる
			if( RecoveryTask.TwoPickSelectedDeck != null )
			{
				Data.RoomTwoPickInfo.deckData = RecoveryTask.TwoPickSelectedDeck;

				// Fewer cards than TWO_PICK_MAX means the draft stopped part way; for example, 10
				// saved cards below the max resumes card selection and reloads those 10 cards.
				if ( RecoveryTask.TwoPickSelectedDeck.cardIds.Length < FormatBehaviorManager.TWO_PICK_MAX )
				{
					Data.RoomTwoPickInfo.candidateCardInfo = RecoveryTask.CandidateCardInfo;

					_roomTwoPickUI.MoveFromRoomToCardSelect ( RecoveryTask.TwoPickSelectedDeck.classId );
					if ( RecoveryTask.TwoPickSelectedDeck.cardIds.Length > 0 )
					{
						var cardIds = new List<int> ( );
						cardIds.AddRange ( RecoveryTask.TwoPickSelectedDeck.cardIds );
						_roomTwoPickUI.CardLoad ( cardIds );
					}
				}
				else
				{
					//デッキをセットする
					Wizard.Scripts.Network.Data.TableData.Arena.TwoPick.Deck data = RecoveryTask.TwoPickSelectedDeck;
					// A complete deck is rebuilt as DeckData and selected through SetDeckData,
					// which clears the opponent's recreate flag.
					var deck = new DeckData(Format.Max, DeckAttributeType.Invalid);
					var cardIds = new List<int>();
					cardIds.AddRange(data.cardIds);

					deck.SetDeckClassID(data.classId);
					deck.SetCardIdList(cardIds);
					SetDeckData(deck);

					if ( RecoveryTask.IsTwoPickFinishBattle )
					{
						// This runs after SetDeckData, so the opponent flag it sets to true is not
						// overwritten.
						SetTwoPickDeckReCreateButtonVisible ( true );
						RoomBase.ConnectController.OppoCtrl.Target.IsTwoPickDeckCreateEnable = true;
					}

					//デッキデータを最終確認用として相手に送る
					if ( RoomBase.ConnectController.BattleParameterInstance.BattleType == NetworkDefine.ServerBattleType.RoomTwoPick )
						SendDeckNotify ( deck );
				}
			}

			//相手のデッキ情報を復帰する
			if ( RecoveryTask.IsEnableOpponentInfo )
			{
				// Restores how many cards the opponent had picked, shown on the enemy panel.
				RoomBase.ConnectController.OppoCtrl.Target.DeckCreateNumber = RecoveryTask.OpponentCardCount;
			}
		}


		/// <summary>
		/// In two-pick rooms, opponent presence enables the deck-create button, and losing the
		/// opponent hides the recreate button.
		/// </summary>
		protected override void OnChangeExistOpponent ( bool exist, bool beforeValue )
		{
			base.OnChangeExistOpponent( exist, beforeValue );

			if ( RoomBase.ConnectController.IsTwoPick )
			{
				if ( _twoPickDeckCreate != null )
				{
					SetButtonEnable( _twoPickDeckCreate, exist );
				}

				if (exist == false)
				{
					_twoPickDeckReCreate.gameObject.SetActive(false);
				}
			}
		}
			

		protected override void OnPlayerEventOpponentExit ()
		{
			base.OnPlayerEventOpponentExit();

			if (_roomTwoPickUI != null)
			{
				_roomTwoPickUI.OnEnemyExitRoom();
			}
			
			SetTwoPickDeckReCreateButtonVisible(false);
		}

		/// <summary>
		/// Sets the two-pick format icon and the chaos deck name, restores the last deck, and
		/// decides whether rebuilding is offered.
		/// </summary>
		protected override void OnSetupFinish( bool isBattleEnd )
		{
            base.OnSetupFinish(isBattleEnd);

            if (BattleParameterInstance.IsDisplayTwoPickIcon)
            {
                UICardListInstance.SetFormatIcon("icon_2pick");

                if (RoomBase.ConnectController.IsChaosFormat)
                {
                    int SelectedChaosId = Data.RoomTwoPickInfo.CandidateChaos.SelectedChaosId;
                    // A chaos id of 0 means no chaos deck was picked, so the deck name label is
                    // left unchanged.
                    if (SelectedChaosId != 0)
                    {
                        string deckName = ChaosUtil.GetDeckName(
                            SelectedChaosId,
                            Data.MyPageNotifications.data.RoomRule.RoomChaosNum);
                        UICardListInstance.SetChaosDeckName(deckName);
                    }
                }
            }
            else
            {
                UICardListInstance.SetFormatIcon(string.Empty);
            }

            //デッキ名の位置をずらす
            UICardListInstance.SetLabelPositionToNoDeckName();

			// The last deck is restored only when saved opponent data exists.
			if ( RoomBase._saveOpponentData != null )
				SetLastUseDeck ( isBattleEnd );

			_enemyDisplay.SetDeckCreateNumberDisp( true );

			// After a battle, the recreate button appears only once matching has finished; a
			// recovered room always shows it.
			if (isBattleEnd || IsRecoveryRoom)
			{
				var needsDeckCreateComplete =
					RoomBase.IsMatchingFinish ||
					IsRecoveryRoom;
				
				if ( needsDeckCreateComplete )
				{
					SetTwoPickDeckReCreateButtonVisible(true);
					RoomBase.ConnectController.OppoCtrl.Target.IsTwoPickDeckCreateEnable = true;
				}
			}
			
			if (_twoPickWatchUI != null)
			{
				_twoPickWatchUI.OnRoomUISetupFinish();
			}
		}

		public void SetDeckCreateNumberDisp( bool isDisp )
		{
			_enemyDisplay.SetDeckCreateNumberDisp( isDisp );
		}

		/// <summary>
		/// After a RoomTwoPick battle, an owner who has picked at least one card sends the deck
		/// again for watchers.
		/// </summary>
		protected override void SetupFinishAfterNodeParse( bool isBattleEnd )
		{
			base.SetupFinishAfterNodeParse( isBattleEnd );

			if ( isBattleEnd )
			{
				var owner = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;
				if ( owner != null && RoomBase.ConnectController.BattleParameterInstance.BattleType == NetworkDefine.ServerBattleType.RoomTwoPick && owner.Target != null && owner.Target.DeckCreateNumber > 0 )
				{
					SendDeckNotify( GetDeckData() );
				}
			}
		}

		protected override void UpdateUIBody()
		{
			base.UpdateUIBody();
			
			var player_player = RoomBase.ConnectController.OwnCtrl.Target;
			var player_enemy  = RoomBase.ConnectController.OppoCtrl.Target;
			_playerDisplay.UpdateUI ( player_player );

			// The enemy panel is not refreshed while the opponent slot is in a friend-invite
			// state.
			if ( !player_enemy.IsFriendInviting )
			{
				_enemyDisplay.UpdateUI ( player_enemy );
			}

			//デッキクリエイトボタンの表示
			UpdatePickStartButton();
		}
		
		/// <summary>
		/// Checks in order: watchers never see the button. Otherwise it is hidden and un-greyed
		/// first. It is then shown greyed with no valid opponent, or shown active when no deck is
		/// selected and rebuilding is not enabled, and stays hidden in every other case.
		/// </summary>
		void UpdatePickStartButton()
		{
			if ( this.OwnRole == RoomConnectController.PositionMode.WATCHER )
			{
				_twoPickDeckCreate.SetActive ( false );
				return;
			}

			_twoPickDeckCreate.SetActive         ( false );
			UIManager.SetObjectToGrey ( _twoPickDeckCreate, false );

			var ownPlayer = RoomBase.ConnectController.OwnCtrl.Target;
			var otherPlayer = RoomBase.ConnectController.OppoCtrl.Target;
			if ( !otherPlayer.IsValid )
			{
				_twoPickDeckCreate.SetActive ( true );
				UIManager.SetObjectToGrey     ( _twoPickDeckCreate, true  );
			}
			else if ( ownPlayer.SelectedDeck == null && !ownPlayer.IsTwoPickDeckCreateEnable )
			{
				_twoPickDeckCreate.SetActive ( true );
			}
		}

		protected override IEnumerator SetupOnlyReturnRoom( bool isBattleEnd )
		{
			// The last deck is set before the base setup coroutine runs.
			SetLastUseDeck( isBattleEnd );

			yield return base.SetupOnlyReturnRoom( isBattleEnd ); 
		}

		protected override void SetLastUseDeck( bool isBattleEnd )
		{
			base.SetLastUseDeck( isBattleEnd );
		}
		protected override void OnPlayerEventOpponentSelectDeckOpen ()
		{
			base.OnPlayerEventOpponentSelectDeckOpen ();

			// Refreshes the whole room UI so the deck-create button reacts when the opponent opens
			// deck selection.
			UpdateUI ();
		}

		protected override void OnChangeReady ( bool ready )
		{
			base.OnChangeReady ( ready );

			// Greys the recreate button while the player is ready.
			SetTwoPickDeckReCreateButtonToGrey( ready );
		}
		
		protected override void SetTwoPickDeckReCreateButtonVisible(bool visible)
		{
			_twoPickDeckReCreate.gameObject.SetActive(visible);
		}
		
		private void SetTwoPickDeckReCreateButtonToGrey(bool isGrey)
		{
			// Greying applies only to RoomTwoPick battles or the Cube format.
			if ( RoomBase.ConnectController.BattleParameterInstance.BattleType == NetworkDefine.ServerBattleType.RoomTwoPick ||
				RoomBase.ConnectController.BattleParameterInstance.TwoPickFormat == TwoPickFormat.Cube )
			{
				UIManager.SetObjectToGrey ( _twoPickDeckReCreate.gameObject, isGrey );
			}
		}

		private void OnClickDeckReCreateButton(GameObject obj)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE , false );
			DeckCreateCheckDialog();
		}
	}
}
