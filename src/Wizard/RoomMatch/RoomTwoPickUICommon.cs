/*
 * Holds the two-pick room behaviour shared by player and watcher screens. It links the draft panel
 * and the watch panel to room events, and decides when the ready button is enabled. It builds
 * DeckData from the draft state in Data.RoomTwoPickInfo and resends draft commands after a
 * reconnect. GetDeckData and the SelectedDeckCustomize hook fill in name, skin, id and sleeve from
 * the same draft data; in chaos format the name comes from the chaos id and the skin from the
 * selected character. SetDeckData selects a deck and clears the opponent's recreate flag, and the
 * recreate dialog resets the pick count, emits a retry and returns to class select.
 */
using Wizard.Scripts.DeckStorage.Storage;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using UnityEngine;

namespace Wizard.RoomMatch
{
    public abstract class RoomTwoPickUICommon : RoomSingleDeckUIBase
    {
        /// <summary>
        /// Draft panel; every call on it is guarded against null, so screens without it still work.
        /// </summary>
        [SerializeField] protected RoomTwoPickDeckSelect _roomTwoPickUI;
        /// <summary>
        /// Watch panel; it is only driven when this client is watching.
        /// </summary>
        [SerializeField] protected TwoPickWatch _twoPickWatchUI;

        public RoomTwoPickDeckSelect RoomTwoPickDeckSelect
        {
            get { return _roomTwoPickUI; }
        }

        public override void Initialize()
        {
            base.Initialize();
            if (RoomBase.ConnectController.IsWatch)
            {
                // Watchers start the watch state coroutine on this component when the room
                // initialises.
                StartCoroutine(_twoPickWatchUI.WatchState());
            }
        }

        void UpdateReadyButtonEnable()
        {
            // Fighting is allowed only with a valid opponent, while not yet ready, and with a deck
            // selected.
            var enable =
                RoomBase.ConnectController.OppoCtrl.Target.IsValid &&
                !IsReady &&
                RoomBase.ConnectController.OwnCtrl.Target.SelectedDeck != null;
            
            ReadyButtonEnable = enable;
        }

        protected override void UpdateUIBody()
        {
            base.UpdateUIBody();

            var player_player = RoomBase.ConnectController.OwnCtrl.Target;
            var player_enemy  = RoomBase.ConnectController.OppoCtrl.Target;

            //戦うボタンを活性に変更
            UpdateReadyButtonEnable();
        }

        protected override void OnSetupFinish( bool isBattleEnd )
        {
            base.OnSetupFinish( isBattleEnd );

            // The battle type and two-pick format are copied to the data manager on every setup,
            // not only after battles.
            GameMgr.GetIns().GetDataMgr().m_BattleType = RoomConnectController.RoomRuleToBattleType ( RoomBase.ConnectController.BattleParameterInstance );
            GameMgr.GetIns().GetDataMgr().TwoPickFormat = BattleParameterInstance.TwoPickFormat;
			
			// After a battle, the player's pick count is set to the maximum so the deck counts as
			// complete; watchers skip this.
			if ( isBattleEnd && !RoomBase.ConnectController.IsWatch )
                SetDeckCreateNumber(FormatBehaviorManager.TWO_PICK_MAX);
        }

        protected override void CreateDisplayPrefabInstance ()
        {
        }

        /// <summary>
        /// Sends the deck through the player's own controller so that watchers can see it.
        /// </summary>
        protected void SendDeckNotify( DeckData deck )
        {
            (RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn).SendDeckInfoForWatch( deck );
        }

        protected override void OnPlayerEventOpponentEnterRoom()
        {
            base.OnPlayerEventOpponentEnterRoom();
        }

        protected override void OnChangeExistOpponent( bool exist, bool beforeValue )
        {
            base.OnChangeExistOpponent( exist, beforeValue );
            var playerCtrl = RoomBase.ConnectController.OwnCtrl;
            // Any change in opponent presence clears the selected deck, so a deck has to be
            // selected again.
            playerCtrl.Target.SelectedDeck = null;
        }

        protected override void OnPlayerEventOwnKick()
        {
            base.OnPlayerEventOwnKick();

			// Being kicked also tells the draft panel that the enemy left.
			if (_roomTwoPickUI != null)
			{
				_roomTwoPickUI.OnEnemyExitRoom();
			}
        }

