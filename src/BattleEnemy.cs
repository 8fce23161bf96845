using Wizard.Battle.View.Vfx;

/// <summary>
/// The opposing side. In a solo battle the AI plays it: EnableEnemyAI decides whether the AI
/// takes its turns.
/// </summary>
public class BattleEnemy : BattlePlayerBase
{
    public bool EnableEnemyAI { get; set; }

    public BattleEnemy(BattleManagerBase battleMgr, object resourceMgr)
        : base(battleMgr, false, resourceMgr)
    {
        EnableEnemyAI = true;
    }

    /// <summary>The opposing side shown by the battle camera on the field, with its kind of opponent's options.</summary>
    public BattleEnemy(BattleManagerBase battleMgr, BattleCamera battleCamera, BackGroundBase backGround, Wizard.Battle.IInnerOptionsBuilder innerOptionsBuilder)
        : base(battleMgr, false, backGround, innerOptionsBuilder)
    {
        EnableEnemyAI = true;
    }

    /// <summary>Starts the enemy's turn (network battles start turns under their control); log says why.</summary>
    public virtual VfxBase StartTurnControl(string log = "")
    {
        Wizard.LocalLog.AccumulateTraceLog("StartTurnControl enemy " + log);
        return BattleMgr.StartTurnOf(this);
    }

    /// <summary>The side's state is rebuilt: its cards show where they are and what can be played is shown again.</summary>
    public VfxBase Recovery()
    {
        return SequentialVfxPlayer.Create(InstantVfx.Create(RecoveryCardViews), UpdateHandCardsPlayability(true));
    }

    /// <summary>The enemy's leader shows that the computer is thinking.</summary>
    public VfxBase CreateThinkingVfx(BattleManagerBase battleMgr)
    {
        var view = Class != null ? Class.ClassBattleCardView : null;
        if (view == null || view.ClassCharacter == null || battleMgr.IsBattleEnd)
            return NullVfx.GetInstance();
        return view.ClassCharacter.SetWaiting(true);
    }
}
