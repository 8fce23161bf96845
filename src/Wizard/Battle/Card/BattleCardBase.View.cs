using Wizard.Battle.View;

namespace Wizard.Battle.Card
{
    /// <summary>
    /// The card's view on the battle screen; null while the rules run without a screen.
    /// </summary>
    public partial class BattleCardBase
    {
        public IBattleCardView BattleCardView { get; set; }
    }
}
