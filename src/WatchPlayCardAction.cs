/*
 * Queues the animations for card plays and for target, choice and fusion selection as
 * SequentialVfxPlayer steps on the battle manager's VfxMgr, so they run in order. Player moves and
 * admin-watch sessions get their own queues, and other opponent moves fall back to
 * PlayHandCardReflection. StartSelect and StartSelectFusion resolve the acting card from a hand
 * index and queue the hiding of its hand info first. CreateAfterSelectVfx supplies the final play
 * step from _selectedCards.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

public class WatchPlayCardAction : PlayHandCardReflection
{
	public WatchPlayCardAction(BattleManagerBase battleMgr, OperateMgr operateMgr, NetworkBattleData networkBattleData) : base(battleMgr, operateMgr, networkBattleData)
	{
	}
	protected override void PlayMove(BattleCardBase playedCard, bool isPlayer = false, List<int> choiceId = null, bool isChoice = false)
	{
		// Choice plays that carry ids are dropped for the player or an admin, so neither the queue
		// below nor the base path runs.
		if (isChoice && choiceId != null && (isPlayer || GameMgr.GetIns().IsAdmin))
		{
			return;
		}
		if (GameMgr.GetIns().IsAdminWatch || isPlayer)
		{
			SequentialVfxPlayer sequenceVfx = SequentialVfxPlayer.Create(new VfxBase[0]);
			// A nonzero mutationAfterCardId adds a first step that hides the card's hand info and
			// playable effect.
			if (_networkBattleData.GetReceiveData().mutationAfterCardId != 0)
			{
				sequenceVfx.Register<InstantVfx>(InstantVfx.Create(delegate
				{
					playedCard.BattleCardView.HideHandCardInfo();
					playedCard.BattleCardView.HideCanPlayEffect();
				}));
			}
			// The card is set first and then played with the choice ids, and the whole sequence is
			// queued as one unit.
			sequenceVfx.Register<VfxBase>(_operateMgr.InitSetCard(playedCard, isPlayer, false, false, false, false, true, false, false));
			sequenceVfx.Register<VfxBase>(_operateMgr.PlayCard(playedCard, isPlayer, null, false, choiceId, false));
			_battleMgr.VfxMgr.RegisterSequentialVfx<SequentialVfxPlayer>(sequenceVfx);
		}
		else
		{
			base.PlayMove(playedCard, isPlayer, choiceId, isChoice);
		}
	}
	protected override void PlayActionMove(BattleCardBase receivedCard, List<BattleCardBase> targetCards, bool isPlayer = false, List<int> choiceId = null)
	{
		if (isPlayer || GameMgr.GetIns().IsAdmin)
		{
			return;
		}
		base.PlayActionMove(receivedCard, targetCards, isPlayer, choiceId);
	}
	/// <summary>
	/// The body is empty, so no echo is sent for any card or action type.
	/// </summary>
	protected override void SendEcho(BattleCardBase receivedCard, NetworkBattleDefine.PlayActionType actionType)
	{
	}
	public override void StartSelect(int actingCardIndex, bool isPlayer = true)
	{
		SequentialVfxPlayer sequenceVfx = SequentialVfxPlayer.Create(new VfxBase[0]);
		BattleCardBase indexToCardBase = NetworkBattleGenericTool.GetIndexToCardBase(_battleMgr, _battleMgr.GetBattlePlayer(isPlayer), actingCardIndex);
		Skill_transform accelerateOrCrystallizeTransformSkill = indexToCardBase.GetAccelerateOrCrystallizeTransformSkill();
		bool isTransform = accelerateOrCrystallizeTransformSkill != null;
		sequenceVfx.Register<InstantVfx>(InstantVfx.Create(delegate
		{
			indexToCardBase.BattleCardView.HideHandCardInfo();
			// The opponent's hand playability is refreshed inside the queued step, so it happens
			// when the sequence reaches it, not at call time.
			if (!isPlayer && GameMgr.GetIns().IsAdminWatch)
			{
				_battleMgr.BattleEnemy.UpdateHandCardsPlayability(true);
			}
		}));
		// isTransform tells InitSetCard whether an accelerate or crystallize transform skill
		// exists, and that same skill goes to the start-select effect.
		sequenceVfx.Register<VfxBase>(_operateMgr.InitSetCard(indexToCardBase, isPlayer, true, false, false, isTransform, true, false, false));
		sequenceVfx.Register<VfxBase>(CreateStartSelectVfx(indexToCardBase, false, false, accelerateOrCrystallizeTransformSkill));
		_battleMgr.VfxMgr.RegisterSequentialVfx<SequentialVfxPlayer>(sequenceVfx);
	}
	public override void StartChoiceSelect(int actingCardIndex, bool isPlayer = true)
	{
		SequentialVfxPlayer sequenceVfx = SequentialVfxPlayer.Create(new VfxBase[0]);
		BattleCardBase cardClone = NetworkBattleGenericTool.GetIndexToCardBase(_battleMgr, _battleMgr.GetBattlePlayer(isPlayer), actingCardIndex);
		Skill_transform accelerateOrCrystallizeTransformSkill = cardClone.GetAccelerateOrCrystallizeTransformSkill();
		BattleCardBase transformTargetCardClone = null;
		if (accelerateOrCrystallizeTransformSkill != null)
		{
			// Foil owner cards use TransformId plus one, so TransformId 100 gives 101 when foil
			// and 100 otherwise.
			int trasnformedCardId = accelerateOrCrystallizeTransformSkill.TransformId + ((!accelerateOrCrystallizeTransformSkill.SkillPrm.ownerCard.BaseParameter.IsFoil) ? 0 : 1);
			transformTargetCardClone = _battleMgr.CreateTransformCardRegisterVfx(cardClone, trasnformedCardId, isPlayer, null, false, false);
		}
		// Skills come from the transformed clone when there is one, and FirstOrDefault gives null
		// when none exist.
		SkillBase skillBase = GetSelectSkills((transformTargetCardClone == null) ? cardClone : transformTargetCardClone, false).FirstOrDefault();
		sequenceVfx.Register<VfxBase>(CreateStartChoiceSelectVfx(cardClone, skillBase, false, transformTargetCardClone));
		_battleMgr.VfxMgr.RegisterSequentialVfx<SequentialVfxPlayer>(sequenceVfx);
	}
	public override void StartSelectFusion(int actingCardIndex, bool isPlayer = true)
	{
		SequentialVfxPlayer sequenceVfx = SequentialVfxPlayer.Create(new VfxBase[0]);
		BattleCardBase indexToCardBase = NetworkBattleGenericTool.GetIndexToCardBase(_battleMgr, _battleMgr.GetBattlePlayer(isPlayer), actingCardIndex);
		sequenceVfx.Register<InstantVfx>(InstantVfx.Create(delegate
		{
			indexToCardBase.BattleCardView.HideHandCardInfo();
			if (!isPlayer && GameMgr.GetIns().IsAdminWatch)
			{
				_battleMgr.BattleEnemy.UpdateHandCardsPlayability(true);
			}
		}));
		// _battleMgr must be a NetworkWatchBattleMgr; with any other type the as cast yields null
		// and this call throws.
		sequenceVfx.Register<VfxBase>((_battleMgr as NetworkWatchBattleMgr).CreateVfxResetPositionByCardBase(indexToCardBase, null));
		sequenceVfx.Register<VfxBase>(CreateStartFusionSelectVfx(indexToCardBase));
		_battleMgr.VfxMgr.RegisterSequentialVfx<SequentialVfxPlayer>(sequenceVfx);
	}
	protected override VfxBase CreateAfterSelectVfx(BattleCardBase actingCard, List<int> selectedChoiceCardIds, bool isPlayer, bool isChoiceBrave)
	{
		return _operateMgr.PlayCard(actingCard, isPlayer, _selectedCards, false, selectedChoiceCardIds, isChoiceBrave);
	}
}
