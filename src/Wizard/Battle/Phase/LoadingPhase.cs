/*
 * Setup, teardown and pause add no effect, and the first update already hands over to the opening
 * phase that the battle's phase creator makes.
 */
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
    /// <summary>
    /// Waits for the battle's resources, then hands over to the opening.
    /// </summary>
    public class LoadingPhase : IPhase
    {
        protected readonly BattleManagerBase _battleMgr;

        public LoadingPhase(BattleManagerBase battleMgr)
        {
            _battleMgr = battleMgr;
        }

        public virtual VfxBase Setup()
        {
            return NullVfx.GetInstance();
        }

        public virtual VfxWith<IPhase> Update(float dt)
        {
            // PhaseCreatorBase gives the mulligan phase here instead when no battle screen is
            // loaded.
            return new VfxWith<IPhase>(NullVfx.GetInstance(), _battleMgr.PhaseCreator.CreateOpeningPhase());
        }

        public virtual VfxBase Teardown()
        {
            return NullVfx.GetInstance();
        }

        public virtual void Pause()
        {
        }
    }
}
