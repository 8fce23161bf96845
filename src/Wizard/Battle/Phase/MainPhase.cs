using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
    /// <summary>
    /// The turns. Setup starts the first turn; each frame the AI plays the enemy's turn when it
    /// is enabled (the player's turn waits for the player's operations), and the result follows
    /// when the battle ends.
    /// </summary>
    public class MainPhase : IPhase
    {
        protected readonly BattleManagerBase _battleMgr;
        protected readonly BattleLogManager _battleLogManager;
        private bool _isPaused;

        public MainPhase(BattleManagerBase battleMgr, BattleLogManager battleLogManager)
        {
            _battleMgr = battleMgr;
            _battleLogManager = battleLogManager;
        }

        public virtual VfxBase Setup()
        {
            // The decide button is the mulligan's: a battle whose turns begin with none (a tutorial, a recovered battle) shows none.
            MulliganPhase.HideDecideButton(_battleMgr);
            _battleMgr.StartBattle();
            return NullVfx.GetInstance();
        }

        public virtual VfxWith<IPhase> Update(float dt)
        {
            if (_battleMgr.IsBattleEnd)
                return new VfxWith<IPhase>(NullVfx.GetInstance(), _battleMgr.PhaseCreator.CreateResultPhase());
            if (_isPaused)
                return null;
            var turnPlayer = _battleMgr.TurnPlayer;
            var enemy = turnPlayer as BattleEnemy;
            if (enemy != null && enemy.EnableEnemyAI && _battleMgr.EnemyAI != null)
                _battleMgr.EnemyAI.ExecuteEnemyAI(false);
            else if (!turnPlayer.IsPlayer || _battleMgr.PlayerAI == null)
                return null;
            else
                _battleMgr.PlayerAI.ExecuteEnemyAI(false);
            if (_battleMgr.IsBattleEnd)
                return new VfxWith<IPhase>(NullVfx.GetInstance(), _battleMgr.PhaseCreator.CreateResultPhase());
            return null;
        }

        public virtual VfxBase Teardown()
        {
            return NullVfx.GetInstance();
        }

        public virtual void Pause()
        {
            _isPaused = true;
        }
    }
}
