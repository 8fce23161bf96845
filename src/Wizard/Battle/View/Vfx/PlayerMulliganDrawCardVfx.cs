/*
 * Draws the player's opening mulligan hand. It marks each card as on-draw, loads the cards'
 * resources, and then plays every card's draw in parallel toward slots spread evenly across the
 * screen.
 */
using System.Collections.Generic;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// マリガンでプレイヤーが初期手札を引く演出
    /// </summary>
    public class PlayerMulliganDrawCardVfx : SequentialVfxPlayer
    {
        public PlayerMulliganDrawCardVfx(IEnumerable<BattleCardBase> drawCards)
        {
            // カードをオンドロー状態に
            if (drawCards != null)
            {
                foreach (var card in drawCards)
                {
                    card.SetOnDraw(true);
                }
            }

            Register(CardOpenVfx(drawCards));
        }

        /// <summary>
        /// カードを開くVFX
        /// </summary>
        protected VfxBase CardOpenVfx(IEnumerable<BattleCardBase> drawCards)
        {
            // The spread width is 90% of the aspect ratio; for example, 1920x1080 gives 1.777 *
            // 0.9, which is about 1.6.
            float cardScreenWidth = UnityEngine.Screen.width / (float) UnityEngine.Screen.height * 0.9f;

            var sequence = SequentialVfxPlayer.Create();
            var drawVfx = ParallelVfxPlayer.Create();

            var drawCardList = new List<BattleCardBase>(drawCards);
            int handCount = drawCardList.Count;

            // Resources load first, and the parallel draws start only after this step completes.
            sequence.Register(BattleManagerBase.GetIns().LoadCardResources(drawCardList, false));

            // For 3 cards on a 1.6 width, slot i is centered at 1.6/3*(i+0.5) - 0.8, giving x of
            // about -0.53, 0 and 0.53, with y -0.19 and z -0.85.
            for (int i = 0; i < handCount; ++i)
            {
                // 参考：MulliganPlayer::LoadMulliganResource
                UnityEngine.Vector3 toPoseMu = new UnityEngine.Vector3(
                    cardScreenWidth / handCount * i + cardScreenWidth / handCount * 0.5f - cardScreenWidth * 0.5f,
                    handCount * 0.02f - 0.25f,
                    handCount * 0.15f - 1.3f);

                drawVfx.Register(drawCardList[i].Draw(toPoseMu));
            }

            sequence.Register(drawVfx);

            return sequence;
        }
    }
}
