/*
 * Starts the looping damage-reduction buff effect on the card's wrap object when played, and ends
 * within that same call.
 */
namespace Wizard.Battle.View.Vfx
{
    public class DamageCutStartVfx : VfxBase
    {
        private IBattleCardView cardView;

        public DamageCutStartVfx(IBattleCardView cardView)
        {
            this.cardView = cardView;
        }

        public override void Play()
        {
            GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.STT_LOOP_REDUCTION_1, cardView.CardWrapObject);
            IsEnd = true;
        }
    }
}
