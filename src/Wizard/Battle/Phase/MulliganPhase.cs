using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
    /// <summary>
    /// Each side may swap cards of its first hand once. The player's choice is set through
    /// SetPlayerSwapCards (none: keep the hand); the AI swaps cards costing more than 3. Then
    /// the first turn starts.
    /// </summary>
    public class MulliganPhase : IPhase
    {
        public const int AI_KEEP_MAX_COST = 3;

        protected readonly BattleManagerBase _battleMgr;
        private List<BattleCardBase> _playerSwapCards = new List<BattleCardBase>();
        private bool _isPlayerDecided;

        public MulliganPhase(BattleManagerBase battleMgr)
        {
            _battleMgr = battleMgr;
        }

        public void SetPlayerSwapCards(IEnumerable<BattleCardBase> cards)
        {
            _playerSwapCards = cards.ToList();
            _isPlayerDecided = true;
        }

        public virtual VfxBase Setup()
        {
            return NullVfx.GetInstance();
        }

        public virtual VfxWith<IPhase> Update(float dt)
        {
            // Without a screen to decide on, the player keeps the first hand.
            if (!_isPlayerDecided && _battleMgr.AutoDecidePlayerMulligan)
                _isPlayerDecided = true;
            if (!_isPlayerDecided)
                return null;
            Swap(_battleMgr.BattlePlayer, _playerSwapCards);
            var enemySwap = new List<BattleCardBase>();
            if (_battleMgr.EnemyAI != null)
                _battleMgr.EnemyAI.Mulligan(enemySwap, _battleMgr.BattleEnemy, _battleMgr.BattlePlayer);
            Swap(_battleMgr.BattleEnemy, enemySwap);
            return new VfxWith<IPhase>(NullVfx.GetInstance(), _battleMgr.PhaseCreator.CreateMainPhase());
        }

        /// <summary>The side's cards go back into its deck (their views leave the hand) and as many are drawn.</summary>
        private void Swap(BattlePlayerBase player, List<BattleCardBase> cards)
        {
            var views = cards.Where(c => player.HandCardList.Contains(c) && c.BattleCardView != null).Select(c => c.BattleCardView).ToList();
            player.Mulligan(cards);
            _battleMgr.VfxMgr.RegisterSequentialVfx(InstantVfx.Create(() =>
            {
                foreach (var view in views)
                {
                    if (player.BattleView != null && player.BattleView.HandView != null)
                        player.BattleView.HandView.RemoveCardFromView(view);
                    if (view.GameObject != null)
                        view.GameObject.SetActive(false);
                }
            }));
        }

        public virtual VfxBase Teardown()
        {
            return NullVfx.GetInstance();
        }

        public virtual void Pause()
        {
        }
    }
}