        protected override void OnCloseRoom()
        {
            base.OnCloseRoom();

			if (_roomTwoPickUI != null)
			{
				_roomTwoPickUI.OnMyExitRoom();
			}
           
        }

        public override void SetOpponentAliveCheckDisp( bool disp )
        {
            base.SetOpponentAliveCheckDisp( disp );

            if( _roomTwoPickUI != null )
            {
                _roomTwoPickUI.SetAliveCheck( RoomTwoPickDeckSelect.ePlayer.Enemy, disp );
            }
        }

        public override void DisconnectForceExitRoom()
        {
            base.DisconnectForceExitRoom();

            if( _roomTwoPickUI != null )
            {
                _roomTwoPickUI.OnMyExitRoom();
            }
        }

        public override void SetPlayerAliveCheckDisp( bool disp )
        {
            base.SetPlayerAliveCheckDisp( disp );

            if( _roomTwoPickUI != null )
            {
                _roomTwoPickUI.SetAliveCheck( RoomTwoPickDeckSelect.ePlayer.Mine, disp );
            }
        }

        public void SetDeckCreateNumber( int inNumber )
        {
            RoomBase.ConnectController.OwnCtrl.Target.DeckCreateNumber = inNumber;
        }

        /// <summary>
        /// Only the room owner resends. It compares how far the opponent got (ReceiveScene) with
        /// the saved progress and sends the next missing command.
        /// </summary>
        protected override void RecoveryEndToEmitData()
        {
            base.RecoveryEndToEmitData();

            //リカバリ対象がなければ帰る
            if ( RecoveryTask == null || (RecoveryTask.CandidateClass == null && RecoveryTask.CandidateChaos == null) || !RoomBase.ConnectController.OwnCtrl.Target.IsOwner )
                return;

            var playerCtrlOpponent_Recovery = RoomBase.ConnectController.OppoCtrl as PlayerControllerForOpponent;
            var playerCtrlOwn_Recovery = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;

            //復帰コマンド送信の必要な場合のみ処理
            if (RecoveryTask.CandidateClass != null)
            {
                // NOT_RECEIVE with no class chosen resends the start of deck creation with the
                // three candidate classes. RECEIVE_BEGIN_CREATE_DECK with a chosen class resends
                // the class pick with its candidate cards. Other scenes send nothing here.
                switch ( playerCtrlOpponent_Recovery.RecoveryReSendCheckDataInstance.ReceiveScene )
                {
                case PlayerControllerForOpponent.RecoveryReSendCheckData.RECEIVE_SCENE.NOT_RECEIVE:
                    if ( RecoveryTask.CandidateClass.selectedClassId == 0 )
                    {
                        //デッキ作成開始コマンド
                        int[] aiArg = { RecoveryTask.CandidateClass.classId1, RecoveryTask.CandidateClass.classId2, RecoveryTask.CandidateClass.classId3 };
                        playerCtrlOwn_Recovery.Emit2PickBeginDeckCreate( aiArg );
                    }
                    break;
                case PlayerControllerForOpponent.RecoveryReSendCheckData.RECEIVE_SCENE.RECEIVE_BEGIN_CREATE_DECK:
                    if ( RecoveryTask.CandidateClass.selectedClassId != 0 )
                    {
                        //クラス選択コマンド
                        playerCtrlOwn_Recovery.Emit2PickSelectClass ( RecoveryTask.CandidateClass.selectedClassId, RecoveryTask.CandidateCardInfo.candidateCards );
                    }
                    break;
                default:
                    break;
                }
            }
            else if (RecoveryTask.CandidateChaos != null)
            {
                //混沌 クラス情報の取得
                Data.RoomTwoPickInfo.CandidateChaos = RecoveryTask.CandidateChaos;

                switch (playerCtrlOpponent_Recovery.RecoveryReSendCheckDataInstance.ReceiveScene)
                {
                    case PlayerControllerForOpponent.RecoveryReSendCheckData.RECEIVE_SCENE.NOT_RECEIVE:
                        if (RecoveryTask.CandidateChaos.SelectedClassId == 0)
                        {
                            //デッキ作成開始コマンド
                            int[] aiArg = { RecoveryTask.CandidateChaos.CharaData[0].ClassId, RecoveryTask.CandidateChaos.CharaData[1].ClassId, RecoveryTask.CandidateChaos.CharaData[2].ClassId };
                            playerCtrlOwn_Recovery.Emit2PickBeginDeckCreate(aiArg);
                        }
                        break;
                    case PlayerControllerForOpponent.RecoveryReSendCheckData.RECEIVE_SCENE.RECEIVE_BEGIN_CREATE_DECK:
                        if (RecoveryTask.CandidateChaos.SelectedClassId != 0)
                        {
                            //クラス選択コマンド
                            playerCtrlOwn_Recovery.Emit2PickSelectClass(RecoveryTask.CandidateChaos.SelectedClassId, RecoveryTask.CandidateCardInfo.candidateCards);
                        }
                        break;
                    default:
                        break;
                }
            }
            

            //カード選択の復帰
            if ( playerCtrlOpponent_Recovery.RecoveryReSendCheckDataInstance.ReceiveScene == PlayerControllerForOpponent.RecoveryReSendCheckData.RECEIVE_SCENE.RECEIVE_SELECT_CLASS
                 && RecoveryTask.TwoPickSelectedDeck.cardIds.Length > playerCtrlOpponent_Recovery.RecoveryReSendCheckDataInstance.ReceiveSelectCardNum * 2 )
            {
                playerCtrlOwn_Recovery.Emit2PickSelectCard( RecoveryTask.CandidateCardInfo.candidateCards );
            }
        }

