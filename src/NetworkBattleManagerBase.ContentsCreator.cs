using Wizard.BattleMgr;

/// <summary>
/// A network battle built from the contents the program chooses for it (GameMgr.CreateBattleMgr):
/// its seed, effects manager, resource manager, phases and recorders. Each kind of network
/// battle then sets up its own network side in NetworkBattleManagerSetup.
/// </summary>
public partial class NetworkBattleManagerBase
{
    protected readonly IBattleMgrContentsCreator _contentsCreator;

    public NetworkBattleManagerBase(IBattleMgrContentsCreator contentsCreator)
        : base(contentsCreator.RandomSeed)
    {
        _contentsCreator = contentsCreator;
        JudgeResultReceiveCode = NetworkBattleReceiver.RESULT_CODE.NoResultReceivedYet;
        VfxMgr = contentsCreator.CreateVfxMgr();
        BattleResourceMgr = (Wizard.Battle.Resource.BattleResourceMgr)contentsCreator.CreateResourceMgr();
        PhaseCreator = contentsCreator.CreatePhaseCreator(this);
        RecoveryRecordManager = contentsCreator.RecoveryRecordManager;
        ReplayRecordManager = contentsCreator.ReplayRecordManager;
        NetworkBattleManagerSetup();
    }

    /// <summary>Records with the contents' current recorder: a recovery puts its own in once the log is synced.</summary>
    public override void StartRecoveryRecording()
    {
        RecoveryRecordManager = _contentsCreator.RecoveryRecordManager;
        base.StartRecoveryRecording();
    }

    /// <summary>
    /// Sets up the network side of the battle: by default the sender to the opponent, the
    /// receiver of the opponent's messages and the send trigger.
    /// </summary>
    protected virtual void NetworkBattleManagerSetup()
    {
        SetupNetworkSides();
        // The disconnection panel's count (a watched battle shows and hides its view by it).
        disconnectToDispChecker = new Wizard.DisconnectToDispChecker();
        _intervalCheckList.Add(disconnectToDispChecker);
    }
}
