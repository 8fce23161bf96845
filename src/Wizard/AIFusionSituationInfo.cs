using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// A fusion the AI has decided on: the card that fuses and the hand cards it takes in.
    /// </summary>
    public class AIFusionSituationInfo
    {
        public BattleCardBase Actor { get; private set; }

        public List<BattleCardBase> SelectedTargets { get; private set; }

        public AIFusionSituationInfo(BattleCardBase actor, List<BattleCardBase> selectedTargets)
        {
            Actor = actor;
            SelectedTargets = selectedTargets;
        }
    }
}
