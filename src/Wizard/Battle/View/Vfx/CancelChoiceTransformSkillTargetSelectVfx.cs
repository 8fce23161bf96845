/*
 * Visually undoes a choice-transform target selection so that the acting card returns to the hand,
 * and the two cards' roles are inverted as the summary notes. For non-class cards, the constructor
 * pulls the transform card's view out of the play queue and revives the act card at that card's
 * position with its face wrap hidden. A fixed sequence then runs: block card touch while the
 * transform card turns face down under the act card, wait, flip the act card face up while the
 * transform card is parked in the choice holder, wait again, then unblock touch and refresh hand
 * playability.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class CancelChoiceTransformSkillTargetSelectVfx : SequentialVfxPlayer
    {

        /// <summary>
        /// Serves as both the face-down tween time and the wait that follows it, so the next step
        /// starts when the turn has finished.
        /// </summary>
        private readonly float TRANSFORM_CARD_FACE_DOWN_TIME = 0.1f;
        /// <summary>
        /// Likewise serves as the unhide time, the face-up tween time and the final wait before
        /// touch is unblocked.
        /// </summary>
        private readonly float ACT_CARD_FACE_UP_TIME = 0.2f;
        /// <summary>
        /// A 180° turn about Y shows the card back; RotateTransformCardToHand negates it to -180°
        /// and RotateAndSwitchTransformToAct starts the flip from it.
        /// </summary>
        private readonly Vector3 CARD_REVERSE_Y = new Vector3(0f, 180f, 0f);

        /// <summary>
        /// 引数：処理開始時の状態。変形したカード側のオブジェクトのアクティブを調整
        /// 実際に死ぬ側を生き返らせる処理。なので引数は逆になっているのには注意。
        /// </summary>
        public CancelChoiceTransformSkillTargetSelectVfx(BattleCardBase actCard, BattleCardBase transformCard, bool isNewReplayMoveTurn)
        {
            // Class cards skip this view repositioning, and the later steps also skip their card
            // motion for them.
            if (!(actCard is ClassBattleCardBase))
            {
                actCard.SelfBattlePlayer.BattleView.PlayQueueView.ForceRemoveCardFromView(transformCard.BattleCardView);
                actCard.BattleCardView.GameObject.SetActive(true);
                // The wrap stays hidden so the act card's face is not visible until
                // RotateAndSwitchTransformToAct sets it reversed and re-activates it.
                actCard.BattleCardView.CardWrapObject.SetActive(false);
                actCard.BattleCardView.GameObject.transform.position = transformCard.BattleCardView.GameObject.transform.position;
            }
            RegisterCancelVfx(actCard, transformCard, isNewReplayMoveTurn);
        }


        private void RegisterCancelVfx(BattleCardBase actCard, BattleCardBase transformCard, bool isNewReplayMoveTurn)
        {
            var battlePlayer = BattleManagerBase.GetIns().BattlePlayer;
            // This single instance is captured by both the first and the last instant step, so the
            // touch block that is registered at the start is the same one ended at the finish.
            var canNotTouchVfx = new CanNotTouchCardVfx(true, false);

            // The touch block is registered at the same moment the face-down turn begins, so input
            // is already blocked during the first animation.
            Register(ParallelVfxPlayer.Create(
                InstantVfx.Create(() => BattleManagerBase.GetIns().VfxMgr.RegisterImmediateVfx(canNotTouchVfx)),
                RotateTransformCardToHand(actCard, transformCard)));

            Register(WaitVfx.Create(TRANSFORM_CARD_FACE_DOWN_TIME));
            Register(RotateAndSwitchTransformToAct(actCard, transformCard, isNewReplayMoveTurn));

            Register(WaitVfx.Create(ACT_CARD_FACE_UP_TIME));
            // Runs only after both waits, 0.1 s plus 0.2 s, so touch and playability come back
            // once the flip has completed.
            Register(InstantVfx.Create(() =>
            {
                canNotTouchVfx.End(false);
                battlePlayer.UpdateHandCardsPlayability(false);
            }));
        }

        /// <summary>
        /// 除去カードを手札へ。
        /// </summary>
        private VfxBase RotateTransformCardToHand(BattleCardBase actCard, BattleCardBase transformCard)
        {
            // For class cards this step is a no-op vfx, but the parallel player still runs the
            // touch block beside it.
            if (actCard is ClassBattleCardBase)
            {
                return NullVfx.GetInstance();
            }
            return InstantVfx.Create(() =>
            {
                var actCardObject = actCard.BattleCardView.GameObject;
                var battlePlayerView = actCard.SelfBattlePlayer.BattleView;
                if (actCardObject != null)
                {
                    // Toggling the object off and on around the reparent and layer change applies
                    // the new hand parent and front layer before it is shown again.
                    actCardObject.SetActive(false);
                    actCardObject.transform.SetParent(battlePlayerView.HandDeck.transform);
                    MotionUtils.SetLayerAll(actCardObject, (int)Global.Layer.CARD_FRONT);
                    actCardObject.SetActive(true);
                }

                var cancelUserGameObject = transformCard.BattleCardView.GameObject;
                // The transform card is nested under the act card only when the act card object
                // exists; it is activated either way.
                if (actCardObject != null)
                {
                    cancelUserGameObject.transform.SetParent(actCard.BattleCardView.GameObject.transform);
                }
                cancelUserGameObject.SetActive(true);

                // Unhides the act card over the same 0.2 s that is used for the later face-up
                // flip.
                battlePlayerView.HandView.UnhideCardFromView(actCard.BattleCardView, ACT_CARD_FACE_UP_TIME);

                // Local rotation to -180° over 0.1 s turns the nested transform card face down
                // relative to the act card.
                iTween.RotateTo(cancelUserGameObject, iTween.Hash(
                    "rotation", -CARD_REVERSE_Y,
                    "time", TRANSFORM_CARD_FACE_DOWN_TIME,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeInOutQuad));
            });
        }

        /// <summary>
        /// 変化後のカードに切り替えて裏を表にする。
        /// </summary>
        /// <param name="actCard">変化後のカード</param>
        /// <param name="transformCard">変化前のカード</param>
        private VfxBase RotateAndSwitchTransformToAct(BattleCardBase actCard, BattleCardBase transformCard, bool isNewReplayMoveTurn)
        {
            return InstantVfx.Create(() =>
            {
                var toBeCancelActCardGameObject = actCard.BattleCardView.CardWrapObject;
                // When replaying a new move turn, or for class cards, the flip is skipped and the
                // wrap keeps the state set in the constructor.
                if (toBeCancelActCardGameObject != null && !(actCard is ClassBattleCardBase) && !isNewReplayMoveTurn)
                {
                    // The rotation is set to reversed before activating, and any running rotate
                    // tween is stopped, so the tween to zero always starts from the card back and
                    // turns it face up.
                    toBeCancelActCardGameObject.transform.eulerAngles = CARD_REVERSE_Y;
                    toBeCancelActCardGameObject.SetActive(true);
                    iTween.Stop(toBeCancelActCardGameObject, "rotate");
                    iTween.RotateTo(toBeCancelActCardGameObject, iTween.Hash(
                        "rotation", Vector3.zero,
                        "time", ACT_CARD_FACE_UP_TIME,
                        "islocal", true,
                        "easetype", iTween.EaseType.easeInOutQuad));
                }

                var actCardGameObject = transformCard.BattleCardView.GameObject;
                // All tweens on the transform card's object and wrap are stopped so the face-down
                // tween cannot keep driving a hidden object.
                iTween.Stop(actCardGameObject);
                iTween.Stop(transformCard.BattleCardView.CardWrapObject);
                actCardGameObject.SetActive(false);
                // The wrap's own active flag is restored while its parent object stays inactive,
                // so nothing becomes visible yet.
                transformCard.BattleCardView.CardWrapObject.SetActive(true);
                // Parks the transform card under ChoiceCardHolder, the same holder
                // StartChoiceSelectVfx uses for choice cards.
                actCardGameObject.transform.SetParent(BattleManagerBase.GetIns().ChoiceCardHolder.transform);
            });

        }
    }
}
