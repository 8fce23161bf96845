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
            // The mulligan shows: its decide button with it.
            ShowDecideButton(_battleMgr);
            // Both first hands are dealt: each side's mulligan starts with its hand.
            _battleMgr.BattlePlayer.CallOnMulliganStart(_battleMgr.BattlePlayer.HandCardList.ToList());
            _battleMgr.BattleEnemy.CallOnMulliganStart(_battleMgr.BattleEnemy.HandCardList.ToList());
            return NullVfx.GetInstance();
        }

        public virtual VfxWith<IPhase> Update(float dt)
        {
            // A retire during the mulligan ends the battle at once: no turn starts.
            if (_battleMgr.IsBattleEnd)
                return new VfxWith<IPhase>(NullVfx.GetInstance(), _battleMgr.PhaseCreator.CreateResultPhase());
            // Without a screen to decide on, the player keeps the first hand.
            if (!_isPlayerDecided && _battleMgr.AutoDecidePlayerMulligan)
                _isPlayerDecided = true;
            if (!_isPlayerDecided)
                return null;
            _battleMgr.BattlePlayer.Mulligan(_playerSwapCards);
            var enemySwap = new List<BattleCardBase>();
            if (_battleMgr.EnemyAI != null)
                _battleMgr.EnemyAI.Mulligan(enemySwap, _battleMgr.BattleEnemy, _battleMgr.BattlePlayer);
            _battleMgr.BattleEnemy.Mulligan(enemySwap);
            return new VfxWith<IPhase>(NullVfx.GetInstance(), _battleMgr.PhaseCreator.CreateMainPhase());
        }

        public virtual VfxBase Teardown()
        {
            HideDecideButton(_battleMgr);
            return NullVfx.GetInstance();
        }

        /// <summary>The mulligan is over: its decide button (in the battle's sub UI) goes.</summary>
        public static void HideDecideButton(BattleManagerBase battleMgr)
        {
            SetDecideButtonActive(battleMgr, false);
        }

        /// <summary>The player's mulligan shows: its decide button (hidden from the battle screen's load on) comes.</summary>
        public static void ShowDecideButton(BattleManagerBase battleMgr)
        {
            SetDecideButtonActive(battleMgr, true);
        }

        private static void SetDecideButtonActive(BattleManagerBase battleMgr, bool active)
        {
            var button = battleMgr.BattleUIContainer != null ? battleMgr.BattleUIContainer.transform.Find("MulliganDecideButton") : null;
            if (button != null)
                button.gameObject.SetActive(active);
        }

        public virtual void Pause()
        {
        }
    }
}
