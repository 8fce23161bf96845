/*
 * Connects a replay operation recorder to battle events so that actions by the player and the
 * enemy are written as replay records while a battle runs. SetupRecording creates the recorder and
 * keeps it in _recorder. It then subscribes the recorder's methods to events on both sides and on
 * the operation manager. SetupBattleInfoFilter and the public SetupOperateMgrEvents use that
 * stored recorder, so they must be called after SetupRecording. Most events go straight to a
 * recorder method. Anonymous handlers add the side, return a Vfx, or take a JSON snapshot only
 * while neither side's Class.IsDead is set.
 */
using System.Collections.Generic;
using Wizard.Battle.View.Vfx;
using WWUtil;

namespace Wizard.Battle.Replay
{
	/// <summary>
	/// Setup members are virtual, so a subclass can change which recorder events are wired or add
	/// more, without changing the callers of SetupRecording.
	/// </summary>
	public class ReplayRecordManager : IReplayRecordManager
	{
		/// <summary>
		/// Set only by SetupRecording and null until then. Calling SetupRecording again replaces it
		/// with a new recorder, but the handlers already attached for the earlier recorder stay
		/// subscribed, because nothing here removes them.
		/// </summary>
		private NetworkBattleReplayOperationRecorder _recorder;

		/// <summary>
		/// Creates the recorder first, then subscribes it. The new instance is passed explicitly,
		/// so SetupRecorderEvents does not read the field.
		/// </summary>
		public virtual void SetupRecording(BattleManagerBase battleMgr)
		{
			this._recorder = this.CreateOperationRecorder();
			this.SetupRecorderEvents(this._recorder, battleMgr);
		}

		/// <summary>
		/// Works on the recorder stored by SetupRecording. If that has not run yet, _recorder is
		/// null and this call throws NullReferenceException.
		/// </summary>
		public virtual void SetupBattleInfoFilter()
		{
			this._recorder.SetupBattleInfoFilter();
		}

		/// <summary>
		/// Not virtual and has no arguments. Each call returns a separate instance that has no
		/// subscriptions yet.
		/// </summary>
		protected NetworkBattleReplayOperationRecorder CreateOperationRecorder()
		{
			return new NetworkBattleReplayOperationRecorder();
		}

