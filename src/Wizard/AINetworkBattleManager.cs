/*
 * Runs a battle against a local enemy AI on top of the networked battle machinery. Setup builds
 * the same network collaborators as an online match, but uses null mulligan and turn-end checkers
 * and drives enemy turns through an AI turn control. Turn hand-offs and the game-end sequence are
 * parked in fields, and Update only releases them while the real-time network agent reports the
 * player as alive. In recovery or replay, touch is disabled, playback receivers and fixed shuffle
 * seeds are used, and the AI stays off. RecoveryEnd then swaps in live data, a new operate manager
 * and new receivers, and turns the AI back on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.Phase;
using Wizard.Battle.View.Vfx;
// using Wizard.Battle.UI.Control;  (no such namespace; nothing here used it)
using Wizard.BattleMgr;
using Wizard.Battle.Recovery;

namespace Wizard
{
	public class AINetworkBattleManager : NetworkBattleManagerBase
	{
		/// <summary>
		/// Owns the enemy turn timer, which starts on the enemy's turn start and stops at its turn
		/// end, and is stepped from Update with the enemy AI.
		/// </summary>
		private AITurnControl _aiTurnControl;

		/// <summary>
		/// Pending turn hand-off set by the OnTurnEndFinish handlers. While it is non-null, Update
		/// does not step the AI. Update runs it and clears it once the player is alive.
		/// </summary>
		private Func<VfxBase> _turnTransitionFunc;

		/// <summary>
		/// Deferred retry of InitiateGameEndSequence, stored when the agent was missing or not
		/// alive. Update registers it and clears it once the player is alive.
		/// </summary>
		private VfxBase _initiateGameEndFunc;

		/// <summary>
		/// Latch set when the finish task is sent. It blocks a second send and makes disconnect
		/// display changes no-ops from then on.
		/// </summary>
		private bool _sendFinshBattleTask;

		/// <summary>
		/// Result captured when the finish task is sent; FinishBattleEffect reads it instead of its
		/// own argument.
		/// </summary>
		private bool _isWin;

		public AIBattleInfoReceiver BattleInfoReceiver { get; protected set; }

		public AINetworkBattleManager(IBattleMgrContentsCreator contentsCreator)
			: base(contentsCreator)
		{
			_turnTransitionFunc = null;
		}

		/// <summary>
		/// Order matters: later collaborators take RegisterActionManager, networkBattleData and
		/// networkConsistency, so those must already exist when they are built.
		/// </summary>
		protected override void NetworkBattleManagerSetup()
		{
			DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
			dataMgr.SetDeckMaxCount(40, isPlayer: true);
			dataMgr.SetDeckMaxCount(40, isPlayer: false);
			base.IsShowDisconnectPanel = false;
			base.IsShowOpponentDisconnectPanel = false;
			base.NotReplaceCardList = new List<ReplaceReceivedCard.CardIdAndIndex>();
			base.validateSkillIndexList = new List<NetworkBattleManagerBase.ValidateSkillData>();
			base.RegisterActionManager = new RegisterActionManager(this);
			base.RegisterUnapprovedList = new List<RegisterUnapproved>();
			base.registerSelectTypeSkillIndexList = new List<int>();
			base.sendKeyActionDataManager = new SendKeyActionDataManager();
			base.TouchControl = new NetworkTouchControl(this, _battleCamera, _backGround);
			base.networkTouchControl = TouchControl as NetworkTouchControl;
			base.JudgeResultReceiveCode = NetworkBattleReceiver.RESULT_CODE.NotFinish;
			// Recovery and replay play recorded actions back. Touch is disabled, replay receivers
			// and a recovery operate receiver are installed, and the enemy AI is switched off so
			// it cannot act during playback.
			if (base.IsRecovery || GameMgr.GetIns().IsReplayBattle)
			{
				base.networkTouchControl.SetDisableTouch();
				base.networkBattleData = new NetworkRecoveryBattleData(this);
				base.networkReceiver = new NetworkReplayBattleReceiver(this);
				OperateReceive = new RecoveryOperateReceive(this, base.RegisterActionManager, OperateMgr, base.networkBattleData);
				// Seed choice: a replay takes its seed from ReplayBattleInfo and a recovery takes
				// it from the recovery manager. The opponent seed is -1 unless this is a replay.
				int idxChangeSeed = ((!base.IsRecovery) ? Data.ReplayBattleInfo.IdxChangeSeed : base._contentsCreator.RecoveryManager.IdxChangeSeed);
				int oppoIdxChangeSeed = ((!GameMgr.GetIns().IsReplayBattle) ? (-1) : Data.ReplayBattleInfo.OppoIdxChangeSeed);
				CreateXorShift(idxChangeSeed, oppoIdxChangeSeed);
				BattleEnemy.EnableEnemyAI = false;
			}
			else
			{
				base.networkBattleData = new NetworkBattleData(this);
				base.networkReceiver = new NetworkBattleReceiver(this);
				OperateReceive = new OperateReceive(this, base.RegisterActionManager, OperateMgr, base.networkBattleData);
			}
			OperateMgr.SetTouchControl(TouchControl);
			base.networkConsistency = new NetworkConsistency(this);
			base._networkBattleSetupCardEventBase = new NetworkAIBattleSetupCardEvent(this, base.RegisterActionManager, base.networkBattleData);
			base.operateReceiveChecker = new OperateReceiveChecker(this, base.networkBattleData);
			base._intervalCheckList = new List<NetworkBattleIntervalCheckerBase>();
			base.opponentRecoveryToDispChecker = new OpponentRecoveryToDispChecker();
			base.disconnectToDispChecker = new DisconnectToDispChecker();
			base._intervalCheckList.Add(base.disconnectToDispChecker);
			base.disconnectToLoseChecker = new DisconnectToLoseChecker();
			base.disconnectToLoseChecker.OnDisconnectLose += delegate
			{
				DisconnectLose();
			};
			base.disconnectToLoseChecker.OnBeforeDisconnectLose += delegate
			{
				BeforeDisconnectLose();
			};
			base._intervalCheckList.Add(base.disconnectToLoseChecker);
			// Mulligan judging, turn-end loss and turn-end result use null implementations, yet
			// two null turn checkers are still added to the interval list.
			base.notMulliganEndToJudgeChecker = new NullNotMulliganEndToJudgeChecker();
			base.notTurnEndToLoseChecker = new NullNotTurnEndToLoseChecker(this);
			base.receiveTurnEndToJudgeResult = new NullReceiveTurnEndToJudgeResult();
			base._intervalCheckList.Add(base.notTurnEndToLoseChecker);
			base.notTurnStartToLoseChecker = new NullNotTurnStartToLoseChecker();
			base._intervalCheckList.Add(base.notTurnStartToLoseChecker);
			base.SendIntervalTriggerMain = new AISendIntervalTrigger();
			base.NetworkSender = new NetworkBattleSender(this, base.RegisterActionManager, base.RegisterUnapprovedList, base.networkConsistency);
			this._aiTurnControl = new AITurnControl();
			// A fresh battle starts the opponent-alive event, interval checks, start timer and
			// recording here; a recovered battle does this in RecoveryEnd.
			if (!base.IsRecovery)
			{
				SettingOpponentAliveEvent();
				base.IsStopIntervalCheck = false;
				ToolboxGame.RealTimeNetworkAgent.StartPreparedStartTimer(DateTime.Now);
				ToolboxGame.RealTimeNetworkAgent.StartRecoveryRecording();
			}
		}

		/// <summary>
		/// A disconnect loss only shows the error dialog and sends nothing.
		/// </summary>
		protected override void DisconnectLose()
		{
			JudgeErrorDialog(isSend: false);
		}

		public override VfxBase ChangePhase(IPhase phase)
		{
			// Entering mulligan, or entering main phase during recovery, starts the mulligan
			// checker. It also makes disconnect display and erase switch touch and view off and
			// on.
			if (phase is NetworkMulliganPhase || (phase is MainPhase && base.IsRecovery))
			{
				base.notMulliganEndToJudgeChecker.StartChecker("");
				base.disconnectToDispChecker.OnDisp += delegate
				{
					ControlDisconnectOffTouchAndView(flag: true);
				};
				base.disconnectToDispChecker.OnErase += delegate
				{
					ControlDisconnectOffTouchAndView(flag: false);
				};
			}
			if (phase is OpeningPhase)
			{
				ConnectionReportTrigger.ConnectionReport(this);
			}
			return base.ChangePhase(phase);
		}

		public override void Update(float dt)
		{
			base.Update(dt);
			// GetAllFuncVfxResults runs each delegate combined into the Func and registers their
			// vfx in sequence.
			if (_turnTransitionFunc != null && ToolboxGame.RealTimeNetworkAgent != null && ToolboxGame.RealTimeNetworkAgent.PlayerNetworkStatus.IsAlive)
			{
				VfxMgr.RegisterSequentialVfx(_turnTransitionFunc.GetAllFuncVfxResults());
				_turnTransitionFunc = null;
			}
			if (_initiateGameEndFunc != null && ToolboxGame.RealTimeNetworkAgent != null && ToolboxGame.RealTimeNetworkAgent.PlayerNetworkStatus.IsAlive)
			{
				VfxMgr.RegisterSequentialVfx(_initiateGameEndFunc);
				_initiateGameEndFunc = null;
			}
			// The AI only acts on the enemy's turn, with no pending hand-off and the battle not
			// ended.
			if (ToolboxGame.RealTimeNetworkAgent != null && _turnTransitionFunc == null && !IsBattleEnd && BattleEnemy.IsSelfTurn)
			{
				_aiTurnControl.Update(EnemyAI);
			}
		}

		public override void SetupBattlePlayersEvent()
		{
			BattlePlayer.OnSetupCardEvent += SetupCardEvent;
			BattleEnemy.OnSetupCardEvent += SetupCardEvent;
			BattlePlayer.OnSetupClassEvent += SetupPlayerClassEvent;
			BattleEnemy.OnSetupClassEvent += SetupOpponentClassEvent;
			BattlePlayer.Setup(BattleEnemy);
			BattleEnemy.Setup(BattlePlayer);
			// When the player's turn ends, any queued vfx is cancelled and nothing is played in
			// its place.
			BattlePlayer.OnTurnEnd += delegate(SkillProcessor skillProcessor)
			{
				VfxMgr.Cancel();
				return NullVfx.GetInstance();
			};
		}

		protected override void SetupNetworkEvent(bool isRecovery)
		{
			// The player's countdown runs from becoming active until turn end completes, and the
			// turn-end action is sent after the countdown stops.
			BattlePlayer.OnPlayerActive += delegate
			{
				if (turnEndTimeController != null)
				{
					turnEndTimeController.StartCountDown("AIOnPlayerActive");
				}
			};
			BattlePlayer.OnPostTurnEndComplete += delegate
			{
				if (turnEndTimeController != null)
				{
					turnEndTimeController.EndCountDown("AIOnTurnEndComplete");
				}
				SendTurnEndAction();
			};
			// The enemy turn timer runs only in non-virtual battles.
			BattleEnemy.OnTurnStartBeforeDraw += delegate(SkillProcessor _)
			{
				if (!IsVirtualBattle)
				{
					this._aiTurnControl.StartTurnTimer();
				}
				return NullVfx.GetInstance();
			};
			BattleEnemy.OnPostTurnEndComplete += delegate
			{
				if (!IsVirtualBattle)
				{
					_aiTurnControl.StopTurnTimer();
				}
			};
		}

		/// <summary>
		/// With the player alive, the first call latches, stores the result, clears effects, stops
		/// interval checkers and hands the battle to the agent's FinishBattleTask. Later calls do
		/// nothing. Without a live player, the call wraps itself in an InstantVfx that Update
		/// registers once the player is alive, so it retries until it can send.
		/// </summary>
		public override void InitiateGameEndSequence(bool hasWon)
		{
			if (ToolboxGame.RealTimeNetworkAgent != null && ToolboxGame.RealTimeNetworkAgent.PlayerNetworkStatus.IsAlive)
			{
				if (!_sendFinshBattleTask)
				{
					_sendFinshBattleTask = true;
					_isWin = hasWon;
					BattleFinishToEffectClear();
					BattleFinishToStopIntervalChecker();
					ToolboxGame.RealTimeNetworkAgent.FinishBattleTask(this);
				}
			}
			else
			{
				_initiateGameEndFunc = InstantVfx.Create(delegate
				{
					InitiateGameEndSequence(hasWon);
				});
			}
		}

		/// <summary>
		/// The incoming flag is replaced by the stored result. For a loss, classDead is true, and
		/// the player's class is killed only if it still has life 1 or more and is not already
		/// dead. The base end sequence then runs with hasWon false.
		/// </summary>
		public override void FinishBattleEffect(bool classDead)
		{
			classDead = !_isWin;
			if (classDead)
			{
				BattleCardBase playerClass = GetBattlePlayer(classDead).Class;
				if (playerClass.Life >= 1 && !playerClass.IsDead)
				{
					playerClass.FlagCardAsDestroyedByKiller();
					BattleManagerBase.FINISH_TYPE finishTypeOnCommon = GetFinishTypeByStatus();
					VfxMgr.RegisterSequentialVfx(DeadClass(classDead, finishTypeOnCommon));
				}
			}
			VfxMgr.RegisterSequentialVfx(InstantVfx.Create(delegate
			{
				base.InitiateGameEndSequence(!classDead);
			}));
		}

		public override VfxBase JudgeBattleResult()
		{
			// If both classes are dead, the side whose turn it is loses: both dying during the
			// player's turn gives hasWon false.
			if (BattlePlayer.Class.IsDead && BattleEnemy.Class.IsDead)
			{
				return InstantVfx.Create(delegate
				{
					InitiateGameEndSequence(!BattlePlayer.IsSelfTurn);
				});
			}
			if (BattlePlayer.Class.IsDead)
			{
				return InstantVfx.Create(delegate
				{
					InitiateGameEndSequence(hasWon: false);
				});
			}
			if (BattleEnemy.Class.IsDead)
			{
				return InstantVfx.Create(delegate
				{
					InitiateGameEndSequence(hasWon: true);
				});
			}
			return NullVfx.GetInstance();
		}

		protected override void SetupEvent()
		{
			base.SetupEvent();
			BattlePlayer.OnShortageDeck += () => OnShortageDeck(BattlePlayer);
			BattleEnemy.OnShortageDeck += () => OnShortageDeck(BattleEnemy);
			SetUpTurnTransitionEvent();
		}

		/// <summary>
		/// Each handler replaces any pending hand-off with the other side's turn start, and virtual
		/// and recovery battles skip it. It is called from SetupEvent and again from RecoveryEnd.
		/// </summary>
		private void SetUpTurnTransitionEvent()
		{
			BattlePlayer.OnTurnEndFinish += delegate
			{
				if (base.IsVirtualBattle || base.IsRecovery)
				{
					return NullVfx.GetInstance();
				}
				_turnTransitionFunc = null;
				_turnTransitionFunc = (Func<VfxBase>)Delegate.Combine(_turnTransitionFunc, new Func<VfxBase>(ControlTurnStartOpponent));
				return NullVfx.GetInstance();
			};
			BattleEnemy.OnTurnEndFinish += delegate
			{
				if (base.IsVirtualBattle || base.IsRecovery)
				{
					return NullVfx.GetInstance();
				}
				_turnTransitionFunc = null;
				_turnTransitionFunc = (Func<VfxBase>)Delegate.Combine(_turnTransitionFunc, new Func<VfxBase>(ControlTurnStartPlayer));
				return NullVfx.GetInstance();
			};
		}

		protected override void SetupBattlePlayerRegisterEvents(BattlePlayerBase battlePlayer)
		{
		}

		protected override void SetupNetworkActionProcessorEvent(ActionProcessor processor, bool isPlayer)
		{
		}

		/// <summary>
		/// Does nothing unless the recovery data holds mulligan info. Otherwise it rebuilds views
		/// for all eight card lists of both sides, then plays a sequence: UI restore, board and
		/// health refresh without animation, hiding the enemy's hand meshes, a thinking indicator
		/// on the enemy's turn, and a leader animation reset.
		/// </summary>
		public override void SetupFieldAndHandAfterRecovery(Action onEndRecoveryCallback, RecoveryOperationInfo aiBattleRecoveryData = null)
		{
			if (!aiBattleRecoveryData.SetupInfo.HasMulliganInfo)
			{
				return;
			}
			BattlePlayer.PlayerBattleView.ClearPlayQueue();
			BattleEnemy.BattleEnemyView.ClearPlayQueue();
			RecreateCardViews(BattlePlayer.InPlayCards);
			RecreateCardViews(BattlePlayer.HandCardList);
			RecreateCardViews(BattlePlayer.DeckCardList);
			RecreateCardViews(BattlePlayer.ReservedCardList);
			RecreateCardViews(BattleEnemy.InPlayCards);
			RecreateCardViews(BattleEnemy.HandCardList);
			RecreateCardViews(BattleEnemy.DeckCardList);
			RecreateCardViews(BattleEnemy.ReservedCardList);
			RefreshHealthVfx playerHealthVfx = new RefreshHealthVfx(BattlePlayer, isWithDraw: false);
			RefreshHealthVfx enemyHealthVfx = new RefreshHealthVfx(BattleEnemy, isWithDraw: false);
			ParallelVfxPlayer recoveryViewVfx = ParallelVfxPlayer.Create(BattlePlayer.BattleView.Recovery(isAnim: false, forAi: true), BattleEnemy.BattleView.Recovery(isAnim: false, forAi: true), playerHealthVfx, enemyHealthVfx);
			VfxBase thinkingVfx = ((!BattleEnemy.IsSelfTurn) ? NullVfx.GetInstance() : BattleEnemy.CreateThinkingVfx(this));
			SequentialVfxPlayer recoverySequenceVfx = SequentialVfxPlayer.Create(RecoveryAfterMulliganPhase.RestoreUI(this), recoveryViewVfx, HandViewBase.CreateHideCardMeshesVfx(BattleEnemy.HandCardList), thinkingVfx, InstantVfx.Create(delegate
			{
				ResetLeaderAnimation(BattlePlayer, BattleEnemy);
			}));
			VfxMgr.RegisterSequentialVfx(recoverySequenceVfx);
		}

		public override void RecoveryEnd()
		{
			base.IsRecovery = false;
			SettingOpponentAliveEvent();
			base.IsStopIntervalCheck = false;
			SetUpTurnTransitionEvent();
			base.networkTouchControl.SetEnableTouch();
			// The live NetworkBattleData keeps only the mulligan-end flags, the received data and
			// the enemy-first-turn flag from the playback data. The setup card event is then
			// repointed to the new instance.
			NetworkBattleData oldNetworkBattleData = base.networkBattleData;
			base.networkBattleData = new NetworkBattleData(this);
			base.networkBattleData.isPlayerMulliganEnd = oldNetworkBattleData.isPlayerMulliganEnd;
			base.networkBattleData.isOppoMulliganEnd = oldNetworkBattleData.isOppoMulliganEnd;
			base.networkBattleData.SetReceiveData(oldNetworkBattleData.GetReceiveData());
			base.networkBattleData.isEnemyFirstTurn = oldNetworkBattleData.isEnemyFirstTurn;
			base._networkBattleSetupCardEventBase.OverwriteNetworkBattleData(base.networkBattleData);
			SetupCreateBattleCardFunc(useVirtualValue: false);
			OperateMgr oldOperateMgr = OperateMgr;
			// The new OperateMgr takes over recovery events from the old one before the live
			// operate receiver is built on it.
			OperateMgr = CreateOperateMgr();
			OperateMgr.SetUpRecoveryEvent(oldOperateMgr);
			StartRecoveryRecording();
			OperateReceive = new OperateReceive(this, base.RegisterActionManager, OperateMgr, base.networkBattleData);
			// A mulligan still in progress re-registers its events against the new managers.
			if (_phase is NetworkMulliganPhase)
			{
				(_phase as NetworkMulliganPhase).MulliganEventSetting();
			}
			base.operateReceiveChecker = new OperateReceiveChecker(this, base.networkBattleData);
			base.networkReceiver = new NetworkBattleReceiver(this);
			SetupNetworkEvent(isRecovery: true);
			// The registered card list is kept while a special win vfx is pending.
			if (_specialWinVfx == null)
			{
				ClearRegisterCardList();
			}
			BattleEnemy.EnableEnemyAI = true;
			BattlePlayer.Emotion.Enable = true;
			BattleEnemy.Emotion.Enable = true;
			// If recovery ends on the enemy's turn, the AI is stopped and restarted so that it
			// resumes that turn.
			if (BattleEnemy.IsSelfTurn)
			{
				EnemyAI.StopEnemyAI();
				EnemyAI.ExecuteEnemyAI(true);
			}
			ConnectionReportTrigger.ConnectionReport(this);
		}

		protected override void FirstRecoverySetting()
		{
			if (!IsRecovery)
			{
				StartRecoveryRecording();
			}
		}

		/// <summary>
		/// A recovered battle reuses its recorded background when the id is 0 or more. A negative
		/// id, or a non-recovery battle, picks a random stage.
		/// </summary>
		protected override int CreateBackgroundId()
		{
			if (_contentsCreator is RecoveryNetworkBattleMgrContentsCreator recoveryNetworkBattleMgrContentsCreator)
			{
				int backGroundId = recoveryNetworkBattleMgrContentsCreator.RecoveryControllerInstance.AIBattleRecoveryData.SetupInfo.BackGroundId;
				if (backGroundId >= 0)
				{
					return backGroundId;
				}
			}
			return CalculationRandomStage();
		}

		public override void FinishBattle()
		{
			EnemyAI.StopEnemyAI();
		}

		/// <summary>
		/// Before mulligan end, the extension goes to the mulligan info. On the enemy's turn, the
		/// AI timer restarts from startTime, given in Unix seconds and converted to local time, and
		/// is skipped when startTime is -1. On the player's turn, a turn-end controller is created
		/// if missing, its countdown is started if idle, and then it is extended.
		/// </summary>
		public override void RecoveryTimeOutSetting(float extendTime, bool isMulliganEnd, long startTime = -1L)
		{
			if (!isMulliganEnd)
			{
				if (MulliganMgr != null)
				{
					MulliganMgr.GetMulliganInfo().SetExtendTime(extendTime);
				}
			}
			else if (!BattlePlayer.IsSelfTurn)
			{
				if (startTime != -1)
				{
					_aiTurnControl.SetAndStartTurnTimer(DateTimeOffset.FromUnixTimeSeconds(startTime).LocalDateTime);
				}
			}
			else
			{
				if (turnEndTimeController == null)
				{
					TurnEndButtonUI turnEndButton = SBattleLoad.m_TurnEndBtnUI.GetComponent<TurnEndButtonUI>();
					turnEndTimeController = new TurnEndTimeController(this, BattlePlayer, turnEndButton);
				}
				if (!turnEndTimeController.IsCountdownRunning())
				{
					turnEndTimeController.StartCountDown("SetTimeoutSetting");
				}
				turnEndTimeController.SetExtendTime(extendTime);
			}
		}

		public void SetupMulliganLaunchCompleteEvent()
		{
			_contentsCreator.RecoveryRecordManager.SetupMulliganStartTimeRecorderEvent(this);
		}

		/// <summary>
		/// The main phase is entered first and then the first side's turn starts, all in one
		/// sequence. The trace log turn is set to 1.
		/// </summary>
		public override VfxBase StartBattle()
		{
			SequentialVfxPlayer sequentialVfxPlayer = SequentialVfxPlayer.Create();
			LocalLog.SetLastTraceLogTurn(1);
			sequentialVfxPlayer.Register(ChangePhase(PhaseCreator.CreateMainPhase()));
			if (IsFirst)
			{
				sequentialVfxPlayer.Register(BattlePlayer.StartTurnControl("AIFirst"));
			}
			else
			{
				sequentialVfxPlayer.Register(BattleEnemy.StartTurnControl(""));
			}
			return sequentialVfxPlayer;
		}

		/// <summary>
		/// The AI loads its buffered state before binding to both players. During recovery it stays
		/// disabled until RecoveryEnd.
		/// </summary>
		public override void SetupEnemyAI()
		{
			RankMatchEnemyAI rankMatchEnemyAI = new RankMatchEnemyAI();
			rankMatchEnemyAI.LoadBufferedBattleState();
			EnemyAI = rankMatchEnemyAI;
			BattleInfoReceiver = new AIBattleInfoReceiver(EnemyAI);
			EnemyAI.InitOnGame(BattleEnemy, BattlePlayer);
			if (!base.IsRecovery)
			{
				BattleEnemy.EnableEnemyAI = true;
			}
		}

		public override BattleCardBase MetamorphoseCard(int cardId, bool isPlayer, int addIndex, SkillBase skill, bool isFusion = false)
		{
			// The third argument is true only when the skill targets through a chosen-cards
			// filter; the card is placed at addIndex.
			return CreateBattleCardWithGameObject(new BattleManagerBase.CardCreateInfo(cardId, isPlayer, skill.ApplyingTargetFilter is SkillTargetChosenCardsFilter, NetworkBattleDefine.NetworkCardPlaceState.None, isFusion: isFusion, skill), new BattleManagerBase.IndexInfo(addIndex));
		}

		public override BattleCardBase CreateBattleCardWithGameObject(BattleManagerBase.CardCreateInfo info, BattleManagerBase.IndexInfo indexInfo, int repeatCount = -1, bool isVirtual = false, bool isActualCard = false)
		{
			CardParameter cardParameterFromId = CardMaster.GetInstanceForBattle().GetCardParameterFromId(info.Id);
			BattlePlayerBase battlePlayer = GetBattlePlayer(info.IsPlayer);
			int cardIndex = SetupCardIndex(battlePlayer, indexInfo.AddIndex);
			GameObject cardObject = null;
			// During recovery, virtual cards get no GameObject and no materials, so
			// CreateBattleCard receives a null object.
			if (!base.IsRecovery || !isVirtual)
			{
				cardObject = CreateBaseCardGameObject(cardParameterFromId, info.IsPlayer, cardIndex);
			}
			BattleCardBase battleCardBase = CreateBattleCard(info.Id, info.IsPlayer, cardObject, cardParameterFromId, battlePlayer, cardIndex);
			if (!base.IsRecovery || !isVirtual)
			{
				SetupCardObjectMaterials(cardObject, battleCardBase);
			}
			return battleCardBase;
		}

		protected override void ControlDisconnectOffTouchAndView(bool flag)
		{
			// Once the finish task is sent, disconnect display changes leave touch and view as
			// they are.
			if (!_sendFinshBattleTask)
			{
				base.ControlDisconnectOffTouchAndView(flag);
			}
		}

		public override void PlayRetire()
		{
			// An existing AI recovery file is loaded into DataMgr and then deleted before the base
			// retire runs.
			if (RecoveryRecordManagerBase.IsExistsAINetworkRecoveryFile())
			{
				GameMgr.GetIns().GetDataMgr().SetRecoveryData(RecoveryOperationInfo.ReadRecoveryFile(OperationRecorderBase.RecordDirectoryPath + "recovery_ai_network.json"));
				RecoveryRecordManagerBase.DeleteRecoveryFile();
			}
			base.PlayRetire();
		}
	}
}
