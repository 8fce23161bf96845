using System;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The steps of attacks, evolves, turn ends and special wins, told to the recorders.
/// </summary>
public partial class OperateMgr
{
    /// <summary>An attack begins: the attacker and its target.</summary>
    public event Action<BattleCardBase, BattleCardBase> OnAttackStart;

    /// <summary>The attack's damage is dealt: attacker, target, the damage dealt and the damage taken back.</summary>
    public event Action<BattleCardBase, BattleCardBase, int, int> OnAttackDamageExecuted;

    /// <summary>The attack and all it set off are over.</summary>
    public event Action<BattleCardBase> OnAttackProcessComplete;

    /// <summary>After an attack; the handlers' effects play then.</summary>
    public event Func<BattleCardBase, BattleCardBase, VfxBase> OnAttackAfter;

    /// <summary>Right after a card evolved.</summary>
    public event Action<BattleCardBase> OnRightAfterEvolve;

    /// <summary>An evolve is complete; the handlers' effects play then.</summary>
    public event Func<BattleCardBase, VfxBase> OnEvoleComplete;

    /// <summary>A turn end is over (record the effects, it was a turn end).</summary>
    public event Action<bool, bool> OnTurnEndFinish;

    /// <summary>A special win of the card's side (the class card of the winner).</summary>
    public event Action<BattleCardBase> OnSpecialWin;

    /// <summary>A special loss of the card's side (the class card of the loser).</summary>
    public event Action<BattleCardBase> OnSpecialLose;

    // The skill process and skill effect events themselves are declared with the replay
    // recording hooks (OperateMgr.ReplayRecord.cs); these raise them.

    public void CallOnSkillProcessStart()
    {
        if (OnSkillProcessStart != null)
            OnSkillProcessStart();
    }

    public void CallOnSkillProcessEnd()
    {
        if (OnSkillProcessEnd != null)
            OnSkillProcessEnd();
    }

    /// <summary>The skills' effects, told to the listeners when they start and when they end.</summary>
    public VfxBase WrapSkillVfx(VfxBase skillVfx)
    {
        if (OnSkillVfxStart == null && OnSkillVfxEnd == null)
            return skillVfx;
        return VfxChain.Of(
            InstantVfx.Create(() => { if (OnSkillVfxStart != null) OnSkillVfxStart(); }),
            skillVfx,
            InstantVfx.Create(() => { if (OnSkillVfxEnd != null) OnSkillVfxEnd(); }));
    }

    /// <summary>A side won by a skill: the winner's win and the loser's loss are told.</summary>
    public void CallOnSpecialResult(BattlePlayerBase winner)
    {
        if (OnSpecialWin != null)
            OnSpecialWin(winner.Class);
        if (OnSpecialLose != null)
            OnSpecialLose(winner.Opponent.Class);
    }
}
