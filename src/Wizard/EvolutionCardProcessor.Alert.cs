using System;
using System.Collections.Generic;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Touch
{
    public partial class EvolutionCardProcessor
    {
        /// <summary>
        /// dontShowAlert: the alert left up by the step before (e.g. the choice count) is taken down
        /// when the evolution starts; false leaves it as it is.
        /// </summary>
        public EvolutionCardProcessor(
            BattleManagerBase battleMgr,
            BattleCardBase actCard,
            InputMgr inputMgr,
            List<SkillBase> selectSkills,
            List<BattleCardBase> selectCards,
            Func<VfxBase> onAfterEvolveDragSelect,
            bool dontShowAlert,
            bool isEvolveAfterSkillTargetSelect = false)
            : this(battleMgr, actCard, inputMgr, selectSkills, selectCards, onAfterEvolveDragSelect, isEvolveAfterSkillTargetSelect)
        {
            if (dontShowAlert)
            {
                OnEnd += () => battleMgr.BattlePlayer.PlayerBattleView.HideAlertDialogue();
            }
        }
    }
}
