/*
 * Starts the looping buffer effect on a card's wrap object as a single instant step. The effect
 * manager is looked up when the step plays, not when it is built.
 */
using Object = UnityEngine.Object;

using System;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    public class ResidentEffectStartVfx : SequentialVfxPlayer
    {
        public ResidentEffectStartVfx(IBattleCardView cardView)
        {
            Register(
                InstantVfx.Create(
                    () =>
                    {
                        GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.STT_LOOP_BUFFER_1, cardView.CardWrapObject);
                    }
                )
            );
        }
    }
}
