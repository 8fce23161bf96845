/*
 * Starts the looping unattackable buff effect attached to the card's wrap object and finishes in
 * the same Play call; NotBeAttackedStopVfx stops the same effect type on the same object.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 攻撃を受けない付与されたら演出VFX
    /// </summary>
    public class NotBeAttackedStartVfx : VfxBase
    {
        private IBattleCardView cardView;

        public NotBeAttackedStartVfx(IBattleCardView cardView)
        {
            this.cardView = cardView;
        }

        public override void Play()
        {
            GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.STT_LOOP_UNATTACKED_1, this.cardView.CardWrapObject);
            IsEnd = true;
        }
    }
}
