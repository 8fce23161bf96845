using Wizard.Battle.Recovery;

public abstract partial class BattleManagerBase
{
    /// <summary>Records the battle's operations so an interrupted battle can be recovered (null: not recorded).</summary>
    public IRecoveryRecordManager RecoveryRecordManager { get; set; }

    /// <summary>Starts writing the battle's operations for recovery, when a recorder is given.</summary>
    public virtual void StartRecoveryRecording()
    {
        if (RecoveryRecordManager != null && BattlePlayer != null)
            RecoveryRecordManager.SetupRecording(this);
    }
}
