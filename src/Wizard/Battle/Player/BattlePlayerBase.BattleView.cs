using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;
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

        /// <summary>The maker of this side's status effects (PP, BP, EP, draws), made with its view.</summary>
        public IBattlePlayerVfxCreator VfxCreator { get; set; }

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

        /// <summary>The class information panels beside the leader (none until its view adds them to the list).</summary>
        public ClassInformationUIController ClassInformationUIController { get; set; } = new ClassInformationUIController(new List<Wizard.Battle.UI.IClassInfomationUI>());

        /// <summary>
        /// The cards' objects fly into this side's deck holder and are hidden there
        /// (MoveToDeckVfx); the holder shows as many more deck cards.
        /// </summary>
        public VfxBase MoveToDeck(List<BattleCardBase> cards)
        {
            var moved = cards.Where(c => c.BattleCardView != null && c.BattleCardView.GameObject != null).ToList();
            return SequentialVfxPlayer.Create(
                moved.Count > 0 ? new MoveToDeckVfx(moved, IsPlayer) : NullVfx.GetInstance(),
                InstantVfx.Create(() =>
                {
                    if (BattleMgr.SBattleLoad != null)
                    {
                        BattleMgr.SBattleLoad.AddDeckCards(moved.Count, IsPlayer);
                    }
                }));
        }
    }
}
