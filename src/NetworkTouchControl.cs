/// <summary>
/// Touches in a network battle: besides being turned off, they wait while the battle waits for
/// the server to take the player's last message and while the opponent picks skill targets.
/// </summary>
public class NetworkTouchControl : TouchControl
{
    private readonly NetworkBattleManagerBase _networkBattleMgr;

    public NetworkTouchControl(NetworkBattleManagerBase battleMgr, BattleCamera battleCamera, BackGroundBase backGround)
        : base(battleMgr, battleCamera, backGround)
    {
        _networkBattleMgr = battleMgr;
    }

    protected override bool CanStartTouch()
    {
        return base.CanStartTouch() && !_networkBattleMgr.IsEchoWait() && !_networkBattleMgr.IsSkillSelectTiming && !_networkBattleMgr.IsNetworkBattleEnd;
    }
}
