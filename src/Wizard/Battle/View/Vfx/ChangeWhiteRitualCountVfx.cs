/*
 * Plays a stack-up or stack-down effect with its sound on a card, then updates the card's
 * white-ritual stack icon. A positive count loads the up effect and a negative one loads the down
 * effect during the loading phase. A count of zero registers nothing.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class ChangeWhiteRitualCountVfx : VfxWithLoadingSequential
    {
        public ChangeWhiteRitualCountVfx(BattleCardBase card, int count)
        {
            if (count != 0)
            {
                // The load callback assigns this variable, and the main-phase lambda reads it at
                // play time, so the effect that plays is the one loaded, not a value captured at
                // construction.
                GameObject stackEffectObj = null;

                WaitLoadEffectAndSetSeVfx effectAndPlaySeVfx;
                if (count > 0)
                {
                    effectAndPlaySeVfx = new WaitLoadEffectAndSetSeVfx("btl_stack_up", "se_btl_stack_up", (GameObject e) => stackEffectObj = e);
                }
                else // count < 0
                {
                    effectAndPlaySeVfx = new WaitLoadEffectAndSetSeVfx("btl_stack_down", "se_btl_stack_down", (GameObject e) => stackEffectObj = e);
                }

                RegisterToLoadingVfx(effectAndPlaySeVfx);

                // The position is also read lazily, so the effect appears wherever the card is
                // when the main phase runs.
                RegisterToMainVfx(new PlayEffectAndSeVfx(() => stackEffectObj,() => card.BattleCardView.Transform.position, false, false));

                RegisterToMainVfx(card.BattleCardView.UpdateStackWhiteRitualIconNumber());
            }
        }
    }

}
