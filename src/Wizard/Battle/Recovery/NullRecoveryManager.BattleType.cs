namespace Wizard.Battle.Recovery
{
    public partial class NullRecoveryManager
    {
        /// <summary>
        /// A fresh battle recovers nothing, so it has no recorded kind.
        /// </summary>
        public DataMgr.BattleType BattleType { get { return default(DataMgr.BattleType); } }
    }
}
