/*
 * Starts or stops the looping stat-down effect on a card's wrap object. The start check runs when
 * the vfx is built. The effect is queued only when attack is below its base or base health exceeds
 * max health; otherwise the sequence stays empty.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class StartDebuffVfx : SequentialVfxPlayer
    {
        public StartDebuffVfx(IBattleCardView targetCardView, BattleCardBase.ParameterChangeInformation parameterChangeInfo)
        {
            if (parameterChangeInfo.BaseAtk > parameterChangeInfo.CurrentAtk || parameterChangeInfo.BaseHealth > parameterChangeInfo.MaxHealth)
            {
                Register(InstantVfx.Create(() =>
                {
                    GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.STT_LOOP_DOWN_1, targetCardView.CardWrapObject);
                }));
            }
            
        }
    }

    public class StopDebuffVfx : SequentialVfxPlayer
    {
        public StopDebuffVfx(IBattleCardView targetCardView, BattleCardBase.ParameterChangeInformation parameterChangeInfo)
        {
            Register(InstantVfx.Create(() =>
            {
                GameMgr.GetIns().GetEffectMgr().StopBuff(EffectMgr.EffectType.STT_LOOP_DOWN_1, targetCardView.CardWrapObject);
            }));
        }
    }
}
