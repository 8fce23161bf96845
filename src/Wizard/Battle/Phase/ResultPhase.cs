using System;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
    /// <summary>
    /// The battle has ended; the result stays until the screen leaves the battle.
    /// </summary>
    public class ResultPhase : IResultPhase
    {
        protected readonly BattleManagerBase _battleMgr;

        public event Action OnSetupEnd;

        public ResultPhase(BattleManagerBase battleMgr)
        {
            _battleMgr = battleMgr;
        }

        /// <summary>Which side won, when the phase is told it (a watched battle ends by the server's word).</summary>
        protected readonly bool? _winnerIsPlayer;

        public ResultPhase(BattleManagerBase battleMgr, bool winnerIsPlayer) : this(battleMgr)
        {
            _winnerIsPlayer = winnerIsPlayer;
        }

        public virtual VfxBase Setup()
        {
            if (OnSetupEnd != null)
                OnSetupEnd();
            return NullVfx.GetInstance();
        }

        public virtual VfxWith<IPhase> Update(float dt)
        {
            return null;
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
