using Wizard.Battle.View.Vfx;

/// <summary>
/// The side the person at the screen plays: its choices come from the operations the screen
/// sends.
/// </summary>
public class BattlePlayer : BattlePlayerBase
{
    public BattlePlayer(BattleManagerBase battleMgr, object resourceMgr)
        : base(battleMgr, true, resourceMgr)
    {
    }

    /// <summary>The player's side shown by the battle camera on the field, with its options.</summary>
    public BattlePlayer(BattleManagerBase battleMgr, BattleCamera battleCamera, BackGroundBase backGround, Wizard.Battle.IInnerOptionsBuilder innerOptionsBuilder)
        : base(battleMgr, true, backGround, innerOptionsBuilder)
    {
    }

    /// <summary>Starts the player's turn (network battles start turns under their control); log says why.</summary>
    public virtual VfxBase StartTurnControl(string log = "")
    {
        Wizard.LocalLog.AccumulateTraceLog("StartTurnControl player " + log);
        return BattleMgr.StartTurnOf(this);
    }

    /// <summary>
    /// The side's state is rebuilt: the hand's cards show with their costs (the replayed draws played no effects)
    /// and what can be played is shown again.
    /// </summary>
    public VfxBase Recovery()
    {
        return SequentialVfxPlayer.Create(
            InstantVfx.Create(() => HandCardList.ForEach(c => { if (c.BattleCardView != null) c.BattleCardView.GameObject.SetActive(true); })),
            InstantVfx.Create(RecoveryCardViews), UpdateHandCardsCost(false, true),
            UpdateHandCardsPlayability(true));
    }
}
