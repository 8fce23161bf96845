/*
 * Stops the looping damage-reduction buff effect on the card's wrap object when played, and ends
 * within that same call.
 */
namespace Wizard.Battle.View.Vfx
{
    public class DamageCutStopVfx : VfxBase
    {
        private IBattleCardView cardView;

        public DamageCutStopVfx(IBattleCardView cardView)
        {
            this.cardView = cardView;
        }

        public override void Play()
        {
            GameMgr.GetIns().GetEffectMgr().StopBuff(EffectMgr.EffectType.STT_LOOP_REDUCTION_1, cardView.CardWrapObject);
            IsEnd = true;
        }
    }
}
