/*
 * Moves the enemy's freshly drawn cards into the enemy hand view as one sequence. The enemy is
 * taken from the first card's owner. Each card still in the enemy's HandCardList is moved from the
 * in-play view to the hand view with a sound and hand info, and any other card is destroyed in
 * hand; these run together in one parallel block. The full order is: optional open-draw reveals
 * plus a short wait, the parallel block, a wait of inHandTime, clearing the draw flag, hiding card
 * meshes, an optional cost refresh when watching, and a hand shuffle unless the final condition
 * returns early. MoveOpenCenter is a separate helper that lays cards out in a centred row.
 */
using System.Linq;
using Cute;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 相手ドローカードを手札へ移動させるVfx
    /// </summary>
    public class OpponentDrawCardToHandVfx : SequentialVfxPlayer
    {
        /// <summary>
        /// This is the pause after all open-draw reveals and before the cards fly to the hand.
        /// </summary>
        private const float CARD_OPEN_WAIT_TIME = 0.3f;
        private const float CARD_SORT_OFFSET = 220;
        private const float FIRST_CARD_POSITION_X = 180;
        private const float CARD_POSITION_Y = 50;
        private const float CARD_POSITION_Z = -50;
        private const float CARD_MOVE_TIME = 0.2f;

        public OpponentDrawCardToHandVfx(
            System.Collections.Generic.IEnumerable<BattleCardBase> drawnCards, float inHandTime,
            bool isOpenDrawSkill = false, bool skipShuffle = false)
        {
            // An empty collection returns here with nothing registered, leaving an empty sequence.
            var firstCard = drawnCards.FirstOrDefault();
            if (firstCard == null)
            {
                return;
            }
            // The cast requires the first card's owner to be a BattleEnemy; every later step uses
            // this one enemy for all cards.
            var enemy = (BattleEnemy)firstCard.SelfBattlePlayer;
            var parallelVfxPlayer = ParallelVfxPlayer.Create();

            foreach (var drawCard in drawnCards)
            {
                // Hand membership is checked when the sequence is built, not when the step plays.
                if (enemy.HandCardList.Any(c => c == drawCard))
                {
                    parallelVfxPlayer.Register(InstantVfx.Create(() =>
                    {
                        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SET_CARD_TO_HAND, false);
                        // The card leaves the in-play view over 0.1 seconds while it enters the
                        // hand view over inHandTime.
                        enemy.BattleEnemyView.InPlayView.RemoveCardFromView(drawCard.BattleCardView, 0.1f);
                        enemy.BattleView.HandView.AddCardToView(drawCard.BattleCardView, inHandTime);
                        enemy.HandControl.AttachCardView(drawCard.BattleCardView);
                    }));
                    parallelVfxPlayer.Register(drawCard.BattleCardView.ShowHandCardInfo());
                }
                else
                {
                    parallelVfxPlayer.Register(drawCard.DestroyInHand());
                }
            }
            // In admin watch, effect sorting orders are refreshed in the same parallel block as
            // the card moves.
            if (GameMgr.GetIns().IsAdminWatch)
            {
                var handView = (EnemyHandView) enemy.BattleView.HandView;
                parallelVfxPlayer.Register(InstantVfx.Create(() =>
                {
                    handView.SetEffectSortingOrderByHandState();
                }));
            }
            // Reveals are registered on this sequence before the parallel block, so every reveal
            // plays before any card moves to the hand.
            if (isOpenDrawSkill)
            {
                foreach (var card in drawnCards)
                {
                    if (card.BattleCardView != null)
                    {
                        this.Register(InstantVfx.Create(() =>
                        {
                            // Attack and life are read from CardInfo when the step runs, so the
                            // revealed card shows current stats.
                            card.BattleCardView.UpdateOffence(card.BattleCardView.CardInfo.Atk);
                            card.BattleCardView.UpdateLife(card.BattleCardView.CardInfo.Life);
                        }));
                    }

                    this.Register(new OpenDrawSkillVfx(card.BattleCardView, card.IsLegend));
                }
                this.Register(WaitVfx.Create(CARD_OPEN_WAIT_TIME));
            }
            this.Register(parallelVfxPlayer);
            // This waits the same inHandTime given to AddCardToView, so the draw flag is cleared
            // only after the hand move has had its full duration.
            this.Register(WaitVfx.Create(inHandTime));
            this.Register(InstantVfx.Create(() =>
            {
                foreach(var drawCard in drawnCards)
                {
                    drawCard.SetOnDraw(false);
                }
            }));
            // Meshes are hidden only after the draw flag is cleared.
            this.Register(HandViewBase.CreateHideCardMeshesVfx(drawnCards));

            if (GameMgr.GetIns().IsWatchBattle)
            {
                this.Register(enemy.UpdateHandCardsCost(true));
            }

            // Because && binds tighter than ||, this returns when the owner is not the player and
            // either skipShuffle is set, or some card has OnWhenDraw nonzero and some card,
            // possibly a different one, has a SkillPreprocessOpenCard. When the owner is the
            // player, the shuffle is registered whatever skipShuffle says.
            if (!firstCard.SelfBattlePlayer.IsPlayer &&
                (drawnCards.Any(c => c.Skills.Any(s => s.OnWhenDraw != 0)) &&
                drawnCards.Any(c => c.Skills.Any(s => s.PreprocessList.Any(p => p is SkillPreprocessOpenCard))) ||
                skipShuffle))
            {
                return;
            }

            // The shuffle is the last step, after meshes are hidden and costs are refreshed.
            this.Register(enemy.BattleView.HandView.ShuffleHand());
        }

        #region Card Rotation & Sort

        private static readonly Vector3 CARD_ROTATION = new Vector3(-10, 0, 0);

        /// <summary>
        /// 手札に来たカードたちを中心からずらして並べる
        /// </summary>
        /// <param name="drawCards"></param>
        /// <returns></returns>
        public VfxBase MoveOpenCenter(System.Collections.Generic.IEnumerable<BattleCardBase> drawCards)
        {
            var vfx = ParallelVfxPlayer.Create();
            var i = 0;
            // The row is centred on x 0 and uses integer division. For 3 cards the start is 0 -
            // 220*1 = -220, giving -220, 0, 220. For 4 cards it is -110 - 220*1 = -330, giving
            // -330, -110, 110, 330.
            var firstCardPosX = drawCards.Count() % 2 == 1 ? 0f : -CARD_SORT_OFFSET * 0.5f;
            firstCardPosX += -CARD_SORT_OFFSET * ((drawCards.Count() - 1) / 2);
            foreach (var card in drawCards)
            {
                var cardObject = card.BattleCardView.GameObject;
                // The position is computed per card outside the lambda, so each step captures its
                // own target.
                var position = new Vector3(
                    firstCardPosX + i * CARD_SORT_OFFSET,
                    CARD_POSITION_Y,
                    CARD_POSITION_Z
                );
                vfx.Register(InstantVfx.Create(() =>
                    {
                        // Move and rotate share CARD_MOVE_TIME and the same easing, in local
                        // space, so each card arrives and tilts together.
                        iTween.MoveTo(
                            cardObject,
                            iTween.Hash(
                                "position", position,
                                "time", CARD_MOVE_TIME,
                                "islocal", true,
                                "easetype", iTween.EaseType.easeOutCirc
                            )
                        );
                        iTween.RotateTo(
                            cardObject,
                            iTween.Hash(
                                "rotation", CARD_ROTATION,
                                "time", CARD_MOVE_TIME,
                                "islocal", true,
                                "easetype", iTween.EaseType.easeOutCirc
                            )
                        );
                    }
                ));
                ++i;
            }

            return vfx;
        }
        #endregion
    }
}