        /// <summary>
        /// Builds a fresh deck from the draft data instead of the currently selected deck.
        /// </summary>
        public DeckData GetDeckData()
        {
            var deck = new DeckData(Format.Max, DeckAttributeType.Invalid);
            int classId = Data.RoomTwoPickInfo.deckData.classId;
            string deckName;
            // Uses the chaos deck name only when a chaos id is chosen; otherwise it uses the class
            // name, also in chaos format before a pick.
            deckName = RoomBase.ConnectController.IsChaosFormat && Data.RoomTwoPickInfo.CandidateChaos.SelectedChaosId > 0
                ? ChaosUtil.GetDeckName(Data.RoomTwoPickInfo.CandidateChaos.SelectedChaosId, Data.MyPageNotifications.data.RoomRule.RoomChaosNum)
                //不戦勝考慮
                : GameMgr.GetIns().GetDataMgr().GetClanNameByKey(classId);
            // Chaos format always takes its skin from the selected character, even when no chaos
            // id is chosen yet.
            int skinId = RoomBase.ConnectController.IsChaosFormat
                ? Data.RoomTwoPickInfo.CandidateChaos.SelectedCharaId
                : Data.RoomTwoPickInfo.deckData.skinId;
            // Side effect: the data manager's battle type and format are updated on every call.
            GameMgr.GetIns().GetDataMgr().m_BattleType = RoomConnectController.RoomRuleToBattleType ( RoomBase.ConnectController.BattleParameterInstance );
            GameMgr.GetIns().GetDataMgr().TwoPickFormat = BattleParameterInstance.TwoPickFormat;
            // スキン関連
            deck.SetSkinId(skinId);
            deck.SetDeckID(Data.RoomTwoPickInfo.deckData.entryId);
            deck.SetDeckClassID(classId);
            deck.SetDeckSleeveID(SelfSleeveIdForTwoPick);
            deck.SetDeckName(deckName);
            // Copies the card ids into a new list so the deck does not share the draft array.
            deck.SetCardIdList( new System.Collections.Generic.List<int>( Data.RoomTwoPickInfo.deckData.cardIds ) );
            return deck;
        }

        /// <summary>
        /// Selecting a deck clears the trial-deck flag and stores the deck where later setups can
        /// restore it.
        /// </summary>
        public virtual void SetDeckData(DeckData deck)
        {
            DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();

            PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.LAST_BATTLE_IS_TRIALDECK, false);

            // Watchers do not save a last-selected deck, but backdraft stores the deck even while
            // watching.
            if ( !RoomBase.ConnectController.IsWatch )
            {
                DeckListUtility.DataMgrSaveLastSelectDeckData(deck);
                dataMgr._roomTwoPickDeckData = deck;
            }

            if ( RoomBase.ConnectController.BattleParameterInstance.IsBackDraft )
            {
                dataMgr._roomTwoPickDeckData = deck;
            }

            RoomBase.ConnectController.OwnCtrl.Target.SelectedDeck = deck;
            // The opponent's recreate permission is cleared whenever a deck is set.
            RoomBase.ConnectController.OppoCtrl.Target.IsTwoPickDeckCreateEnable = false;
        }

