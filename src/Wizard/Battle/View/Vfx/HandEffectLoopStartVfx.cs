/*
 * Turns on a looping hand effect for a card. SpellCharge, the only type, enables the spell boost
 * frame.
 */
using System;

namespace Wizard.Battle.View.Vfx
{
    public class HandEffectLoopStartVfx : VfxBase
    {
        private readonly IBattleCardView _view;
        /// <summary>
        /// Called at Play time rather than at construction, so the card's place is checked when the
        /// effect actually runs.
        /// </summary>
        private readonly Func<bool> _getIsActionCard;
        private readonly HandEffectType _type;

        public enum HandEffectType
        {
            SpellCharge,
        }
        
        public HandEffectLoopStartVfx(IBattleCardView view, Func<bool> getIsActionCard, HandEffectType type)
        {
            _view = view;
            _getIsActionCard = getIsActionCard;
            _type = type;
        }

        public override void Play()
        {
            base.Play();
            // Set before the early return, so the effect ends on both paths.
            IsEnd = true;
            
            if (_getIsActionCard.Invoke())
            {
                // アクションボード上のカードにはなにもしない
                return;
            }

            if (_type == HandEffectType.SpellCharge)
            {
                _view.CardTemplate._spellBoostFrameEffect.SetActive(true);
            }
        }
    }
}
