/*
 * Runs the card-choice flow in its brave form. The base constructor gets the brave flag with
 * evolve off, the menu and battle-log button are disabled, and the player stays marked as in a
 * brave choice until End clears the mark. EnableCancel lets the base Update absorb one empty-area
 * tap instead of cancelling.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Touch
{
    public class ChoiceBraveTouchProcessor : ChoiceTouchProcessor
    {
        public bool EnableCancel;
        
        public ChoiceBraveTouchProcessor(
            BattleManagerBase battleMgr,
            BattleCardBase card,
            List<SkillBase> choiceSkills) : base (battleMgr, card, battleMgr.TouchControl.GetPrediction(), choiceSkills, false, true)
        {
            battleMgr.BattleUIContainer.DisableMenu();
            BattleLogManager.GetInstance().DisableButton();
            // This starts false while the input is not yet released. Update then sets it only on a
            // release, so the first empty tap before that release only arms cancelling and does
            // not stop the choice.
            EnableCancel = _inputMgr.IsUp();
            _battlePlayer.IsDuringChoiceBrave = true;
        }

        public override VfxBase Update(float dt, Camera camera)
        {
            var result = base.Update(dt, camera);

            if (_inputMgr.IsUp())
            {
                EnableCancel = true;
            }

            return result;
        }

        public override VfxWith<ITouchProcessor> End()
        {
            _battlePlayer.IsDuringChoiceBrave = false;
            
            return base.End();
        }
    }
}
