/*
 * Stops the looping unattackable buff effect on the card's wrap object, matching the effect type
 * and object that NotBeAttackedStartVfx starts, and finishes immediately.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 攻撃を受けない消滅時のVFX
    /// </summary>
    public class NotBeAttackedStopVfx : VfxBase
    {
        private IBattleCardView cardView;

        public NotBeAttackedStopVfx(IBattleCardView cardView)
        {
            this.cardView = cardView;
        }

        public override void Play()
        {
            GameMgr.GetIns().GetEffectMgr().StopBuff(EffectMgr.EffectType.STT_LOOP_UNATTACKED_1, this.cardView.CardWrapObject);
            IsEnd = true;
        }
    }
}
