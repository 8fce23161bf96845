/*
 * Flips a card GameObject to its other face with a 0.3 second rotation tween and a drag sound. It
 * then waits the same 0.3 seconds and tells the player's battle view that the detail flip is over.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class ReverseCardVfx : SequentialVfxPlayer
    {
        public ReverseCardVfx(GameObject targetCard)
        {
            Register(
                InstantVfx.Create(() =>
                {
                    ReverseCard(targetCard);
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_DRAG_CARD);
                })
            );

            Register(
                WaitVfx.Create(0.3f)
            );
            
            Register(
                InstantVfx.Create(() =>
                {
                    IsEnd = true;
                    BattleManagerBase.GetIns().BattlePlayer.PlayerBattleView.DetailReverseOver();
                })
            );
        }

        /// <summary>
        /// Reads the quaternion y component, not an Euler angle. Near 0 it rounds to 0 and the card
        /// turns to y -180. At a 180 degree turn the component is about ±1, so it turns back to y
        /// 0. The x tilt of ±10 flips along with it.
        /// </summary>
        private void ReverseCard(GameObject ReverseCard)
        {
            //表裏判定
            if (Mathf.Round(ReverseCard.transform.localRotation.y) == 0f)
            {
                iTween.RotateTo(ReverseCard, iTween.Hash("x", 10f, "y", -180f, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuart));
            }
            else
            {
                iTween.RotateTo(ReverseCard, iTween.Hash("x", -10f, "y", 0, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuart));
            }
        }
    }
}
