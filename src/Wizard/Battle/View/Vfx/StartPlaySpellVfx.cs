using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// A spell played from the hand: it leaves the hand's view, rises to the middle of its side
    /// of the board, and goes to the cemetery (its object is hidden).
    /// </summary>
    public class StartPlaySpellVfx : SequentialVfxPlayer
    {
        public const float MOVE_TIME = 0.3f;

        public StartPlaySpellVfx(IBattleCardView cardView, BattleCardBase card)
        {
            var side = card.SelfBattlePlayer.BattleView;
            Register(InstantVfx.Create(() =>
            {
                side.HandView.RemoveCardFromView(cardView, MOVE_TIME);
                iTween.MoveTo(cardView.GameObject, iTween.Hash("position", side.SetDeck.transform.position, "time", MOVE_TIME, "easetype", iTween.EaseType.easeOutCubic));
            }));
            Register(WaitVfx.Create(MOVE_TIME));
            Register(InstantVfx.Create(() => cardView.GameObject.SetActive(false)));
        }
    }
}
