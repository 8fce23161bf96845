/*
 * Loading phase for recovered battles whose teardown plays no effect, in place of the loading
 * phase's own teardown.
 */
using Wizard.Battle.Recovery;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
    public class RecoveryLoadingPhaseBase : LoadingPhase
    {
        public RecoveryLoadingPhaseBase(IRecoveryManager recoveryManager, BattleManagerBase battleMgr)
            : base(battleMgr)
        {
        }

        public override VfxBase Teardown()
        {
            return NullVfx.GetInstance();
        }
    }
}
