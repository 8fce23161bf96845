using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// The steps that put a card the player drew into the player's hand.
    /// </summary>
    public static class PlayerDrawCardToHandVfx
    {
        /// <summary>
        /// Puts the card's object under the player's hand object, on the layer hand cards are
        /// drawn on, keeping where it is on screen (the hand then lines it up).
        /// </summary>
        public class ChangePlayerHandCardParentVfx : VfxBase
        {
            private readonly IBattleCardView _cardView;

            public ChangePlayerHandCardParentVfx(IBattleCardView cardView)
            {
                _cardView = cardView;
            }

            public override void Play()
            {
                base.Play();
                var battleMgr = BattleManagerBase.GetIns();
                if (_cardView != null && _cardView.GameObject != null && battleMgr != null && battleMgr.BattlePlayer != null)
                {
                    battleMgr.BattlePlayer.BattleView.HandView.GetHandControl().AttachCardView(_cardView);
                    MotionUtils.SetLayerAll(_cardView.GameObject, (int)Global.Layer.CARD_FRONT);
                }
                IsEnd = true;
            }
        }
    }
}
