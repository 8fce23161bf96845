using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The operations a side performs in a battle, from the screen's input, the AI or a replay:
/// play a card, attack, evolve, end the turn. Each returns the effect to play; an operation the
/// rules refuse changes nothing and returns an empty effect.
/// </summary>
public partial class OperateMgr
{
    private readonly BattleManagerBase _battleMgr;

    /// <summary>
    /// Called after every accepted operation with its name ("play", "attack", "evolve",
    /// "turn_end") and the card it was done with.
    /// </summary>
    public event Action<string, BattleCardBase> OnOperate;

    /// <summary>Listens to the operations before the others (the recovery file takes a move before it is sent).</summary>
    public void AddFirstOnOperate(Action<string, BattleCardBase> handler)
    {
        OnOperate = handler + OnOperate;
    }

    public event Action OnTurnEnd;

    public OperateMgr(BattleManagerBase battleMgr)
    {
        _battleMgr = battleMgr;
    }

    private BattlePlayerBase GetPlayer(bool isPlayer)
    {
        return _battleMgr.GetBattlePlayer(isPlayer);
    }

    /// <summary>The cards the last operation was done to: the chosen skill targets of a play or evolve, the attacked card.</summary>
    public List<BattleCardBase> LastTargets { get; private set; }

    private VfxBase Done(bool accepted, string name, BattleCardBase card)
    {
        if (!accepted)
            return NullVfx.GetInstance();
        if (OnOperate != null)
            OnOperate(name, card);
        return InstantVfx.Create(() => { });
    }

    /// <summary>
    /// Plays a card from the side's hand; skillTargets are the cards the player picked for the
    /// card's skills.
    /// </summary>
    public VfxBase PlayCard(BattleCardBase card, bool isPlayer, List<BattleCardBase> skillTargets = null, bool isSkipVfx = false,
        object choiceInfo = null, bool isRecovery = false, bool isChoiceBrave = false)
    {
        var player = GetPlayer(isPlayer);
        // The card played is the hand card, or the card its accelerate or crystallize turned it into.
        var played = card;
        System.Action<BattleCardBase, BattleCardBase, bool> told = (handCard, playCard, isReplay) => played = playCard;
        player.OnPlayCard += told;
        bool accepted = player.PlayCard(card, _battleMgr.SkillProcessor, skillTargets);
        player.OnPlayCard -= told;
        LastTargets = skillTargets;
        var done = Done(accepted, "play", card);
        return accepted ? VfxChain.Of(new List<VfxBase> { done, played.CallOnPlay() }) : done;
    }

    public VfxBase Attack(BattleCardBase attacker, BattleCardBase target, bool isPlayer)
    {
        var player = GetPlayer(isPlayer);
        bool damaged = false;
        // The damage told is what each fighter took (a damage cut or barrier counted), as the replay deals it again.
        bool accepted = player.Attack(attacker, target, _battleMgr.SkillProcessor,
            () => { if (OnAttackStart != null) OnAttackStart(attacker, target); },
            (dealDamage, receiveDamage) => { damaged = true; if (OnAttackDamageExecuted != null) OnAttackDamageExecuted(attacker, target, dealDamage, receiveDamage); });
        if (!accepted)
            return NullVfx.GetInstance();
        // An attack its attack skills stopped deals no damage; it is told done all the same.
        if (!damaged && OnAttackDamageExecuted != null)
            OnAttackDamageExecuted(attacker, target, 0, 0);
        if (OnAttackProcessComplete != null)
            OnAttackProcessComplete(attacker);
        LastTargets = new List<BattleCardBase> { target };
        var vfxs = new List<VfxBase> { Done(true, "attack", attacker) };
        if (OnAttackAfter != null)
            vfxs.AddRange(OnAttackAfter.GetInvocationList().Cast<Func<BattleCardBase, BattleCardBase, VfxBase>>().Select(f => f(attacker, target)));
        return VfxChain.Of(vfxs);
    }

    public VfxBase EvolutionCard(BattleCardBase card, bool isPlayer, List<BattleCardBase> skillTargets = null, object choiceInfo = null)
    {
        var player = GetPlayer(isPlayer);
        // The evolve's effects are queued before those of the skills it sets off (queued as they resolve).
        VfxBase evolved = null;
        if (player.CanEvolve(card))
            _battleMgr.VfxMgr.RegisterSequentialVfx(new DelaySetupVfx(() => evolved));
        bool accepted = player.Evolve(card, _battleMgr.SkillProcessor, skillTargets);
        if (!accepted)
            return NullVfx.GetInstance();
        if (OnRightAfterEvolve != null)
            OnRightAfterEvolve(card);
        LastTargets = skillTargets;
        var vfxs = new List<VfxBase> { Done(true, "evolve", card) };
        if (OnEvoleComplete != null)
            vfxs.AddRange(OnEvoleComplete.GetInvocationList().Cast<Func<BattleCardBase, VfxBase>>().Select(f => f(card)));
        evolved = VfxChain.Of(vfxs);
        return InstantVfx.Create(() => { });
    }

    /// <summary>
    /// Ends the turn of the side whose turn it is. isPlayer tells which side asks; a side
    /// cannot end the other's turn.
    /// </summary>
    public VfxBase TurnEndOperation(bool isPlayer)
    {
        if (_battleMgr.IsBattleEnd || _battleMgr.TurnPlayer.IsPlayer != isPlayer)
            return NullVfx.GetInstance();
        var card = _battleMgr.TurnPlayer.Class;
        if (_touchControl != null)
            _touchControl.ForceEnd();
        _battleMgr.TurnEnd();
        if (OnTurnEnd != null)
            OnTurnEnd();
        if (OnTurnEndFinish != null && !_battleMgr.IsBattleEnd)
            OnTurnEndFinish(true, true);
        return Done(true, "turn_end", card);
    }

    private TouchControl _touchControl;

    /// <summary>The player's touches; a gesture in progress ends when a turn ends.</summary>
    public void SetTouchControl(TouchControl touchControl)
    {
        _touchControl = touchControl;
    }

    /// <summary>Whether the player's last turn end came by itself (time over, auto) rather than by the button.</summary>
    public bool IsLastTurnEndAuto { get; private set; }

    public VfxBase PlayerTurnEnd(bool isAuto = true)
    {
        IsLastTurnEndAuto = isAuto;
        return TurnEndOperation(true);
    }
}
