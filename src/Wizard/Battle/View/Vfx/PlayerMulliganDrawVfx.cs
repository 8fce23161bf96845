/*
 * Opens the player's mulligan: the opening hand is drawn, and after 0.5 seconds the mulligan UI
 * appears. The timer UI follows 0.1 seconds later, then a 0.4 second wait. Every step runs in
 * order in this sequence.
 */
using System.Collections.Generic;
using Wizard.Battle.Mulligan;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// プレイヤーのマリガンのドロー時のVFX
    /// </summary>
    public class PlayerMulliganDrawVfx : SequentialVfxPlayer
    {
        /// <summary>マリガンを出す前の待ち時間</summary>
        private const float MULLIGAN_WAIT_TIME = 1.0f;

        /// <summary>タイマーの待ち時間</summary>
        private const float TIMER_WAIT_TIME = 0.1f;

        public PlayerMulliganDrawVfx(IEnumerable<BattleCardBase> cardsDrawn, MulliganInfoControl mulliganInfoControl)
        {
            //マリガン開始時の演出
            var drawCardsVfx = new PlayerMulliganDrawCardVfx(cardsDrawn);
            Register(drawCardsVfx);
            Register(WaitVfx.Create(0.5f));

            //マリガンを表示
            Register(InstantVfx.Create(() =>
            {
                mulliganInfoControl.ShowMulliganUI();
            }));
            Register(WaitVfx.Create(TIMER_WAIT_TIME));

            //マリガンタイマーを表示
            Register(InstantVfx.Create(() =>
            {
                mulliganInfoControl.ShowTimerUI();
            }));
            // TIMER_WAIT_TIME * 4 gives a 0.4 second wait after the timer appears.
            Register(WaitVfx.Create(TIMER_WAIT_TIME * 4));
        }
    }
}
