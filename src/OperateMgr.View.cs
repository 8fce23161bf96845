using Wizard.Battle.View;

public partial class OperateMgr
{
    /// <summary>
    /// Both sides' battle views back to rest (the battle is over): drags, targets, alerts, popups
    /// and side logs go.
    /// </summary>
    public void AllClearBattleView()
    {
        foreach (var side in new BattlePlayerBase[] { _battleMgr.BattlePlayer, _battleMgr.BattleEnemy })
        {
            var view = side != null ? side.BattleView as BattlePlayerViewBase : null;
            if (view != null)
                view.AllClear(true);
        }
    }
}
