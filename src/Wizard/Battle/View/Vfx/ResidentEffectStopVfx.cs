/*
 * Stops the looping buffer effect type that ResidentEffectStartVfx starts, on the same wrap
 * object, as one instant step.
 */
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    public class ResidentEffectStopVfx : SequentialVfxPlayer
    {
        public ResidentEffectStopVfx(IBattleCardView cardView)
        {
            Register(
                InstantVfx.Create(
                    () =>
                    {
                        GameMgr.GetIns().GetEffectMgr().StopBuff(EffectMgr.EffectType.STT_LOOP_BUFFER_1, cardView.CardWrapObject);
                    }
                )
            );
        }
    }
}
