namespace Wizard.Battle.Player
{
    /// <summary>
    /// The player's side of the battle screen that the rules hand to the effects.
    /// </summary>
    public partial class BattlePlayerBase
    {
        /// <summary>The battle's camera (both sides share the one the battle scene set).</summary>
        public BattleCamera BattleCamera
        {
            get { return BattleMgr != null ? BattleMgr.Camera : null; }
        }
    }
}