        /// <summary>
        /// Backdraft keeps its deck elsewhere, so nothing is restored; otherwise the deck stored by
        /// SetDeckData is selected again.
        /// </summary>
        protected virtual void SetLastUseDeck( bool isBattleEnd )
        {
            if ( RoomBase.ConnectController.BattleParameterInstance.IsBackDraft )
            {
                return;
            }

            SetDeckData ( GameMgr.GetIns().GetDataMgr()._roomTwoPickDeckData );
        }

        public virtual void Set2PickWatchDeckButton(bool isVisible)
        {
            if ( RoomBase.ConnectController.IsWatch )
            {
                if ( isVisible )
                {
                    // A watcher's selected deck is rebuilt from draft data only when the button
                    // becomes visible.
                    RoomBase.ConnectController.OwnCtrl.Target.SelectedDeck = GetDeckData();
                }

                UpdateUI();
            }
        }

        public void On2PickDeckSelectComplete()
        {
            UpdateUI();
        }

        protected virtual void SetTwoPickDeckReCreateButtonVisible(bool visible)
        {
        }

        public void DeckCreateCheckDialog()
        {
            string messageText = Data.SystemText.Get ( "RoomBattle_0055" );
            // Backdraft swaps in its own message; the title depends on the format pair.
            if ( RoomBase.ConnectController.BattleParameterInstance.IsBackDraft )
            {
                messageText = Data.SystemText.Get ( "RoomBattle_0092" );
            }
            
            string titleText;
            switch (RoomBase.ConnectController.BattleParameterInstance.TwoPickFormat)
            {
                case TwoPickFormat.Cube:
                case TwoPickFormat.BackdraftCube:
                {
                    titleText = Data.SystemText.Get("RoomBattle_0220");
                    break;
                }
                case TwoPickFormat.Chaos:
                case TwoPickFormat.BackdraftChaos:
                {
                    titleText = Data.SystemText.Get("RoomBattle_0219");
                    break;
                }
                default:
                {
                    titleText = Data.SystemText.Get("RoomBattle_0052");
                    break;
                }
            }

            var dialog = CreateDialog(titleText, messageText, null);

            dialog.SetButtonLayout (DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetButtonText ( Data.SystemText.Get ( "RoomBattle_0097" )/* OK!! */, null, null );
            // Resets the pick count before emitting the retry, closes deck selection, restarts
            // class select with no recovery task, then hides the recreate button.
            dialog.onPushButton1 = () => //OKボタン
            {
                var playerCtrlOwn = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;

                playerCtrlOwn.Target.DeckCreateNumber = 0;
                playerCtrlOwn.EmitRetry2PickDeckCreate();

                RoomBase.ConnectController.OwnCtrl.SelectDeckClose();

				if (RoomTwoPickDeckSelect != null)
				{
					RoomTwoPickDeckSelect.MoveFromRoomToClassSelect ( null );
				}

                SetTwoPickDeckReCreateButtonVisible(false);
            };
        }

        protected override void AttachPlayerEvent()
        {
            base.AttachPlayerEvent();

            // Fills a selected deck the same way as GetDeckData, but keeps the deck's own cards
            // and class and does not touch the battle type.
            RoomBase.ConnectController.OwnCtrl.Target.SelectedDeckCustomize = deck =>
            {
                int classId = Data.RoomTwoPickInfo.deckData.classId;
                string deckName;
                deckName = RoomBase.ConnectController.IsChaosFormat && Data.RoomTwoPickInfo.CandidateChaos.SelectedChaosId > 0
                    ? ChaosUtil.GetDeckName(Data.RoomTwoPickInfo.CandidateChaos.SelectedChaosId, Data.MyPageNotifications.data.RoomRule.RoomChaosNum)
                    //不戦勝考慮
                    : GameMgr.GetIns().GetDataMgr().GetClanNameByKey(classId);
                int skinId = RoomBase.ConnectController.IsChaosFormat
                    ? Data.RoomTwoPickInfo.CandidateChaos.SelectedCharaId
                    : Data.RoomTwoPickInfo.deckData.skinId;

                // スキン関連
                deck.SetSkinId(skinId);
                deck.SetDeckID(Data.RoomTwoPickInfo.deckData.entryId);
                deck.SetDeckSleeveID(SelfSleeveIdForTwoPick);
                deck.SetDeckName(deckName);

                return deck;
            };
        }
    }
}
