namespace Wizard.Battle.View.Vfx
{
    public partial class RefreshHealthVfx
    {
        /// <summary>
        /// The side's class life. isWithDraw: the labels pop as they change; without it (a field
        /// redrawn at once, e.g. after a recovery) the values are only set.
        /// </summary>
        public RefreshHealthVfx(BattlePlayerBase battlePlayer, bool isWithDraw, bool isNewReplayMoveTurn = false)
            : this(battlePlayer, isNewReplayMoveTurn || !isWithDraw)
        {
        }
    }
}
