/*
 * Replays a recorded battle by turning each received replay operation into a call on a
 * NewReplayOperationCollection, one call per operation. The two factory overrides make the base
 * receiver build replay versions of the play-card and in-play actions. The only state kept between
 * calls is for the mulligan. A flag tells apart the two MulliganEnd operations of a mulligan. The
 * effect returned by the second one is held back until the next Draw operation has been queued.
 * Callers must deliver operations in recorded order, because that held effect depends on a Draw
 * arriving after the second MulliganEnd.
 */
using Cute;
using UnityEngine;

/// <summary>
/// Receiver used for replays; apart from the two action factories, its behavior comes from
/// StartReplayOperate and the two mulligan fields below.
/// </summary>
public class NewReplayOperateReceive : OperateReceive
{
	/// <summary>
	/// Starts true and flips on every MulliganEnd, so the first, third, fifth… MulliganEnd take the
	/// swap path and the second, fourth… take the second-mulligan path.
	/// </summary>
	private bool _isFirstMulligan = true;

	/// <summary>
	/// The mulligan's end effect (the kept cards going to the hands), queued after the first turn's draw: the battle
	/// queues that draw first (its first turn starts while the end is made: NetworkMulliganPhase.EndMulligan).
	/// </summary>
	private Wizard.Battle.View.Vfx.VfxBase _mulliganEndVfx;

	/// <summary>
	/// Keeps no state of its own; all four arguments go to the base, which supplies the _battleMgr,
	/// _operateMgr and _networkBattleData fields used below.
	/// </summary>
	public NewReplayOperateReceive(NetworkBattleManagerBase networkBattleMgr, RegisterActionManager registerCardList, OperateMgr operateMgr, NetworkBattleData networkBattleData)
		: base(networkBattleMgr, registerCardList, operateMgr, networkBattleData)
	{
	}

	/// <summary>
	/// Factory override so play-card actions are built as ReplayPlayCardAction; unlike the in-play
	/// action it also receives the battle data.
	/// </summary>
	protected override PlayHandCardReflection CreateNetworkPlayCardAction()
	{
		return new ReplayPlayCardAction(_battleMgr, _operateMgr, _networkBattleData);
	}

	/// <summary>
	/// Factory override so in-play actions are built as ReplayInPlayAction from the battle manager
	/// and operate manager only.
	/// </summary>
	protected override InPlayCardReflection CreateNetworkInPlayAction()
	{
		return new ReplayInPlayAction(_battleMgr, _operateMgr);
	}

