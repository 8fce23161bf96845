/*
 * Single-battle recovery loading phase. It adds nothing to the recovery loading base and passes
 * both arguments straight through.
 */
using Wizard.Battle.Recovery;

namespace Wizard.Battle.Phase
{
    public class RecoverySingleLoadingPhase : RecoveryLoadingPhaseBase
    {
        public RecoverySingleLoadingPhase(IRecoveryManager recoveryManager, BattleManagerBase battleMgr)
            : base(recoveryManager, battleMgr)
        {
        }
    }
}
