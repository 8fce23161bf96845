/*
 * Phase creator for single battles; every phase comes unchanged from the base creator.
 */
namespace Wizard.Battle.Phase
{
    public class SingleBattlePhaseCreator : PhaseCreatorBase
    {
        public SingleBattlePhaseCreator(BattleManagerBase battleMgr) : base(battleMgr)
        {
        }
    }
}
