using Wizard.BattleMgr;

/// <summary>
/// A solo battle built from the contents the program chooses for it (GameMgr.CreateBattleMgr:
/// the standard contents with the solo recovery recorder): its seed, effects manager, resource
/// manager, phases and recorder.
/// </summary>
public partial class SingleBattleMgr
{
    public IBattleMgrContentsCreator ContentsCreator { get; private set; }

    public SingleBattleMgr(IBattleMgrContentsCreator contentsCreator)
        : base(contentsCreator.RandomSeed)
    {
        ContentsCreator = contentsCreator;
        VfxMgr = contentsCreator.CreateVfxMgr();
        BattleResourceMgr = (Wizard.Battle.Resource.BattleResourceMgr)contentsCreator.CreateResourceMgr();
        PhaseCreator = contentsCreator.CreatePhaseCreator(this);
        RecoveryRecordManager = contentsCreator.RecoveryRecordManager;
        ReplayRecordManager = contentsCreator.ReplayRecordManager;
    }
}
