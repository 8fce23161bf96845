/*
 * Default opening phase. Setup plays the default opening effect on the background. Update hands
 * over to the mulligan phase made by the manager's phase creator. Teardown plays no effect.
 */
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
    public class OpeningPhase : IPhase
    {
        protected readonly BattleManagerBase _battleMgr;

        public OpeningPhase(BattleManagerBase battleMgr)
        {
            _battleMgr = battleMgr;
        }

        public virtual VfxBase Setup()
        {
            return new DefaultOpeningVfx(_battleMgr.BackGround);
        }

        /// <summary>
        /// dt is ignored; each call creates a new mulligan phase with no effect attached.
        /// </summary>
        public virtual VfxWith<IPhase> Update(float dt)
        {
            return new VfxWith<IPhase>(NullVfx.GetInstance(), _battleMgr.PhaseCreator.CreateMulliganPhase());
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
