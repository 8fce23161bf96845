/*
 * Deals the enemy's mulligan cards into a row. Their meshes are hidden first. Each card object is
 * then deactivated, its wrap object enabled, and it is moved to the enemy card holder's local
 * position with a 180-degree Y rotation. Next each card is reactivated and moved and rotated to
 * its slot: tweened normally, or snapped in place during recovery. Finally each card's draw flag
 * is cleared.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class OpponentMulliganDrawCardVfx : SequentialVfxPlayer
    {
        /// <summary>
        /// This is the step between slots: cards land at x 180, 400, 620 and so on, left-aligned
        /// from FIRST_CARD_POSITION_X rather than centred.
        /// </summary>
        private const float CARD_SORT_OFFSET = 220;
        private const float FIRST_CARD_POSITION_X = 180;
        private const float CARD_POSITION_Y = 500;
        private const float CARD_POSITION_Z = -50;

        public OpponentMulliganDrawCardVfx(IEnumerable<BattleCardBase> drawCards)
        {
            this.Register(HandViewBase.CreateHideCardMeshesVfx(drawCards));
            // Preparation runs as a step, so it happens after meshes are hidden and before the
            // spread, not at construction.
            this.Register(InstantVfx.Create(() => CardDrawPrepare(drawCards)));
            this.Register(MoveSpinVfx(drawCards));
            this.Register(InstantVfx.Create(() =>
            {
                foreach (var drawCard in drawCards)
                {
                    drawCard.SetOnDraw(false);
                }
            }));
        }

        private void CardDrawPrepare(IEnumerable<BattleCardBase> drawCards)
        {
            foreach (var card in drawCards)
            {
                // The object stays inactive until the spread step reactivates it, so it is not
                // shown at the holder position.
                card.BattleCardView.GameObject.SetActive(false);
                card.BattleCardView.GameObject.GetComponent<CardTemplate>().CardWrapObjTemp.SetActive(true);
                card.BattleCardView.GameObject.transform.localPosition = BattleManagerBase.GetIns().ECardHolder.transform.localPosition;
                // The Y angle comes from FIRST_CARD_POSITION_X, so every card starts turned 180
                // degrees.
                card.BattleCardView.GameObject.transform.rotation = Quaternion.Euler(new Vector3(0,FIRST_CARD_POSITION_X,0));
            }
        }

        #region Card Rotation & Move

        private static readonly Vector3 CARD_ROTATION = new Vector3(10, -180, 0);

        /// <summary>
        /// 配置ごとスピンさせてから移動させてカードを展開する
        /// </summary>
        private VfxBase MoveSpinVfx(IEnumerable<BattleCardBase> drawCards)
        {
            var vfx = ParallelVfxPlayer.Create();
            var i = 0;
            foreach (var card in drawCards)
            {
                var position = new Vector3(
                    FIRST_CARD_POSITION_X + i * CARD_SORT_OFFSET,
                    CARD_POSITION_Y,
                    CARD_POSITION_Z
                );
                // This copy is used by the tween; the recovery branch reads CARD_ROTATION
                // directly, which is the same value.
                var rotation = CARD_ROTATION;
                var cardObject = card.BattleCardView.GameObject;
                vfx.Register(InstantVfx.Create(() =>
                {
                    cardObject.SetActive(true);
                    // During recovery the card snaps straight to its final pose instead of
                    // tweening for 0.4 seconds.
                    if (BattleManagerBase.GetIns().IsRecovery)
                    {
                        cardObject.transform.localPosition = position;
                        cardObject.transform.localRotation = Quaternion.Euler(CARD_ROTATION);
                    }
                    else
                    {
                    iTween.MoveTo(cardObject, iTween.Hash(
                                    "position", position,
                                    "time", 0.4f,
                                    "islocal", true,
                                    "easetype", iTween.EaseType.easeOutCirc
                                ));
                                iTween.RotateTo(cardObject, iTween.Hash(
                                    "rotation", rotation,
                                    "time", 0.4f,
                                    "islocal", true,
                                    "easetype", iTween.EaseType.easeOutCirc
                                ));
                            }
                }));
                ++i;
            }

            return vfx;
        }
        #endregion
    }
}