		/// <summary>
		/// Most events on BattlePlayer and BattleEnemy are attached to the same recorder method, so
		/// one method takes both sides' events. Where a handler needs a fixed side flag, the side
		/// object, a Vfx return value or an alive check, an anonymous delegate supplies it. The
		/// closures capture battleMgr and operationRecorder, so BattlePlayer, BattleEnemy and
		/// IsDead are read when the event fires, not when it is subscribed.
		/// </summary>
		protected virtual void SetupRecorderEvents(NetworkBattleReplayOperationRecorder operationRecorder, BattleManagerBase battleMgr)
		{
			// Mulligan start goes to one shared method for both sides. Mulligan end is split into
			// a player method and an enemy method.
			battleMgr.BattlePlayer.OnMulliganStart += operationRecorder.RecordMulliganStart;
			battleMgr.BattleEnemy.OnMulliganStart += operationRecorder.RecordMulliganStart;
			battleMgr.BattlePlayer.OnMulliganEndForReplay += operationRecorder.RecordPlayerMulliganReplaceCards;
			battleMgr.BattleEnemy.OnMulliganEndForReplay += operationRecorder.RecordEnemyMulliganReplaceCards;
			battleMgr.BattlePlayer.OnAddPpTotal += operationRecorder.RecordAddPpTotal;
			battleMgr.BattleEnemy.OnAddPpTotal += operationRecorder.RecordAddPpTotal;
			battleMgr.BattlePlayer.OnAddPp += operationRecorder.RecordAddPp;
			battleMgr.BattleEnemy.OnAddPp += operationRecorder.RecordAddPp;
			battleMgr.BattlePlayer.OnAddBp += operationRecorder.RecordAddBp;
			battleMgr.BattleEnemy.OnAddBp += operationRecorder.RecordAddBp;
			battleMgr.BattlePlayer.OnEpModifier += operationRecorder.RecordEpModifier;
			battleMgr.BattleEnemy.OnEpModifier += operationRecorder.RecordEpModifier;
			battleMgr.BattlePlayer.OnDrawCards += operationRecorder.RecordDrawCard;
			battleMgr.BattleEnemy.OnDrawCards += operationRecorder.RecordDrawCard;
			battleMgr.BattlePlayer.OnTokenDrawCards += operationRecorder.RecordTokenDrawCard;
			battleMgr.BattleEnemy.OnTokenDrawCards += operationRecorder.RecordTokenDrawCard;
			battleMgr.BattlePlayer.OnCreateReservedCards += operationRecorder.RecordCreateReservedCard;
			battleMgr.BattleEnemy.OnCreateReservedCards += operationRecorder.RecordCreateReservedCard;
			battleMgr.BattlePlayer.OnUpdateDeck += operationRecorder.RecordUpdateDeck;
			battleMgr.BattleEnemy.OnUpdateDeck += operationRecorder.RecordUpdateDeck;
			battleMgr.BattlePlayer.OnIndexChange += operationRecorder.RecordIndexChange;
			battleMgr.BattleEnemy.OnIndexChange += operationRecorder.RecordIndexChange;
			battleMgr.BattlePlayer.OnSummonTokenCards += operationRecorder.RecordSummonToken;
			battleMgr.BattleEnemy.OnSummonTokenCards += operationRecorder.RecordSummonToken;
			battleMgr.BattlePlayer.OnSummonCards += operationRecorder.RecordSummonCard;
			battleMgr.BattleEnemy.OnSummonCards += operationRecorder.RecordSummonCard;
			battleMgr.BattlePlayer.OnCostChange += operationRecorder.RecordCostChange;
			battleMgr.BattleEnemy.OnCostChange += operationRecorder.RecordCostChange;
			battleMgr.BattlePlayer.OnRemoveCostChange += operationRecorder.RecordRemoveCostChange;
			battleMgr.BattleEnemy.OnRemoveCostChange += operationRecorder.RecordRemoveCostChange;
			battleMgr.BattlePlayer.OnPowerUp += operationRecorder.RecordPowerUp;
			battleMgr.BattleEnemy.OnPowerUp += operationRecorder.RecordPowerUp;
			battleMgr.BattlePlayer.OnPowerDownStart += operationRecorder.RecordPowerDownStart;
			battleMgr.BattleEnemy.OnPowerDownStart += operationRecorder.RecordPowerDownStart;
			battleMgr.BattlePlayer.OnPowerDown += operationRecorder.RecordPowerDown;
			battleMgr.BattleEnemy.OnPowerDown += operationRecorder.RecordPowerDown;
			battleMgr.BattlePlayer.OnDeprivePowerUp += operationRecorder.RecordDeprivePowerUp;
			battleMgr.BattleEnemy.OnDeprivePowerUp += operationRecorder.RecordDeprivePowerUp;
			battleMgr.BattlePlayer.OnDeprivePowerDown += operationRecorder.RecordDeprivePowerDown;
			battleMgr.BattleEnemy.OnDeprivePowerDown += operationRecorder.RecordDeprivePowerDown;
			battleMgr.BattlePlayer.OnSpellCharge += operationRecorder.RecordSpellCharge;
			battleMgr.BattleEnemy.OnSpellCharge += operationRecorder.RecordSpellCharge;
			battleMgr.BattlePlayer.OnChantCountChange += operationRecorder.RecordChantCountChange;
			battleMgr.BattleEnemy.OnChantCountChange += operationRecorder.RecordChantCountChange;
			battleMgr.BattlePlayer.OnChangeWhiteRitualStack += operationRecorder.RecordChangeWhiteRitualStack;
			battleMgr.BattleEnemy.OnChangeWhiteRitualStack += operationRecorder.RecordChangeWhiteRitualStack;
			battleMgr.BattlePlayer.OnNecromance += operationRecorder.RecordNecromance;
			battleMgr.BattleEnemy.OnNecromance += operationRecorder.RecordNecromance;
			battleMgr.BattlePlayer.OnChangeMaxAttackableCount += operationRecorder.RecordChangeMaxAttackableCount;
			battleMgr.BattleEnemy.OnChangeMaxAttackableCount += operationRecorder.RecordChangeMaxAttackableCount;
			battleMgr.BattlePlayer.OnDrain += operationRecorder.RecordDrain;
			battleMgr.BattleEnemy.OnDrain += operationRecorder.RecordDrain;
			battleMgr.BattlePlayer.OnSkillDamageStart += operationRecorder.RecordSkillDamageStart;
			battleMgr.BattleEnemy.OnSkillDamageStart += operationRecorder.RecordSkillDamageStart;
			battleMgr.BattlePlayer.OnDamage += operationRecorder.RecordDamage;
			battleMgr.BattleEnemy.OnDamage += operationRecorder.RecordDamage;
			battleMgr.BattlePlayer.OnHeal += operationRecorder.RecordHeal;
			battleMgr.BattleEnemy.OnHeal += operationRecorder.RecordHeal;
			battleMgr.BattlePlayer.OnDiscard += operationRecorder.RecordDiscard;
			battleMgr.BattleEnemy.OnDiscard += operationRecorder.RecordDiscard;
			battleMgr.BattlePlayer.OnStartLeaveCard += operationRecorder.RecordStartLeaveCard;
			battleMgr.BattleEnemy.OnStartLeaveCard += operationRecorder.RecordStartLeaveCard;
			battleMgr.BattlePlayer.OnDestroy += operationRecorder.RecordDestroy;
			battleMgr.BattleEnemy.OnDestroy += operationRecorder.RecordDestroy;
			battleMgr.BattlePlayer.OnPlayVoiceOnDeath += operationRecorder.RecordPlayVoiceOnDeath;
			battleMgr.BattleEnemy.OnPlayVoiceOnDeath += operationRecorder.RecordPlayVoiceOnDeath;
			battleMgr.BattlePlayer.OnSkillDestroyOrBanish += operationRecorder.RecordSkillDestroyOrBanish;
			battleMgr.BattleEnemy.OnSkillDestroyOrBanish += operationRecorder.RecordSkillDestroyOrBanish;
			battleMgr.BattlePlayer.OnBanish += operationRecorder.RecordBanish;
			battleMgr.BattleEnemy.OnBanish += operationRecorder.RecordBanish;
			battleMgr.BattlePlayer.OnReturn += operationRecorder.RecordReturn;
			battleMgr.BattleEnemy.OnReturn += operationRecorder.RecordReturn;
			battleMgr.BattlePlayer.OnSkillReturn += operationRecorder.RecordSkillReturn;
			battleMgr.BattleEnemy.OnSkillReturn += operationRecorder.RecordSkillReturn;
			// Skill evolution is recorded by RecordSkillEvolve before the evolve happens.
			// UpdateSkillEvolveRecord is attached to the after-event, so it runs on the same
			// evolve once it has finished.
			battleMgr.BattlePlayer.OnBeforeSkillEvolve += operationRecorder.RecordSkillEvolve;
			battleMgr.BattleEnemy.OnBeforeSkillEvolve += operationRecorder.RecordSkillEvolve;
			battleMgr.BattlePlayer.OnEvolveMeWhenAttack += operationRecorder.RecordEvolveMeWhenAttack;
			battleMgr.BattleEnemy.OnEvolveMeWhenAttack += operationRecorder.RecordEvolveMeWhenAttack;
			battleMgr.BattlePlayer.OnAfterSkillEvolve += operationRecorder.UpdateSkillEvolveRecord;
			battleMgr.BattleEnemy.OnAfterSkillEvolve += operationRecorder.UpdateSkillEvolveRecord;
			battleMgr.BattlePlayer.OnPlayCard += operationRecorder.RecordPlay;
			battleMgr.BattleEnemy.OnPlayCard += operationRecorder.RecordPlay;
			battleMgr.BattlePlayer.OnWhenPlayEffect += operationRecorder.RecordWhenPlayEffectType;
			battleMgr.BattleEnemy.OnWhenPlayEffect += operationRecorder.RecordWhenPlayEffectType;
			battleMgr.BattlePlayer.OnMetamorphose += operationRecorder.RecordMetamorphose;
			battleMgr.BattleEnemy.OnMetamorphose += operationRecorder.RecordMetamorphose;
			battleMgr.BattlePlayer.OnFusionMetamorphose += operationRecorder.RecordFusionMetamorphose;
			battleMgr.BattleEnemy.OnFusionMetamorphose += operationRecorder.RecordFusionMetamorphose;
			battleMgr.BattlePlayer.OnGeton += operationRecorder.RecordGeton;
			battleMgr.BattleEnemy.OnGeton += operationRecorder.RecordGeton;
			battleMgr.BattlePlayer.OnGetoff += operationRecorder.RecordGetoff;
			battleMgr.BattleEnemy.OnGetoff += operationRecorder.RecordGetoff;
			battleMgr.BattlePlayer.OnOpenCard += operationRecorder.RecordOpenCard;
			battleMgr.BattleEnemy.OnOpenCard += operationRecorder.RecordOpenCard;
			battleMgr.BattlePlayer.OnUnite += operationRecorder.RecordUnite;
			battleMgr.BattleEnemy.OnUnite += operationRecorder.RecordUnite;
			// This is the one event here that removes recorded data instead of adding it. It is
			// attached for both sides.
			battleMgr.BattlePlayer.OnRemoveLatestOperationJsonData += operationRecorder.RemoveLatestOperationJsonData;
			battleMgr.BattleEnemy.OnRemoveLatestOperationJsonData += operationRecorder.RemoveLatestOperationJsonData;
			battleMgr.BattlePlayer.OnEmotion += operationRecorder.RecordEmotion;
			battleMgr.BattleEnemy.OnEmotion += operationRecorder.RecordEmotion;
			battleMgr.BattlePlayer.OnClearDestroyedCardList += operationRecorder.RecordClearDestroyedCardList;
			battleMgr.BattleEnemy.OnClearDestroyedCardList += operationRecorder.RecordClearDestroyedCardList;
			// The delegate's three parameters are ignored. Only the side matters: the player's
			// handler passes true to ChangeResonance and the enemy's handler passes false.
			battleMgr.BattlePlayer.OnChangeDeckAfterEvent += delegate(int previousCount, SkillProcessor skillProcessor, List<BattleCardBase> summonCards)
			{
				operationRecorder.ChangeResonance(true);
			};
			battleMgr.BattleEnemy.OnChangeDeckAfterEvent += delegate(int previousCount, SkillProcessor skillProcessor, List<BattleCardBase> summonCards)
			{
				operationRecorder.ChangeResonance(false);
			};
			// The event has no arguments, so the handler passes the side object to
			// RecordShortageDeck. It returns NullVfx so that the event's Vfx return value has an
			// object. The enemy handler below mirrors this one.
			battleMgr.BattlePlayer.OnShortageDeck += delegate()
			{
				operationRecorder.RecordShortageDeck(battleMgr.BattlePlayer);
				return NullVfx.GetInstance();
			};
			battleMgr.BattleEnemy.OnShortageDeck += delegate()
			{
				operationRecorder.RecordShortageDeck(battleMgr.BattleEnemy);
				return NullVfx.GetInstance();
			};
			// Takes a JSON snapshot with arguments (true, false) after a play completes. It skips
			// the snapshot if either side's class is dead, so the last state is not captured here
			// once the battle has been decided.
			battleMgr.BattlePlayer.OnPlayComplete += delegate()
			{
				if (!battleMgr.BattlePlayer.Class.IsDead && !battleMgr.BattleEnemy.Class.IsDead)
				{
					operationRecorder.RecordCurrentOperationJsonData(true, false);
				}
			};
			battleMgr.BattleEnemy.OnPlayComplete += delegate()
			{
				if (!battleMgr.BattlePlayer.Class.IsDead && !battleMgr.BattleEnemy.Class.IsDead)
				{
					operationRecorder.RecordCurrentOperationJsonData(true, false);
				}
			};
			// Only the player's turn-start handler records RecordTurnStartInfo for both sides, so
			// this info is recorded once per turn start, assuming both sides raise the event. Both
			// handlers pass BattlePlayer.IsSelfTurn rather than the enemy's flag, so the turn
			// owner is always read from the player side.
			battleMgr.BattlePlayer.OnTurnStartStart += delegate()
			{
				operationRecorder.RecordTurnStart(battleMgr.BattlePlayer.IsSelfTurn);
				operationRecorder.RecordTurnStartInfo(battleMgr.BattlePlayer, battleMgr.BattleEnemy);
			};
			battleMgr.BattleEnemy.OnTurnStartStart += delegate()
			{
				operationRecorder.RecordTurnStart(battleMgr.BattlePlayer.IsSelfTurn);
			};
			// Records that the turn start has finished, then takes the same alive-checked snapshot
			// as the play-complete handlers, and returns NullVfx. The enemy version is identical
			// and also reads the player's IsSelfTurn.
			battleMgr.BattlePlayer.OnTurnStartFinish += delegate()
			{
				operationRecorder.RecordTurnStartFinish(battleMgr.BattlePlayer.IsSelfTurn);
				if (!battleMgr.BattlePlayer.Class.IsDead && !battleMgr.BattleEnemy.Class.IsDead)
				{
					operationRecorder.RecordCurrentOperationJsonData(true, false);
				}
				return NullVfx.GetInstance();
			};
			battleMgr.BattleEnemy.OnTurnStartFinish += delegate()
			{
				operationRecorder.RecordTurnStartFinish(battleMgr.BattlePlayer.IsSelfTurn);
				if (!battleMgr.BattlePlayer.Class.IsDead && !battleMgr.BattleEnemy.Class.IsDead)
				{
					operationRecorder.RecordCurrentOperationJsonData(true, false);
				}
				return NullVfx.GetInstance();
			};
			// Turn-end start needs no side argument from this class, so both sides share
			// RecordTurnEnd directly.
			battleMgr.BattlePlayer.OnTurnEndStart += operationRecorder.RecordTurnEnd;
			battleMgr.BattleEnemy.OnTurnEndStart += operationRecorder.RecordTurnEnd;
			// RecordTurnEndFinish runs as soon as the event fires: true for the player, false for
			// the enemy. The snapshot is wrapped in InstantVfx.Create, so it and its alive check
			// run only when the returned Vfx executes, not when the event fires. Only these
			// turn-end snapshots pass true as the second argument.
			battleMgr.BattlePlayer.OnTurnEndFinish += delegate()
			{
				operationRecorder.RecordTurnEndFinish(true);
				return InstantVfx.Create(delegate
				{
					if (!battleMgr.BattlePlayer.Class.IsDead && !battleMgr.BattleEnemy.Class.IsDead)
					{
						operationRecorder.RecordCurrentOperationJsonData(true, true);
					}
				});
			};
			battleMgr.BattleEnemy.OnTurnEndFinish += delegate()
			{
				operationRecorder.RecordTurnEndFinish(false);
				return InstantVfx.Create(delegate
				{
					if (!battleMgr.BattlePlayer.Class.IsDead && !battleMgr.BattleEnemy.Class.IsDead)
					{
						operationRecorder.RecordCurrentOperationJsonData(true, true);
					}
				});
			};
			// Operation manager events are wired to the same recorder instance as the side events,
			// through the private overload.
			this.SetupOperateMgrEvents(operationRecorder, battleMgr);
			// BattleFinishWriteJsonData is attached only when the manager is a
			// NetworkStandardBattleMgr. For any other manager type the as-cast gives null and
			// nothing handles battle finish here.
			NetworkStandardBattleMgr networkStandardBattleMgr = battleMgr as NetworkStandardBattleMgr;
			if (networkStandardBattleMgr != null)
			{
				networkStandardBattleMgr.OnBattleFinish += operationRecorder.BattleFinishWriteJsonData;
			}
			// When the battle is a recovery, RecordBattleStartInfo is not called, so no second
			// battle start entry is recorded.
			if (!battleMgr.IsRecovery)
			{
				operationRecorder.RecordBattleStartInfo();
			}
		}

