using Wizard.Battle.Mulligan;

public partial class NetworkBattleManagerBase
{
    /// <summary>The card set-up steps of this kind of network battle (its AI, watch or replay variant).</summary>
    public NetworkBattleSetupCardEvent _networkBattleSetupCardEventBase;

    /// <summary>The network battle's mulligan, once its mulligan phase has made it.</summary>
    public MulliganMgrBase MulliganMgr { get; set; }
}
