/// <summary>
/// Touches of a watcher: the watched players' cards are never operated, so no gesture starts.
/// </summary>
public class WatchTouchControl : TouchControl
{
    public WatchTouchControl(BattleManagerBase battleMgr, BattleCamera battleCamera, BackGroundBase backGround)
        : base(battleMgr, battleCamera, backGround)
    {
    }

    protected override bool CanStartTouch()
    {
        return false;
    }
}
