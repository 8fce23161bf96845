namespace Wizard.Battle.Player
{
    public partial class BattlePlayerBase
    {
        /// <summary>
        /// Takes the side's next card index for a card made outside this side (by the battle
        /// manager), so no two cards of the side share one.
        /// </summary>
        public int TakeNextIndex()
        {
            return _nextIndex++;
        }
    }
}