		/// <summary>
		/// Uses the stored _recorder, so SetupRecording must have run first. If this is called for
		/// a manager whose OperateMgr is already wired, every handler is attached again. A C# event
		/// keeps duplicate subscriptions, so each record call would then happen twice.
		/// </summary>
		public void SetupOperateMgrEvents(BattleManagerBase battleMgr)
		{
			this.SetupOperateMgrEvents(this._recorder, battleMgr);
		}

		/// <summary>
		/// Every handler here goes on battleMgr.OperateMgr. The actions it raises, such as attacks,
		/// evolves, selects, choices, fusion, skills and logs, are not tied to one side, so the
		/// side is not passed.
		/// </summary>
		private void SetupOperateMgrEvents(NetworkBattleReplayOperationRecorder operationRecorder, BattleManagerBase battleMgr)
		{
			// An attack is recorded in three steps: at start, after damage is executed, and when
			// the attack process is complete.
			battleMgr.OperateMgr.OnAttackStart += operationRecorder.RecordAttackStart;
			battleMgr.OperateMgr.OnAttackDamageExecuted += operationRecorder.RecordAttack;
			battleMgr.OperateMgr.OnAttackProcessComplete += operationRecorder.RecordAttackComplete;
			// Like the skill evolve pair, the evolve record is created just before the evolve and
			// updated right after it.
			battleMgr.OperateMgr.OnJustBeforeEvolve += operationRecorder.RecordEvolve;
			battleMgr.OperateMgr.OnRightAfterEvolve += operationRecorder.UpdateEvolveRecord;
			battleMgr.OperateMgr.OnStartSelect += operationRecorder.RecordStartSelect;
			battleMgr.OperateMgr.OnSelect += operationRecorder.RecordSelect;
			battleMgr.OperateMgr.OnStartMultipleSelect += operationRecorder.RecordMultipleStartSelect;
			battleMgr.OperateMgr.OnCompleteSelect += operationRecorder.RecordCompleteSelect;
			battleMgr.OperateMgr.OnStartChoice += operationRecorder.RecordStartChoice;
			battleMgr.OperateMgr.OnCompleteChoice += operationRecorder.RecordCompleteChoice;
			battleMgr.OperateMgr.OnCancelSelect += operationRecorder.RecordCancelSelect;
			battleMgr.OperateMgr.OnCancelChoice += operationRecorder.RecordCancelChoice;
			battleMgr.OperateMgr.OnStartFusion += operationRecorder.RecordStartFusion;
			battleMgr.OperateMgr.OnSelectFusion += operationRecorder.RecordSelectFusion;
			battleMgr.OperateMgr.OnCancelFusion += operationRecorder.RecordCancelFusion;
			battleMgr.OperateMgr.OnBeforeFusion += operationRecorder.RecordCompleteFusionSelect;
			// OnAfterFusion gets two handlers: this update, and the snapshot handler added further
			// down. If the event is raised as a plain multicast delegate, this one runs first, so
			// the fusion record is updated before the snapshot.
			battleMgr.OperateMgr.OnAfterFusion += delegate(BattleCardBase fusionCard)
			{
				operationRecorder.UpdateCompleteFusionRecord(fusionCard);
				return NullVfx.GetInstance();
			};
			battleMgr.OperateMgr.OnSkillProcessStart += operationRecorder.RecordSkillProcessStart;
			battleMgr.OperateMgr.OnSkillProcessEnd += operationRecorder.RecordSkillProcessEnd;
			battleMgr.OperateMgr.OnSkillVfxStart += operationRecorder.RecordSkillVfxStart;
			battleMgr.OperateMgr.OnSkillVfxEnd += operationRecorder.RecordSkillVfxEnd;
			battleMgr.OperateMgr.OnCreateSideLogCardData += operationRecorder.CreateSideLogCardData;
			battleMgr.OperateMgr.OnCreateSideLog += operationRecorder.AddSkillSideLog;
			battleMgr.OperateMgr.OnClearSideLog += operationRecorder.RecordClearSideLog;
			battleMgr.OperateMgr.OnCreateBattleLog += operationRecorder.RecordBattleLog;
			battleMgr.OperateMgr.OnUpdateBattleLog += operationRecorder.UpdateBattleLog;
			battleMgr.OperateMgr.OnUpdateBattleLogType += operationRecorder.UpdateBattleLogType;
			battleMgr.OperateMgr.OnUpdateBattleLogIsNecromance += operationRecorder.UpdateBattleLogIsNecromance;
			battleMgr.OperateMgr.OnRemoveLatestBattleLog += operationRecorder.RemoveLatestBattleLog;
			battleMgr.OperateMgr.OnAttachSkill += operationRecorder.RecordAttachSkill;
			// Effects created with or without build info both go to the same RecordEffect method.
			battleMgr.OperateMgr.OnCreateEffect += operationRecorder.RecordEffect;
			battleMgr.OperateMgr.OnCreateEffectWithoutBuildInfo += operationRecorder.RecordEffect;
			battleMgr.OperateMgr.OnShowSkillEffect += operationRecorder.RecordShowSkillEffect;
			battleMgr.OperateMgr.OnSkillInductionEffect += operationRecorder.RecordSkillInductionEffect;
			battleMgr.OperateMgr.OnShowIndependentEffect += operationRecorder.RecordShowIndependentEffect;
			battleMgr.OperateMgr.OnUpdateAttackableEffect += operationRecorder.RecordUpdateAttackableEffect;
			battleMgr.OperateMgr.OnUpdateSkillEffect += operationRecorder.RecordUpdateSkillEffect;
			battleMgr.OperateMgr.OnChangeAffiliation += operationRecorder.RecordChangeAffiliation;
			battleMgr.OperateMgr.OnChangeUnionBurstAndSkyboundArt += operationRecorder.RecordChangeUnionBurstAndSkyboundArt;
			battleMgr.OperateMgr.OnShowRepeatSkillEffect += operationRecorder.RecordShowRepeatSkillEffect;
			battleMgr.OperateMgr.OnGiveCantActivateFanfare += operationRecorder.RecordGiveCantActivateFanfare;
			battleMgr.OperateMgr.OnDepriveCantActivateFanfare += operationRecorder.RecordDepriveCantActivateFanfare;
			battleMgr.OperateMgr.OnLoseSkill += operationRecorder.RecordLoseSkill;
			battleMgr.OperateMgr.OnAttachShortageDeckWin += operationRecorder.RecordAttachShortageDeckWin;
			battleMgr.OperateMgr.OnSpecialWin += operationRecorder.RecordSpecialWin;
			battleMgr.OperateMgr.OnSpecialLose += operationRecorder.RecordSpecialLose;
			battleMgr.OperateMgr.OnEnterForceBerserk += operationRecorder.RecordClassInformationUi;
			// The card argument is ignored. The handler only takes the alive-checked snapshot once
			// an evolve completes, then returns NullVfx.
			battleMgr.OperateMgr.OnEvoleComplete += delegate(BattleCardBase fusionCard)
			{
				if (!battleMgr.BattlePlayer.Class.IsDead && !battleMgr.BattleEnemy.Class.IsDead)
				{
					operationRecorder.RecordCurrentOperationJsonData(true, false);
				}
				return NullVfx.GetInstance();
			};
			// Takes a snapshot after each attack unless one side's class is dead. Both card
			// arguments are unused.
			battleMgr.OperateMgr.OnAttackAfter += delegate(BattleCardBase selfCard, BattleCardBase enemyCard)
			{
				if (!battleMgr.BattlePlayer.Class.IsDead && !battleMgr.BattleEnemy.Class.IsDead)
				{
					operationRecorder.RecordCurrentOperationJsonData(true, false);
				}
				return NullVfx.GetInstance();
			};
			// This second OnAfterFusion handler takes the snapshot that follows the fusion record
			// update above.
			battleMgr.OperateMgr.OnAfterFusion += delegate(BattleCardBase fusionCard)
			{
				if (!battleMgr.BattlePlayer.Class.IsDead && !battleMgr.BattleEnemy.Class.IsDead)
				{
					operationRecorder.RecordCurrentOperationJsonData(true, false);
				}
				return NullVfx.GetInstance();
			};
			// Attached as a method group, so the event's own arguments go straight to
			// RecordCurrentOperationJsonData. Unlike the player and enemy turn-end handlers, there
			// is no fixed flag and no alive check here.
			battleMgr.OperateMgr.OnTurnEndFinish += operationRecorder.RecordCurrentOperationJsonData;
		}
	}
}
