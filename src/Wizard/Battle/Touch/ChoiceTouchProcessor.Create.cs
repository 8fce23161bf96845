using System.Collections.Generic;
using Wizard.Battle.Card;

namespace Wizard.Battle.Touch
{
    public partial class ChoiceTouchProcessor
    {
        /// <summary>A choice played from the hand: not an evolution, not a brave choice, no accelerate card.</summary>
        public ChoiceTouchProcessor(BattleManagerBase battleMgr, BattleCardBase actCard, Prediction prediction, List<SkillBase> choiceSkills)
            : this(battleMgr, actCard, prediction, choiceSkills, false, false)
        {
        }

        /// <summary>The choice of the form the card takes when played for its fixed cost (accelerate, crystallize).</summary>
        public ChoiceTouchProcessor(BattleManagerBase battleMgr, BattleCardBase actCard, Prediction prediction, List<SkillBase> choiceSkills, BattleCardBase transformCard)
            : this(battleMgr, actCard, prediction, choiceSkills, false, false, transformCard)
        {
        }
    }
}
