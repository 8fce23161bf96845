/*
 * Queues a single step that loads the heavenly aegis action effect and its sound and plays them at
 * the card's transform.
 */
namespace Wizard.Battle.View.Vfx
{
    public class OneShotHeavenlyAegisPlayVfx : SequentialVfxPlayer
    {
        private readonly IBattleCardView _cardView;

        public OneShotHeavenlyAegisPlayVfx(IBattleCardView cardView)
        {
            Register(new LoadAndPlayEffectVfx("stt_act_heavenlyaegis_1", "se_stt_act_heavenlyaegis_1", cardView.Transform,
                0f));
        }
    }
}
