using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
    /// <summary>
    /// The turns of a watched battle. Nothing is started or played here: every turn and operation
    /// of both sides arrives from the server and is applied by the receiver. When the battle ends,
    /// the watch result phase follows with the winner's side.
    /// </summary>
    public class WatchMainPhase : MainPhase
    {
        public WatchMainPhase(BattleManagerBase battleMgr, BattleLogManager battleLogManager)
            : base(battleMgr, battleLogManager)
        {
        }

        /// <summary>
        /// The watch manager enters this phase from its own StartBattle; the first turn starts here,
        /// as each player's battle starts it (the players send no turn start, nor does the server's
        /// record of them). The device's record holds its turn starts, so its replay starts none here.
        /// </summary>
        public override VfxBase Setup()
        {
            var watch = _battleMgr as NetworkWatchBattleMgr;
            return watch != null && !(watch is NewReplayBattleMgr) ? watch.StartFirstTurn() : NullVfx.GetInstance();
        }

        /// <summary>No AI plays either side; the phase only waits for the end of the battle.</summary>
        public override VfxWith<IPhase> Update(float dt)
        {
            if (!_battleMgr.IsBattleEnd)
                return null;
            bool winnerIsPlayer = _battleMgr.BattleResult == BattleManagerBase.BATTLE_RESULT_TYPE.WIN;
            var watchCreator = _battleMgr.PhaseCreator as NetworkWatchBattlePhaseCreator;
            IPhase result = watchCreator != null ? watchCreator.CreateResultPhase(winnerIsPlayer) : _battleMgr.PhaseCreator.CreateResultPhase();
            return new VfxWith<IPhase>(NullVfx.GetInstance(), result);
        }
    }
}
