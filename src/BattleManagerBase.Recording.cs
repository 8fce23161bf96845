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

    /// <summary>Both sides' evolve points as the recorded first player gives them.</summary>
    public void SetupEvolCount(bool didPlayerGoFirst)
    {
        if (BattlePlayer != null)
            BattlePlayer.ResetEvolvePoint(didPlayerGoFirst);
        if (BattleEnemy != null)
            BattleEnemy.ResetEvolvePoint(!didPlayerGoFirst);
    }
}
