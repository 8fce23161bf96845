/*
 * Ends the mulligan in two ordered steps: it hides the title and both center panels, then runs the
 * hand transition. That transition finishes the player's draw for the current hand and
 * recalculates the cost of each player hand card in battle mode. After a 0.4 second wait, it moves
 * the opponent's hand cards into their hand.
 */
using System.Linq;
using Wizard.Battle.Mulligan;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// マリガン終了時のVFX
    /// </summary>
    public class MulliganEndVfx : SequentialVfxPlayer
    {
        /// <summary>
        /// Supplies the three hide calls used by HideMulliganCenterUI.
        /// </summary>
        private readonly MulliganInfoControl m_MlgInfoCtrl;
        private readonly BattlePlayerBase _battlePlayer;
        private readonly BattlePlayerBase _battleEnemy;

        public MulliganEndVfx(MulliganInfoControl mulliganControl,
                              BattlePlayerBase battlePlayer,
                              BattlePlayerBase battleEnemy)
        {
            m_MlgInfoCtrl = mulliganControl;
            _battlePlayer = battlePlayer;
            _battleEnemy = battleEnemy;

            // センターUIを隠す
            Register(HideMulliganCenterUI());
            // 手札の移動中に色替えする
            Register(HandCardReady());
        }

        /// <summary>
        /// マリガンのセンターUIを非表示にする演出
        /// </summary>
        private VfxBase HideMulliganCenterUI()
        {
            return InstantVfx.Create(() =>
            {
                m_MlgInfoCtrl.HideMulliganTitle();
                m_MlgInfoCtrl.HideMulliganCenterUI();
                m_MlgInfoCtrl.HideMulliganOpponentCenterUI();
            });
        }

        /// <summary>
        /// 手札にある戦闘コスト計算をゲームモードに戻す演出
        /// </summary>
        private VfxBase HandCardReady()
        {
            // Sequential, so the draw end, the cost updates, the wait and the opponent move happen
            // strictly one after another.
            var cardReady = SequentialVfxPlayer.Create();

            cardReady.Register(new PlayerEndDrawVfx(_battlePlayer.HandCardList));
            //手札のカードのコストを戦闘コストのものへ変更する
            foreach (var card in _battlePlayer.HandCardList)
            {
                cardReady.Register(card.CalcHandCost(true, false));
            }
            cardReady.Register(WaitVfx.Create(0.4f));
            // ToList fixes the enemy hand's contents when this sequence is built, not when it
            // plays.
            cardReady.Register(new OpponentDrawCardToHandVfx(_battleEnemy.HandCardList.ToList(), 0.3f, false, false));

            return cardReady;
        }
    }
}
