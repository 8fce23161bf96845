/*
 * Phase creator for network battles. Only the mulligan phase differs from the base, and it is
 * built from the network manager and its NetworkSender.
 */
namespace Wizard.Battle.Phase
{
    public class NetworkBattlePhaseCreator : PhaseCreatorBase
    {
        /// <summary>
        /// Same object the base holds as its manager, kept under its network type so NetworkSender
        /// can be reached without a cast.
        /// </summary>
        protected readonly NetworkBattleManagerBase _networkBattleManager;

        public NetworkBattlePhaseCreator(NetworkBattleManagerBase battleMgr) : base(battleMgr)
        {
            _networkBattleManager = battleMgr;
        }
        
        public override IPhase CreateMulliganPhase()
        {
            return new NetworkMulliganPhase(_networkBattleManager, _networkBattleManager.NetworkSender);
        }
        
    }
}
