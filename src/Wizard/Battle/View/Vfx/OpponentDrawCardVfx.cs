/*
 * Plays the enemy's card-draw animation. During recovery nothing is registered, so the sequence is
 * empty. When watching a battle, it first pushes each card's attack and life onto its view. It
 * then loads the cards' resources and draws every card to its own spread position in parallel, and
 * finally clears each card's draw flag.
 */
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 相手カードドロー演出
    /// </summary>
    public class OpponentDrawCardVfx : SequentialVfxPlayer
    {
        private const float MAX_Z_POSITION_MULTIPLIER = 7.0f;

        /// <summary>
        /// This flag is read by MoveSpinVfx to decide whether name labels stay visible.
        /// </summary>
        private bool _isOpen;

        public OpponentDrawCardVfx(IEnumerable<BattleCardBase> drawCards , bool isOpen = false)
        {
            _isOpen = isOpen;
            if (BattleManagerBase.GetIns().IsRecovery)
            {
                return;
            }

            if (GameMgr.GetIns().IsWatchBattle)
            {
                var parallelVfx = ParallelVfxPlayer.Create();
                foreach(var card in drawCards)
                {
                    // Attack and life are captured when the sequence is built, so the step shows
                    // those values even if CardInfo changes before it plays.
                    var atk = card.BattleCardView.CardInfo.Atk;
                    var life = card.BattleCardView.CardInfo.Life;
                    parallelVfx.Register(InstantVfx.Create(() =>
                    {
                        card.BattleCardView.UpdateOffence(atk);
                        card.BattleCardView.UpdateLife(life);
                    }));
                }
                this.Register(parallelVfx);
            }
            this.Register(MoveSpinVfx(drawCards));
            this.Register(InstantVfx.Create(() =>
            {
                foreach (var drawCard in drawCards)
                {
                    drawCard.SetOnDraw(false);
                }
            }));
        }

        private VfxBase MoveSpinVfx(IEnumerable<BattleCardBase> drawCards)
        {
            float x;
            const float Z_ADJUST_VALUE = -0.7f;
            var localPositionY = 0.0f;
            var localPositionZ = 0.0f;
            // x is the total horizontal spread: 800 normally, or the screen aspect ratio times 0.9
            // in admin watch.
            x = 800;
            var parallelVfx = ParallelVfxPlayer.Create();
            var drawCardCount = drawCards.Count();
            var drawCardList = drawCards.ToList();
            var isAdminWatch = GameMgr.GetIns().IsAdminWatch;
            if (isAdminWatch)
            {
                x = Screen.width / (float)Screen.height * 0.9f;
                // For admin watch, 3 cards give z = 3*1.5/10 - 1.3 = -0.85 and y = 3*0.02 - 0.15 =
                // -0.09. A single card uses z -0.7, and from 7 cards up z stays at 7*0.15 - 1.3 =
                // -0.25.
                localPositionZ = drawCardCount > 1 ? Mathf.Min(drawCardCount, MAX_Z_POSITION_MULTIPLIER) * 1.5f / 10 - 1.3f : Z_ADJUST_VALUE;
                localPositionY = drawCardCount * 2.0f / 100 - 0.15f;
            }

            //move card
            for (var i = 0; i < drawCardCount; ++i)
            {
                // Name labels are hidden only when this is neither an admin watch nor an open
                // draw.
                if (!isAdminWatch && !_isOpen)
                {
                    var drawCard = drawCardList[i];
                    parallelVfx.Register(InstantVfx.Create(() =>
                    {
                        drawCard.BattleCardView.CardTemplate.HideNameLabel();
                    }));
                }
                // Each card sits at the centre of its slot, and the row is then scaled by 0.5 +
                // 0.1 per card. With x 800 and 2 cards this gives -200 and 200, scaled by 0.7 to
                // -140 and 140; a single card lands at 0.
                var posX = x / drawCardCount * i + x / drawCardCount * 0.5f - x * .5f;
                posX = posX * (0.5f + drawCardCount * 0.1f);
                parallelVfx.Register(drawCardList[i].Draw(new Vector3(posX, localPositionY, localPositionZ)));
            }

            // Resources load first, so every card's Draw starts only after loading finishes.
            return SequentialVfxPlayer.Create(BattleManagerBase.GetIns().LoadCardResources(drawCardList, false), parallelVfx);
        }
    }
}
