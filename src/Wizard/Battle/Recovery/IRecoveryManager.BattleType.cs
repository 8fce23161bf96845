namespace Wizard.Battle.Recovery
{
    public partial interface IRecoveryManager
    {
        /// <summary>
        /// The kind of battle being recovered.
        /// </summary>
        DataMgr.BattleType BattleType { get; }
    }
}
