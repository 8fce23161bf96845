using System.Collections.Generic;

public partial class NetworkBattleManagerBase
{
    /// <summary>The operations of a received message for one side, as this kind of battle reads them.</summary>
    protected virtual NetworkOperationCollectionBase CreateNetworkOperationCollection(NetworkBattleReceiver.ReceiveData receivedData, bool isPlayer)
    {
        return new NetworkOperationCollectionBase(this, OperateMgr, receivedData, networkBattleData, isPlayer);
    }

    /// <summary>The targets a skill chose go into the recovery record.</summary>
    public virtual void RecoveryRecordSkillTarget(IEnumerable<BattleCardBase> targetCards)
    {
        var recorder = RecoveryRecordManager as Wizard.Battle.Recovery.RecoveryRecordManagerBase;
        if (recorder != null)
        {
            recorder.RecordSkillTargets(targetCards);
        }
    }
}
