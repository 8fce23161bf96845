namespace Wizard.Battle.View
{
    public partial class BattleCardView
    {
        /// <summary>The in-play frame: the normal one, or the one of a card that cannot attack the leader.</summary>
        public enum CanAttackFrameType
        {
            Normal,
            UnableToAttackClass,
        }
    }
}
