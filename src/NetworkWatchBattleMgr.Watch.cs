using Wizard;

public partial class NetworkWatchBattleMgr
{
    /// <summary>Counts while the watched battle is rebuilt after a reconnect.</summary>
    protected RecoveryToDispChecker recoveryToDispChecker;

    private readonly SlideObjectReceiveCtrl _slideObjectReceiveCtrl = new SlideObjectReceiveCtrl();

    /// <summary>The side log of the skills the enemy side picks for (shown to admin watchers).</summary>
    protected UnityEngine.GameObject ESelectSkillSideLog
    {
        get { return ESelectSkillSideLogControl.gameObject; }
    }

    /// <summary>
    /// The watched player's view is made with the sides, as its retire event is hooked when the
    /// battle is set up (SetupBattlePlayersEvent); the battle scene hands it its objects.
    /// </summary>
    protected override void OnBattlePlayersCreated()
    {
        base.OnBattlePlayersCreated();
        BattlePlayer.BattleView = new Wizard.Battle.View.BattlePlayerView(BattlePlayer);
    }

    /// <summary>The first turn of the watched battle, the side the server named first (the battle's own start).</summary>
    public Wizard.Battle.View.Vfx.VfxBase StartFirstTurn()
    {
        return base.StartBattle();
    }

    /// <summary>Shows the watched players' drags of their cards.</summary>
    public SlideObjectReceiveCtrl SlideObjectReceiveCtrl { get { return _slideObjectReceiveCtrl; } }

    /// <summary>
    /// The result screen's line for a result that life did not decide: WIN, the guest retired;
    /// LOSE, the owner retired; CONSISTENCY, the two players' battles disagreed.
    /// </summary>
    public void SettingResultUI_SpecialResultTypeText(BATTLE_RESULT_TYPE resultType)
    {
        string key;
        switch (resultType)
        {
            case BATTLE_RESULT_TYPE.WIN:
                key = "Watch_ResultRetireGuest";
                break;
            case BATTLE_RESULT_TYPE.LOSE:
                key = "Watch_ResultRetireOwner";
                break;
            case BATTLE_RESULT_TYPE.CONSISTENCY:
                key = "Watch_ResultConsistency";
                break;
            default:
                return;
        }
        if (BattleResultControl != null)
            BattleResultControl.SetSpecialResultTypeText(Wizard.Data.SystemText.Get(key));
    }
}
