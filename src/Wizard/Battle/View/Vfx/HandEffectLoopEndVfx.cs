/*
 * Turns off the card template's spell boost frame effect after the base Play runs, then finishes
 * immediately.
 */
namespace Wizard.Battle.View.Vfx
{
    public class HandEffectLoopEndVfx : VfxBase
    {
        private readonly IBattleCardView _view;

        public HandEffectLoopEndVfx(IBattleCardView view)
        {
            _view = view;
        }

        public override void Play()
        {
            base.Play();

            _view.CardTemplate._spellBoostFrameEffect.SetActive(false);
            
            IsEnd = true;
        }
    }
}
