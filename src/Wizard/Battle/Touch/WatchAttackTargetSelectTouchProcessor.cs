/*
 * Builds exactly like AttackTargetSelectTouchProcessor but replaces SetupTouchProcessorEvents with
 * an empty body, so the base class's touch event setup never runs.
 */
using Wizard.Battle.View;

namespace Wizard.Battle.Touch
{
    public class WatchAttackTargetSelectTouchProcessor : AttackTargetSelectTouchProcessor
    {
        public WatchAttackTargetSelectTouchProcessor(BattleManagerBase battleMgr, BattleCardBase touchCard, InputMgr inputMgr, Prediction prediction) 
            : base(battleMgr, touchCard, inputMgr, prediction)
        {
        }

        protected override void SetupTouchProcessorEvents()
        {
        }
    }
}
