/*
 * Rebuilds an interrupted network battle from the shared recovery info in Data.BattleRecoveryInfo.
 * The constructor picks a matching object by battle type (room variants go through ResetRoomInfo),
 * connects the node checker, and then waits frame by frame for the realtime agent to exist. Once
 * the agent exists, SetupRecoveryData copies player, opponent and deck data into GameMgr and
 * DataMgr, starts recovery on the agent, and runs coroutines that wait for the socket to open and
 * for the battle scene to load. After that the scene switches, and when the opening starts a
 * RecoveryDataHandler is built with this controller's events. Coroutines are tracked so that a
 * connection error can stop them before the error dialog leads to a software reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
// using CardTextResource;  (no such namespace; nothing here used it)
using Cute;
using UnityEngine;
using Wizard.RoomMatch;
using Wizard.Scripts.Network;
// using Wizard.Scripts.Network.Api.NetworkBattle.Recovery;  (no such namespace; nothing here used it)
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;

namespace Wizard.Battle.Recovery {
    /// <summary>
    /// All work starts from the constructor, so creating an instance at once starts the node
    /// connection and the waiting coroutine.
    /// </summary>
    public class RecoveryController
    {
        /// <summary>
        /// Null until RecoveryEndToChangeBattleScene runs; it is filled with an "as" cast, so it
        /// stays null if the current battle manager is not a NetworkBattleManagerBase.
        /// </summary>
        private NetworkBattleManagerBase _networkBattleMgr;

        /// <summary>
        /// Stays null until the battle opening fires; it is created inside the OnStartOpening
        /// handler registered in RecoveryEndToChangeBattleScene.
        /// </summary>
        public RecoveryDataHandler RecoveryDataHandlerInstance
        {
            get;
            private set;
        }

        /// <summary>
        /// The handler receives the delegate value held at the moment the opening fires, and
        /// delegates are immutable, so subscribers added after that moment are not called by it.
        /// </summary>
        public event Action OnFinishRecoveringData;

        public event Action OnFinishRecoveryLogSync;

        /// <summary>
        /// Reads the shared recovery info directly; it does not depend on any state of this
        /// controller.
        /// </summary>
        public bool IsMariganFinished => Data.BattleRecoveryInfo.IsMulliganEnd;

        /// <summary>
        /// AIの場合ここにSetupInfoが入る
        /// </summary>
        public RecoveryOperationInfo AIBattleRecoveryData
        {
            // Read only when GameMgr reports an AI network battle; OnRecoveryReady then
            // dereferences its SetupInfo directly, so an AI recovery needs this value passed to
            // the constructor.
            get;
            private set;
        }

        /// <summary>
        /// Holds the two coroutines started in SetupRecoveryData so ReturnTitle can stop them; the
        /// agent-wait coroutine started in the constructor is not added here.
        /// </summary>
        private readonly List<Coroutine> _recoveryCoroutineList = new List<Coroutine>();

        /// <summary>
        /// Chosen by battle type in the constructor and used by ConnectNode, the offline update
        /// loop, FirstSetting and GotoBattle, so the battle type must be one of the cases in the
        /// constructor's switch.
        /// </summary>
        private Matching _matchingInstance;

        public RecoveryController(RecoveryOperationInfo aiBattleRecoveryData = null)
        {
            AIBattleRecoveryData = aiBattleRecoveryData;

            // When the current format is Format.Max and the data manager says to show the
            // high-rank format, the rank texture is loaded for PlayerStaticData.HighRankFormat()
            // instead.
            var format = Data.CurrentFormat;
            if (format == Format.Max && GameMgr.GetIns().GetDataMgr().IsDipslayHighRankFormat())
            {
                format = PlayerStaticData.HighRankFormat();
            }

            PlayerStaticData.LoadUserRankTexture(format);
            // Room variants do not create a matching class here; ResetRoomInfo builds a
            // Matching_Room. RoomBattle forces Bo1 with no two-pick format, RoomTwoPick takes both
            // rule and two-pick format from the recovered parameters, and TwoPickBackdraft forces
            // Bo1 but keeps the recovered two-pick format.
            switch (GameMgr.GetIns().GetDataMgr().m_BattleType)
            {
                case (DataMgr.BattleType.FreeBattle):
                    _matchingInstance = new Matching_Free();
                    break;
                case (DataMgr.BattleType.RankBattle):
                    _matchingInstance = new Matching_RankMatch();
                    break;
                case (DataMgr.BattleType.ColosseumNormal):
                case (DataMgr.BattleType.ColosseumTwoPick):
                case (DataMgr.BattleType.ColosseumHof):
                case (DataMgr.BattleType.ColosseumWindFall):
                    _matchingInstance = new Matching_Colosseum();
                    break;
                case (DataMgr.BattleType.CompetitionNormal):
                case (DataMgr.BattleType.CompetitionTwoPick):
                    _matchingInstance = new Matching_Competition();
                    break;

                case (DataMgr.BattleType.RoomBattle):
                    ResetRoomInfo(NetworkDefine.ServerBattleType.OpenRoom, Data.BattleRecoveryInfo, RoomConnectController.BattleRule.Bo1, Format.Max, TwoPickFormat.None, false);
                    break;
                case (DataMgr.BattleType.RoomTwoPick):
                    ResetRoomInfo(NetworkDefine.ServerBattleType.RoomTwoPick, Data.BattleRecoveryInfo, Data.BattleRecoveryInfo.BattleParameterInstance.Rule, Format.Max, Data.BattleRecoveryInfo.BattleParameterInstance.TwoPickFormat, false);
                    break;
                case (DataMgr.BattleType.TwoPickBackdraft):
                    ResetRoomInfo(NetworkDefine.ServerBattleType.RoomTwoPick, Data.BattleRecoveryInfo, RoomConnectController.BattleRule.Bo1, Format.Max, Data.BattleRecoveryInfo.BattleParameterInstance.TwoPickFormat, false);
                    break;
                case (DataMgr.BattleType.TwoPick):
                    _matchingInstance = new Matching_TwoPick();
                    break;
                case (DataMgr.BattleType.Sealed):
                    _matchingInstance = new Matching_Sealed();
                    break;
            }

            // Must come after the switch, because it reads the connect checker from the matching
            // object chosen there.
            ConnectNode();

            // NOTE: ToolboxGame.RealTimeNetworkAgent これがnullだとマッチング処理が動かない
            UIManager.GetInstance().StartCoroutine(WaitRealtimeObjectCreateToSetupRecoveryData());
        }

        private void ResetRoomInfo(
            NetworkDefine.ServerBattleType battleType, BattleRecoveryInfo battleRecoveryInfo,
            RoomConnectController.BattleRule roomRule, Format format,
            TwoPickFormat deckFormatType, bool isOpenDeckRule)
        {
            // The convention and gathering flags come from the passed info, while the opponent
            // display data below reads Data.BattleRecoveryInfo directly; every caller passes that
            // same object, so the two sources agree.
            _matchingInstance = new Matching_Room(battleRecoveryInfo._isConventionRoom, battleRecoveryInfo.IsGatheringRoom);
            ((Matching_Room)_matchingInstance).SetBattleParameter(
                new BattleParameter(
                    battleType, format, deckFormatType,
                    roomRule, isOpenDeckRule
                )
            );
            // Stores the opponent's display values in RoomBase; RecoveryReturnScene clears them
            // again with ResetOpponentData when the matching object is a Matching_Room.
            RoomBase.SettingOpponentDispData(
                !Data.BattleRecoveryInfo.is_owner, Data.BattleRecoveryInfo.opponent_name,
                Data.BattleRecoveryInfo.opponent_emblem_id, Data.BattleRecoveryInfo.opponent_degree_id,
                Data.BattleRecoveryInfo.opponent_country_code, Data.BattleRecoveryInfo.opponent_rank,
                Data.BattleRecoveryInfo.IsOpponentOfficialUser, Data.BattleRecoveryInfo.OpponentHighFormatRank);
        }

        private IEnumerator WaitRealtimeObjectCreateToSetupRecoveryData()
        {
            while (ToolboxGame.RealTimeNetworkAgent == null)
            {
                // While the agent is missing, the matching object's offline matching is advanced
                // once per frame.
                _matchingInstance.UpdateOffLineMatching();
                yield return null;
            }

            // 待機を抜けたらRealtimeに接続するから、
            // 先にマッチング中のコネクトオンリー チェック処理を抜けさせる
            ToolboxGame.RealTimeNetworkAgent.IsNotPlayReceivingData = true;
            // Runs once, on the first frame the agent exists, after the flag above has been set.
            SetupRecoveryData();
        }

        private void SetupRecoveryData()
        {
            // Parsing must come first: it stores both decks on the network user info, and
            // OnRecoveryReady reads them back for non-AI battles.
            ParseRecoveryData();
            OnRecoveryReady();
            // ここaiかそうでないかで分岐
            bool isAI = GameMgr.GetIns().IsAINetwork;

            // Recovery starts with the battle id and both sequence numbers from the recovery info
            // for AI and non-AI battles alike; only the explicit RecoveryStart message below is
            // skipped for AI.
            ToolboxGame.RealTimeNetworkAgent.StartRecovery(Data.BattleRecoveryInfo.battle_id.ToString(),
                Data.BattleRecoveryInfo.Play_seq, Data.BattleRecoveryInfo.Pub_seq);
            if (!isAI)
            {
                // Non-AI only: this coroutine sends RecoveryStart as soon as the socket is open.
                _recoveryCoroutineList.Add(UIManager.GetInstance().StartCoroutine(RealtimeOpenToRecoveryStart()));
            }
            // Both coroutines go into the list so that a connection error can halt them.
            _recoveryCoroutineList.Add(UIManager.GetInstance().StartCoroutine(WaitTillBattleCreate()));
        }

        private IEnumerator RealtimeOpenToRecoveryStart()
        {
            // Polls once per frame and never gives up by itself; only ReturnTitle stopping it ends
            // the wait if the socket never opens.
            while (!ToolboxGame.RealTimeNetworkAgent.IsOpen())
            {
                yield return null;
            }

            // 正式接続開始
            ToolboxGame.RealTimeNetworkAgent.EmitMsgPack(NetworkBattleDefine.NetworkBattleURI.RecoveryStart);
        }

        private IEnumerator WaitTillBattleCreate()
        {
            // All four conditions must hold in the same frame. The null checks come first so the
            // manager and its loader are not dereferenced before they exist.
            while (
                BattleManagerBase.GetIns() == null
                || BattleManagerBase.GetIns().SBattleLoad == null
                || !BattleManagerBase.GetIns().SBattleLoad.isLoadEnd
                || !ToolboxGame.RealTimeNetworkAgent.IsOpen()
            )
            {
                yield return null;
            }

            // Reached only once, after the battle is loaded and the socket is open.
            RecoveryEndToChangeBattleScene();
        }

        private void RecoveryEndToChangeBattleScene()
        {
            // Links the agent to the battle manager before the opening handler and the scene
            // start, so the agent is already linked when the handler runs.
            _networkBattleMgr = BattleManagerBase.GetIns() as NetworkBattleManagerBase;
            ToolboxGame.RealTimeNetworkAgent.SetNetworkBattleMgr(_networkBattleMgr);

            // The handler runs later, when the opening begins. It hands this controller to the
            // battle manager and only then builds the data handler with the event delegates as
            // they stand at that moment.
            BattleManagerBase.GetIns().OnStartOpening += (isFirst) =>
            {
                _networkBattleMgr._recoveryController = this;
                RecoveryDataHandlerInstance = new RecoveryDataHandler(_networkBattleMgr, OnFinishRecoveringData, OnFinishRecoveryLogSync, AIBattleRecoveryData);
                RecoveryDataHandlerInstance.OnBattleReceived();
            };

            // The handler is subscribed before the battle scene is started, so it is already
            // attached when the opening can first fire.
            _matchingInstance.GotoBattle();
            BattleManagerBase.GetIns().SBattleLoad.StartBattleScene();
        }

        private void RecoveryReturnScene()
        {
            // NOTE: マッチングにオーナープレイヤーのマッチング完了情報を使っていないから、このチェックは必要
            if (!_matchingInstance.GetMatchingDataReady())
            {
                // この場合はまだ来てない
                UIManager.GetInstance().OffViewAll();
            }

            // The agent is destroyed before choosing how to leave, whichever branch follows.
            ToolboxGame.DestroyNetworkAgent();

            // return matching data to default value
            if (_matchingInstance is Matching_Room)
            {
                RoomBase.ResetOpponentData();
            }

            // With matching data ready and a battle controller present, the battle is ended first
            // and ChangeScene runs as the callback; otherwise the matching loading overlay is
            // closed and MyPage is loaded at once.
            if (_matchingInstance.GetMatchingDataReady() && GameMgr.GetIns().GetBattleCtrl() != null)
            {
                UIManager.GetInstance().StartCoroutine(BattleEndCoroutin(ChangeScene));
            }
            else
            {
                // この場合はまだ来てない
                UIManager.GetInstance().CloseInSceneLoadingMatching();
                ChangeScene();
            }
        }

        private void ChangeScene()
        {
            // ビュー切替パラメータセット
            UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
            // Both loading overlays are closed in the finish callback, not before the view change
            // starts.
            param.OnFinishChangeView = () =>
            {
                UIManager.GetInstance().CloseInSceneLoadingMatching();
                UIManager.GetInstance().CloseInSceneLoadingBattle();
            };

            // Return to MyPage
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, param);
        }

        private IEnumerator BattleEndCoroutin(Action callback)
        {
            // ゲームが開始されていない状況なら、エンド処理も終了する
            while (BattleManagerBase.GetIns() == null)
            {
                yield return null;
            }

            // The loader is read only after the manager exists; the next loop then waits for
            // loading to finish before BattleEnd is called.
            var battleLoad = BattleManagerBase.GetIns().SBattleLoad;
            // ゲーム読み込みが完全に終わったのを待つ
            while (!battleLoad.isLoadEnd)
            {
                yield return null;
            }

            // Waits for whatever BattleEnd returns, so the callback runs only after the battle end
            // has finished.
            yield return GameMgr.GetIns().GetBattleCtrl().BattleEnd();

            // The callback is ChangeScene or SoftwareReset, depending on the caller.
            callback();
        }

        /// <summary>
        /// ノードサーバーに接続する
        /// </summary>
        private void ConnectNode()
        {
            // Setting up the connect checker of the chosen matching object; connection errors are
            // routed to ReturnTitle.
            var connect = _matchingInstance._matchingNetworkConnectCheker;
            connect.Start();
            connect.OnConnectError = ReturnTitle;

            // When the data manager reports a room battle type, the room id takes the place of the
            // battle id sent to the checker.
            var battleId = Data.BattleRecoveryInfo.battle_id.ToString();
            if (GameMgr.GetIns().GetDataMgr().IsRoomBattleType())
            {
                battleId = Data.BattleRecoveryInfo.roomId.ToString();
            }

            connect.SetBattleId(battleId);
            // コネクトゲーム初期設定
            connect.SetConnectOnly();
        }

        private void ReturnTitle()
        {
            // Stopping the tracked coroutines keeps the wait-for-open and wait-for-battle loops
            // from sending RecoveryStart or entering the battle scene after the error.
            foreach (var coroutine in _recoveryCoroutineList)
            {
                UIManager.GetInstance().StopCoroutine(coroutine);
            }

            // Clearing the list leaves no handles to coroutines that have already been stopped.
            _recoveryCoroutineList.Clear();

            // システムテキスト利用
            SystemText systemText = Data.SystemText;

            // ダイアログ出して
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(true, false);
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetTitleLabel(systemText.Get("ErrorHeader_0012"));
            dialog.SetText(systemText.Get("Error_0012"), false);
            dialog.AddButton(DialogBase.ButtonType.BackToTitle);
            dialog.SetPanelDepth(6000, false); // for troubleshoot dialog's collision
            dialog.SetFadeButtonEnabled(false);

            // ダイアログのボタンが押されたらリセット処理
            dialog.onPushButton1 += () =>
            {
                // Same branch as RecoveryReturnScene: with matching ready and a battle controller,
                // the battle is ended before the reset; otherwise the reset runs immediately.
                if (_matchingInstance.GetMatchingDataReady() && GameMgr.GetIns().GetBattleCtrl() != null)
                {
                    UIManager.GetInstance().StartCoroutine(BattleEndCoroutin(SoftwareReset));
                }
                else
                {
                    // この場合はまだ来てない
                    SoftwareReset();
                }
            };
        }

        /// <summary>
        /// ソフトウェアリセット
        /// ビュー全破棄、各規定データ破棄、必要データ破棄
        /// </summary>
        private void SoftwareReset()
        {
            // Fully qualified because this class has a method with the same name; a bare call
            // would recurse into this method.
            Wizard.SoftwareReset.exec(null, false);
        }

        /// <summary>
        /// マッチング終了灯、リカバリー前にセットアップが呼ばれる時間
        /// </summary>
        private void OnRecoveryReady()
        {
            // The matching loading overlay is created before the generic scene loading overlay is
            // closed.
            UIManager.GetInstance().createInSceneLoadingMatching(true);
            UIManager.GetInstance().closeInSceneLoading();

            var dataMgr = GameMgr.GetIns().GetDataMgr();

            List<int> selfDeckCarIds = null;
            if (GameMgr.GetIns().IsAINetwork)
            {
                // AI battles take the deck from the constructor's setup info; a null entry becomes
                // a fixed card id, so every slot still yields an id and the list length matches
                // the slot count.
                selfDeckCarIds = AIBattleRecoveryData.SetupInfo.PlayerInfo.DeckCardInfos.Select(
                    i => 
                        {
                            if(i == null)
                            {
                                return 100011010;
                            }
                            return i.CardId.Value;
                        }).ToList();
            }
            else
            {
                // Non-AI battles read the deck that ParseRecoveryData stored from the recovery
                // info.
                selfDeckCarIds = GameMgr.GetIns().GetNetworkUserInfoData().GetSelfDeck().Select(i => i.CardId).ToList();
            }

            dataMgr.SetCurrentDeckData(selfDeckCarIds);
            dataMgr.SetPlayerCharaId(Data.BattleRecoveryInfo.chara_id);
            dataMgr.SetPlayerSubClassID(Data.BattleRecoveryInfo.SubClassId);
            dataMgr.SetPlayerMyRotationInfo(Data.BattleRecoveryInfo.MyRotationId);
            dataMgr.SetPlayerSleeveId(Data.BattleRecoveryInfo.sleeve_id);
            dataMgr.SetSelectDeckFormat(Data.BattleRecoveryInfo.deck_format);

            // In the AI branch only deck, character and sleeve are set for the enemy; subclass and
            // rotation info are set only in the non-AI branch.
            if (GameMgr.GetIns().IsAINetwork)
            {
                var enemyCardIds = AIBattleRecoveryData.SetupInfo.EnemyInfo.DeckCardInfos.Select(
                    i => 
                        {
                            if(i == null)
                            {
                                return 100011010;
                            }
                            return i.CardId.Value;
                        }).ToList();
                dataMgr.SetCurrentEnemyDeckData(enemyCardIds);
                dataMgr.SetEnemyCharaId(AIBattleRecoveryData.SetupInfo.EnemyInfo.CharaId);
                dataMgr.SetEnemySleeveId(AIBattleRecoveryData.SetupInfo.EnemyInfo.SleeveId);
            }
            else
            {
                var enemyCardIds = GameMgr.GetIns().GetNetworkUserInfoData().GetOpponentDeck().Select(i => i.CardId).ToList();
                dataMgr.SetCurrentEnemyDeckData(enemyCardIds);
                dataMgr.SetEnemyCharaId(Data.BattleRecoveryInfo.opponent_chara_id);
                dataMgr.SetEnemySubClassID(Data.BattleRecoveryInfo.OpponentSubClassId);
                dataMgr.SetEnemyMyRotationInfo(Data.BattleRecoveryInfo.OpponentMyRotationId);
                dataMgr.SetEnemySleeveId(Data.BattleRecoveryInfo.opponent_sleeve_id);
            }

            // Read after the setters above, so the class id reflects the recovered character data.
            var selfClassId = dataMgr.GetPlayerClassId();
            var deckId = dataMgr.GetSelectDeckId();    // リブート前Indexを保存

            // The trial flag comes from local preferences saved by the last battle, not from the
            // server's recovery info.
            bool is_trial = PlayerPrefsWrapper.GetBool(
                PlayerPrefsWrapper.LAST_BATTLE_IS_TRIALDECK);

            _matchingInstance.FirstSetting(selfClassId, deckId,true);

            // data設定後に
            // 1.トライアルデッキならトライアルデッキ情報を設定
            // 2. 2PickならTwoPickBeforeBattleInfo系、カオス系情報と2Pデッキ作成
            if (is_trial
                && Data.BattleRecoveryInfo.BattleParameterInstance.TwoPickFormat != TwoPickFormat.Chaos
                && Data.BattleRecoveryInfo.BattleParameterInstance.TwoPickFormat != TwoPickFormat.BackdraftChaos)
            {
                // The trial deck is rebuilt from the recovered card list and the locally saved
                // name. Chaos and BackdraftChaos skip this branch even when the trial flag is set,
                // so they fall through to the two-pick check.
                var deckData = new DeckData(Format.Max, DeckAttributeType.TrialDeck);
                deckData.SetDeckID(deckId);
                deckData.SetDeckClassID(selfClassId);
                deckData.SetCardIdList(selfDeckCarIds);
                deckData.SetDeckName(PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_BATTLE_NAME_TRIALDECK));
                dataMgr.SetSelectDeckId(deckData.GetDeckID());
                dataMgr.LastSelectDeckAttributeType = DeckAttributeType.TrialDeck;
                dataMgr.SetPlayerCharaIdBySkinId(deckData.GetSkinId(false));
            }
            else if (dataMgr.IsTwoPickBattleType())
            {
                // The two-pick deck gets id 0, a fixed sleeve id and the class name as its deck
                // name, with the recovered card list.
                DeckData _roomTwoPickDeck = new DeckData(Format.Max, DeckAttributeType.Invalid);
                _roomTwoPickDeck.SetDeckID(0);
                _roomTwoPickDeck.SetDeckClassID(selfClassId);
                _roomTwoPickDeck.SetDeckSleeveID(3000011);
                _roomTwoPickDeck.SetDeckName(GameMgr.GetIns().GetDataMgr().GetClanNameByKey(selfClassId));
                _roomTwoPickDeck.SetCardIdList(selfDeckCarIds);
                dataMgr.SetSelectDeckId(_roomTwoPickDeck.GetDeckID());
                dataMgr.LastSelectDeckAttributeType = DeckAttributeType.Invalid;
                dataMgr.SetPlayerCharaIdBySkinId(Data.BattleRecoveryInfo.chara_id);
                dataMgr._roomTwoPickDeckData = _roomTwoPickDeck;
                // In TwoPickBackdraft both the room two-pick deck info and the deck data take the
                // enemy's class id; every other two-pick type keeps the player's class id.
                if(dataMgr.m_BattleType == DataMgr.BattleType.TwoPickBackdraft)
                {
                    Data.RoomTwoPickInfo.deckData.classId = dataMgr.GetEnemyClassId();
                    dataMgr._roomTwoPickDeckData.SetDeckClassID(dataMgr.GetEnemyClassId());
                }
                else
                {
                    Data.RoomTwoPickInfo.deckData.classId = selfClassId;
                }
                // Marks the draft as complete with the recovered cards, so the room two-pick info
                // describes a deck that is ready for battle.
                Data.RoomTwoPickInfo.deckData.entryId = 0;
                Data.RoomTwoPickInfo.deckData.isSelectCompleted = true;
                Data.RoomTwoPickInfo.deckData.cardIds = _roomTwoPickDeck.GetCardIdList().ToArray();
                Data.RoomTwoPickBeforeBattleInfo.SetSelfClassIdTwoPickDraftData(selfClassId);
                // For chaos formats the selected chaos, character and class are restored from the
                // recovery info.
                if (Data.BattleRecoveryInfo.BattleParameterInstance.TwoPickFormat == TwoPickFormat.Chaos
                    || Data.BattleRecoveryInfo.BattleParameterInstance.TwoPickFormat == TwoPickFormat.BackdraftChaos)
                {
                    CandidateChaos chaos = Data.RoomTwoPickInfo.CandidateChaos;
                    chaos.SelectedChaosId = Data.BattleRecoveryInfo.ChaosId;
                    chaos.SelectedCharaId = Data.BattleRecoveryInfo.chara_id;
                    chaos.SelectedClassId = Data.BattleRecoveryInfo.class_id;
                }
            }

            // Tests the agent through its implicit bool conversion; the node server URL is saved
            // only when the agent is present.
            if (ToolboxGame.RealTimeNetworkAgent)
            {
                // node server url を保存
                Cute.CustomPreference.SetNodeServerURL(Data.BattleRecoveryInfo.node_server_url);
            }
        }

        /// <summary>
        /// Maps the first-turn viewer id to TurnState: 0 when it equals the local viewer id and 1
        /// otherwise. For example, first_turn 123 with a local id of 123 gives 0, and any other id
        /// gives 1.
        /// </summary>
        private int DecideFirstUser(int id)
        {
            var currentViewerId = PlayerStaticData.UserViewerID;

            if (id == currentViewerId)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Same comparison as DecideFirstUser, returned as a bool.
        /// </summary>
        private bool IsPlayer(int id)
        {
            var currentViewerId = PlayerStaticData.UserViewerID;

            return id == currentViewerId;
        }

        private void ParseRecoveryData()
        {
            int first_turn = Data.BattleRecoveryInfo.first_turn;

            // TurnState must be set before the self and opponent info are applied below.
            GameMgr.GetIns().GetNetworkUserInfoData().TurnState = DecideFirstUser(first_turn);

            // Both dictionaries are built before either is applied, from the same recovery info.
            Dictionary<string, object> playerData = ParseData(true);
            Dictionary<string, object> opponentData = ParseData(false);

            GameMgr.GetIns().SettingSelfInfo(playerData);
            GameMgr.GetIns().SettingOpponentInfo(opponentData);

            // These decks are what OnRecoveryReady later reads back through GetSelfDeck and
            // GetOpponentDeck.
            GameMgr.GetIns().GetNetworkUserInfoData().SetSelfDeck(Data.BattleRecoveryInfo.deck);
            GameMgr.GetIns().GetNetworkUserInfoData().SetOppoDeck(Data.BattleRecoveryInfo.opponent_deck);
        }

        private Dictionary<string, object> ParseData(bool isPlayer)
        {
            // The keys are fixed strings read by SettingSelfInfo and SettingOpponentInfo.
            // Dictionary.Add throws on a duplicate key, so each key may appear only once per
            // branch.
            var data = new Dictionary<string, object>();
            data.Add("fieldId", Data.BattleRecoveryInfo.field_id);
            data.Add("seed", Data.BattleRecoveryInfo.seed);

            if (isPlayer)
            {
                // viewer id は挑戦者が自分かどうかで中身がかわるため、取得して判定
                data.Add("viewerId", Data.BattleRecoveryInfo.viewer_id);
                // Only the player dictionary carries oppoId; only the opponent dictionary carries
                // the battle point and master-rank fields.
                data.Add("oppoId", Data.BattleRecoveryInfo.opponent_viewer_id);
                data.Add("charaId", Data.BattleRecoveryInfo.chara_id);
                data.Add("classId", Data.BattleRecoveryInfo.class_id);
                data.Add("sleeveId", Data.BattleRecoveryInfo.sleeve_id);
                data.Add("rank", Data.BattleRecoveryInfo.rank);
                data.Add("degreeId", Data.BattleRecoveryInfo.degree_id);
                data.Add("emblemId", Data.BattleRecoveryInfo.emblem_id);
                data.Add("country_code", Data.BattleRecoveryInfo.country_code);
                data.Add("userName", Data.BattleRecoveryInfo.name);
                data.Add("isOfficial", Data.BattleRecoveryInfo.IsOfficialUser);
                data.Add("chaosId", Data.BattleRecoveryInfo.ChaosId);
                data.Add("subclassId", Data.BattleRecoveryInfo.SubClassId);
                data.Add("rotationId", Data.BattleRecoveryInfo.MyRotationId);
            }
            else
            {
                // viewer id は挑戦者が自分かどうかで中身がかわるため、取得して判定
                data.Add("viewerId", Data.BattleRecoveryInfo.opponent_viewer_id);
                data.Add("charaId", Data.BattleRecoveryInfo.opponent_chara_id);
                data.Add("classId", Data.BattleRecoveryInfo.opponent_class_id);
                data.Add("sleeveId", Data.BattleRecoveryInfo.opponent_sleeve_id);
                data.Add("rank", Data.BattleRecoveryInfo.opponent_rank);
                data.Add("degreeId", Data.BattleRecoveryInfo.opponent_degree_id);
                data.Add("emblemId", Data.BattleRecoveryInfo.opponent_emblem_id);
                data.Add("country_code", Data.BattleRecoveryInfo.opponent_country_code);
                data.Add("userName", Data.BattleRecoveryInfo.opponent_name);
                data.Add("battlePoint", Data.BattleRecoveryInfo.opponent_battle_point);
                data.Add("isMasterRank", Data.BattleRecoveryInfo.is_opponent_master_rank);
                data.Add("masterPoint", Data.BattleRecoveryInfo.opponent_master_point);
                data.Add("isOfficial", Data.BattleRecoveryInfo.IsOpponentOfficialUser);
                data.Add("chaosId", Data.BattleRecoveryInfo.OpponentChaosId);
                data.Add("subclassId", Data.BattleRecoveryInfo.OpponentSubClassId);
                data.Add("rotationId", Data.BattleRecoveryInfo.OpponentMyRotationId);
            }
            // Added in both branches, so self and opponent get the same override flag.
            data.Add("isChaosSkinOverride", Data.BattleRecoveryInfo.IsChaosSkinOverride);

            return data;
        }
    }
}
