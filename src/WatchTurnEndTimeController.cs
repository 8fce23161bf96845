/// <summary>
/// The turn time of a watched battle, for display only: the countdown and its warning run as
/// for the player, but when the time is up the turn is not ended here (the watched player's
/// side ends it and the turn end arrives from the server).
/// </summary>
public class WatchTurnEndTimeController : TurnEndTimeController
{
    /// <summary>The button of the player's view (a view without the button shows no warning).</summary>
    public WatchTurnEndTimeController(NetworkBattleManagerBase battleMgr, BattlePlayer battlePlayer, Wizard.Battle.View.ITurnEndButtonUI turnEndButtonUI)
        : base(battleMgr, battlePlayer, turnEndButtonUI as TurnEndButtonUI)
    {
    }

    public override void Update(float dt)
    {
        if (IsCountdownRunning() && RemainingTime - dt <= 0f)
        {
            EndCountDown("WatchTimeOver");
            return;
        }
        base.Update(dt);
    }
}
