using Wizard.Battle.View;

namespace Wizard.Battle.Player
{
    /// <summary>
    /// The player's views on the battle screen: set by the screen when it builds them; null while
    /// the rules run without a screen.
    /// </summary>
    public partial class BattlePlayerBase
    {
        /// <summary>This side's view (hand, board, play queue, selection UI).</summary>
        public IBattlePlayerView BattleView { get; set; }

        /// <summary>The view of the player's side (null on the enemy's side).</summary>
        public BattlePlayerView PlayerBattleView
        {
            get { return BattleView as BattlePlayerView; }
        }

        /// <summary>The view of the enemy's side (null on the player's side).</summary>
        public BattleEnemyView BattleEnemyView
        {
            get { return BattleView as BattleEnemyView; }
        }

        /// <summary>The hand's layout.</summary>
        public HandControl HandControl
        {
            get { return BattleView != null ? BattleView.HandControl : null; }
        }

        /// <summary>The class information panels beside the leader.</summary>
        public ClassInformationUIController ClassInformationUIController { get; set; }
    }
}