	/// <summary>
	/// Handles one received operation by switching on receiveData.Operation; apart from Operation,
	/// only IsChoiceBraveData is read. Operation types with no case fall through the switch and do
	/// nothing, since there is no default branch.
	/// </summary>
	public void StartReplayOperate(NewReplayOperationCollection networkOperationCollection, NetworkBattleReceiver.ReplayReceiveData receiveData)
	{
		switch (receiveData.Operation)
		{
		// Dealing is the only step of the mulligan start and touches neither mulligan field.
		case NetworkBattleReceiver.ReplayOperationType.MulliganStart:
			networkOperationCollection.DealOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.MulliganEnd:
			// Trace: the first MulliganEnd sees true, sets false and swaps. The second sees false,
			// sets true and stores the end effect, so the pair leaves the flag ready for another
			// pair.
			if (_isFirstMulligan)
			{
				_isFirstMulligan = false;
				// The first end passes only the opponent and player mulligan handlers, and nothing
				// is kept from it.
				networkOperationCollection.SwapOperation(OnReceiveOpponentMulligan, OnReceivePlayerMulligan);
			}
			else
			{
				_isFirstMulligan = true;
				// The second end also passes OnEndMulligan and keeps the returned effect instead
				// of registering it, so it stays pending until a Draw operation arrives.
				_mulliganEndVfx = networkOperationCollection.SecondMulliganOperation(OnReceiveOpponentMulligan, OnReceivePlayerMulligan, OnEndMulligan);
			}
			break;
		// Each turn phase has separate start and finish operations, dispatched one to one with no
		// shared state.
		case NetworkBattleReceiver.ReplayOperationType.TurnStart:
			networkOperationCollection.TurnStartOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.TurnStartFinish:
			networkOperationCollection.TurnStartFinishOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.TurnEnd:
			networkOperationCollection.TurnEndOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.TurnEndFinish:
			networkOperationCollection.TurnEndFinishOperation();
			break;
		// Point-related operations (PP total, PP, BP, EP add and EP set) map one to one onto their
		// collection methods.
		case NetworkBattleReceiver.ReplayOperationType.AddPpTotal:
			networkOperationCollection.AddPpTotalOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.AddPp:
			networkOperationCollection.AddPpOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.AddBp:
			networkOperationCollection.AddBpOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.AddEp:
			networkOperationCollection.AddEpOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.SetEp:
			networkOperationCollection.SetEpOperation();
			break;
		// The Draw operation is the only one that releases the pending mulligan end effect.
		case NetworkBattleReceiver.ReplayOperationType.Draw:
			networkOperationCollection.DrawCardOperation();
			// The pending effect is registered only after DrawCardOperation, so the draw is queued
			// ahead of it; the null check skips every Draw that has no effect pending.
			if (_mulliganEndVfx != null)
				_battleMgr.VfxMgr.RegisterSequentialVfx(_mulliganEndVfx);
			// Cleared on every Draw so the end effect is registered at most once, by the first
			// Draw after the second MulliganEnd.
			_mulliganEndVfx = null;
			break;
		// A token draw leaves any pending mulligan end effect waiting for a normal Draw.
		case NetworkBattleReceiver.ReplayOperationType.TokenDraw:
			networkOperationCollection.TokenDrawCardOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.CreateReservedCard:
			networkOperationCollection.CreateReservedCardOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.Play:
			// One Play operation type covers two paths; the flag on the received data picks the
			// choice-brave play over the normal hand-card play.
			if (receiveData.IsChoiceBraveData)
			{
				networkOperationCollection.PlayChoiceBraveCardOperation();
			}
			else
			{
				networkOperationCollection.PlayHandCardOperation();
			}
			break;
		case NetworkBattleReceiver.ReplayOperationType.ShowWhenPlayEffect:
			networkOperationCollection.ShowWhenPlayEffectOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.SummonToken:
			networkOperationCollection.SummonTokenOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.SummonCard:
			networkOperationCollection.SummonCardOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.AttackStart:
			networkOperationCollection.AttackStartOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.Attack:
			networkOperationCollection.AttackOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.CostChange:
			networkOperationCollection.CostChangeOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.RemoveCostChange:
			networkOperationCollection.RemoveCostChangeOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.PowerUp:
			networkOperationCollection.PowerUpOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.GainPowerDown:
			networkOperationCollection.GainPowerDownOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.SetPowerDown:
			networkOperationCollection.SetPowerDownOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.DepriveBuff:
			networkOperationCollection.DepriveBuffOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.SpellCharge:
			networkOperationCollection.SpellChargeOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.Damage:
			networkOperationCollection.DamageOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.Heal:
			networkOperationCollection.HealOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.Discard:
			networkOperationCollection.DiscardOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.DestroyOrBanish:
			networkOperationCollection.DestroyOrBanishOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.Evolve:
			networkOperationCollection.EvolveOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.SkillEvolve:
			networkOperationCollection.SkillEvolveOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.Return:
			networkOperationCollection.ReturnOperation();
			break;
		// Select, choice and fusion each have start, pick or complete, and cancel operations,
		// mapped one to one onto collection methods.
		case NetworkBattleReceiver.ReplayOperationType.StartSelect:
			networkOperationCollection.StartSelectOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.Select:
			networkOperationCollection.SelectOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.CompSelect:
			networkOperationCollection.CompleteSelectOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.CancelSelect:
			networkOperationCollection.CancelSelectOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.StartChoice:
			networkOperationCollection.StartChoiceOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.CompChoice:
			networkOperationCollection.CompleteChoiceOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.CancelChoice:
			networkOperationCollection.CancelChoiceOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.StartFusion:
			networkOperationCollection.StartFusionOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.SelectFusion:
			networkOperationCollection.SelectFusionOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.CompFusion:
			networkOperationCollection.CompleteFusionOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.CancelFusion:
			networkOperationCollection.CancelFusionOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.ChantCountChange:
			networkOperationCollection.ChantCountChangeOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.ChangeWhiteRitualStack:
			networkOperationCollection.ChangeWhiteRitualStackOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.Necromance:
			networkOperationCollection.Necromance();
			break;
		case NetworkBattleReceiver.ReplayOperationType.ChangeMaxAttackableCount:
			networkOperationCollection.ChangeMaxAttackableCountOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.UpdateDeck:
			networkOperationCollection.UpdateDeckOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.IndexChange:
			networkOperationCollection.IndexChangeOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.Metamorphose:
			networkOperationCollection.MetamorphoseOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.Geton:
			networkOperationCollection.GetonOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.Getoff:
			networkOperationCollection.GetoffOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.Unite:
			networkOperationCollection.UniteOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.OpenCard:
			networkOperationCollection.OpenCardOperation();
			break;
		// AttachSkill has no handler of its own and falls through to the same skill-effect call as
		// ShowSkillEffect.
		case NetworkBattleReceiver.ReplayOperationType.AttachSkill:
		case NetworkBattleReceiver.ReplayOperationType.ShowSkillEffect:
			networkOperationCollection.ShowSkillEffectOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.ShowSkillInductionEffect:
			networkOperationCollection.ShowSkillInductionEffect();
			break;
		case NetworkBattleReceiver.ReplayOperationType.ShowIndependentEffect:
			networkOperationCollection.ShowIndependentEffect();
			break;
		case NetworkBattleReceiver.ReplayOperationType.ChangeAffiliation:
			networkOperationCollection.ChangeAffiliationOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.OnChangeUnionBurstAndSkyboundArt:
			networkOperationCollection.ShowChangeUnionBurstAndSkyboundArtEffect();
			break;
		case NetworkBattleReceiver.ReplayOperationType.ShowRepeatSkillEffect:
			networkOperationCollection.ShowRepeatSkillEffect();
			break;
		case NetworkBattleReceiver.ReplayOperationType.GiveCantActivateFanfare:
			networkOperationCollection.GiveCantActivateFanfareOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.DepriveCantActivateFanfare:
			networkOperationCollection.DepriveCantActivateFanfareOperation();
			break;
		case NetworkBattleReceiver.ReplayOperationType.LoseSkill:
			networkOperationCollection.LoseSkillOperation();
			break;
		// The Update operations each refresh one piece of shown state through a matching
		// collection method.
		case NetworkBattleReceiver.ReplayOperationType.UpdateHandInfo:
			networkOperationCollection.UpdateHandInfo();
			break;
		case NetworkBattleReceiver.ReplayOperationType.UpdateChoiceBraveButtonEffet:
			networkOperationCollection.UpdateChoiceBraveButtonEffet();
			break;
		case NetworkBattleReceiver.ReplayOperationType.UpdateInplayInfo:
			networkOperationCollection.UpdateInplayInfo();
			break;
		case NetworkBattleReceiver.ReplayOperationType.UpdateDeckInfo:
			networkOperationCollection.UpdateDeckInfo();
			break;
		case NetworkBattleReceiver.ReplayOperationType.UpdateAttachedCardInfo:
			networkOperationCollection.UpdateAttachedCardInfo();
			break;
		case NetworkBattleReceiver.ReplayOperationType.UpdateFusionCardInfo:
			networkOperationCollection.UpdateFusionCardInfo();
			break;
		case NetworkBattleReceiver.ReplayOperationType.UpdateStatusPanel:
			networkOperationCollection.UpdateStatusPanel();
			break;
		// The names differ here: UpdateBattleInfo calls UpdateBattleLog, and further down
		// UpdateAvatarBattleDescInfo calls UpdateAvatarBattleDescValueList.
		case NetworkBattleReceiver.ReplayOperationType.UpdateBattleInfo:
			networkOperationCollection.UpdateBattleLog();
			break;
		case NetworkBattleReceiver.ReplayOperationType.UpdateClassInfoUi:
			networkOperationCollection.UpdateClassInfoUi();
			break;
		case NetworkBattleReceiver.ReplayOperationType.UpdateMyRotationBonus:
			networkOperationCollection.UpdateMyRotationBonus();
			break;
		case NetworkBattleReceiver.ReplayOperationType.UpdateAvatarBattleDescInfo:
			networkOperationCollection.UpdateAvatarBattleDescValueList();
			break;
		case NetworkBattleReceiver.ReplayOperationType.UpdateAttackableEffect:
			networkOperationCollection.UpdateAttackableEffect();
			break;
		// Skill processing and skill effect start and end are separate operations, dispatched with
		// no state kept here.
		case NetworkBattleReceiver.ReplayOperationType.SkillProcessStart:
			networkOperationCollection.SkillProcessStart();
			break;
		case NetworkBattleReceiver.ReplayOperationType.SkillVfxStart:
			networkOperationCollection.SkillVfxStart();
			break;
		case NetworkBattleReceiver.ReplayOperationType.SkillVfxEnd:
			networkOperationCollection.SkillVfxEnd();
			break;
		case NetworkBattleReceiver.ReplayOperationType.ClearSideLog:
			networkOperationCollection.ClearSideLog();
			break;
		case NetworkBattleReceiver.ReplayOperationType.ClearDestroyedCardList:
			networkOperationCollection.ClearDestroyedCardList();
			break;
		case NetworkBattleReceiver.ReplayOperationType.PlayEmotion:
			networkOperationCollection.PlayEmotion();
			break;
		// Deck-shortage and special win and lose results each have their own operation and
		// collection call, separate from BattleFinish.
		case NetworkBattleReceiver.ReplayOperationType.AttachShortageDeckWin:
			networkOperationCollection.AttachShortageDeckWin();
			break;
		case NetworkBattleReceiver.ReplayOperationType.ShortageDeckWin:
			networkOperationCollection.ShortageDeckWin();
			break;
		case NetworkBattleReceiver.ReplayOperationType.ShortageDeckLose:
			networkOperationCollection.ShortageDeckLose();
			break;
		case NetworkBattleReceiver.ReplayOperationType.SpecialWin:
			networkOperationCollection.SpecialWin();
			break;
		case NetworkBattleReceiver.ReplayOperationType.SpecialLose:
			networkOperationCollection.SpecialLose();
			break;
		// BattleFinish leaves both mulligan fields unchanged; the flag is reset only by a second
		// MulliganEnd and the pending effect only by a Draw.
		case NetworkBattleReceiver.ReplayOperationType.BattleFinish:
			networkOperationCollection.BattleFinish();
			break;
		}
	}
}
