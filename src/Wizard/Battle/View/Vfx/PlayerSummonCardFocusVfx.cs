/*
 * Moves the focused card to a fixed point at (0, -0.2, -1), turns it about its local Y axis by
 * rotationAmount and scales it to the battle card scale. All three tweens share rearrangeTime and
 * an ease-out curve, and a wait of the same length follows them. During recovery nothing is
 * registered.
 */
using UnityEngine;
using Wizard.Battle.Sound;
using Wizard.Battle.View.Preview;

namespace Wizard.Battle.View.Vfx
{
    public class PlayerSummonCardFocusVfx : SequentialVfxPlayer
    {
        public PlayerSummonCardFocusVfx(IBattleCardView cardView, float rotationAmount, float rearrangeTime)
        {
            // Returning before any Register call leaves the player with no steps, so the card
            // stays where it is.
            if (BattleManagerBase.GetIns().IsRecovery) return;

            Register(InstantVfx.Create(() =>
              {
              iTween.MoveTo(cardView.GameObject,
                  iTween.Hash("position",
                      new Vector3(0, -0.2f, -1f),
                      "time", rearrangeTime,
                      "easetype", iTween.EaseType.easeOutExpo));
              iTween.RotateAdd(cardView.GameObject,
                  iTween.Hash("y",
                      rotationAmount,
                      "time", rearrangeTime,
                      "islocal", true,
                      "easetype", iTween.EaseType.easeOutExpo));
              iTween.ScaleTo(cardView.GameObject,
                  iTween.Hash("scale",
                      Global.CARD_BATTLE_SCALE,
                      "time", rearrangeTime,
                      "islocal", true,
                      "easetype", iTween.EaseType.easeOutExpo));
          }));
            // The wait matches the tween length, so later steps in a sequence start only after the
            // card has settled.
            Register(WaitVfx.Create(rearrangeTime));
        }
    }
}
