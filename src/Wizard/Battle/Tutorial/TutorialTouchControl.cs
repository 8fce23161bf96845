/*
 * Limits touch input during a scripted tutorial. It asks the tutorial battle manager whether the
 * current step allows an action, and it swaps in tutorial processors for skill target selection
 * and evolution plus a null emotion processor. The manager is stored in a field so that every
 * factory and check can reach it. Attack feasibility is not overridden here, so the TouchControl
 * rule applies.
 */
using System.Collections.Generic;
using Wizard.Battle.Touch;
using Wizard.Battle.View;
using Vfx = Wizard.Battle.View.Vfx;
namespace Wizard.Battle.Tutorial
{
    public class TutorialTouchControl : TouchControl
    {
        private readonly TutorialBattleMgrBase _tutorialBattleMgr;
        public TutorialTouchControl(
            TutorialBattleMgrBase tutorialBattleMgr,
            BattleCamera battleCamera,
            BackGroundBase backGround)
            : base(tutorialBattleMgr,battleCamera, backGround)
        {
            _tutorialBattleMgr = tutorialBattleMgr;
        }
        protected override SkillTargetSelectTouchProcessor CreateSkillTargetSelectTouchProcessor(BattleCardBase actingCard, InputMgr inputMgr, List<SkillBase> skillList, List<BattleCardBase> selectedCardList, bool isEvolve)
        {
            // Passes the tutorial manager and the shared _prediction on to the processor. The
            // inputMgr parameter is not passed on.
            return new TutorialSkillTargetSelectTouchProcessor(_tutorialBattleMgr,actingCard, skillList, _prediction, selectedCardList, isEvolve);
        }
        protected override EvolutionTouchProcessor CreateEvolutionTouchProcessor(InputMgr inputMgr, bool isDetailPanelEvolution = false)
        {
            // Builds the skill-target factory from inputMgr and hands it to the evolution
            // processor, together with the manager's BattleResourceMgr and the detail-panel flag.
            var createSkillTargetSelectTouchProcessorFunc = CreateSkillTargetSelectTouchProcessorFunc(inputMgr);
            return new TutorialEvolutionTouchProcessor(_tutorialBattleMgr, inputMgr, _tutorialBattleMgr.BattleResourceMgr, isDetailPanelEvolution, createSkillTargetSelectTouchProcessorFunc, _prediction);
        }
        protected override EmotionTouchProcessor CreateEmotionTouchProcessor(BattleManagerBase battleMgr, InputMgr inputMgr, Vfx.VfxMgr emotionVfxMgr)
        {
            return new NullEmotionTouchProcessor(BattlePlayer.PlayerEmotion, battleMgr.BattleResourceMgr, battleMgr.TouchControl, inputMgr, emotionVfxMgr);
        }
        protected override bool IsFeasibleEvol()
        {
            // Evolving is accepted only while an EVOLVE_DRAG step can be executed.
            return _tutorialBattleMgr.IsActionTypeExecutable(TutorialAction.ActionType.EVOLVE_DRAG);
        }
        /// <summary>A hand card is taken up only when the current step is to play it.</summary>
        protected override bool IsFeasiblePlayCard(BattleCardBase card)
        {
            return _tutorialBattleMgr.IsCardSelectableDuringCurrentAction(card, TutorialAction.ActionType.PLAY);
        }
    }
}
