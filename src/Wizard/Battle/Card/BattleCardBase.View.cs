using System.Linq;
using Wizard.Battle.View;

namespace Wizard.Battle.Card
{
    /// <summary>
    /// The card's view on the battle screen; null while the rules run without a screen.
    /// </summary>
    public partial class BattleCardBase
    {
        public IBattleCardView BattleCardView { get; set; }

        /// <summary>The card's earth rite ran (no earth rite skill sets it in these rules yet).</summary>
        public bool IsExecutedEarthRite { get; set; }

        /// <summary>
        /// A leader's "can't activate fanfare" keeps this card's fanfare from activating: all cards,
        /// or the card's kind ("unit", "field", "spell").
        /// </summary>
        public bool IsCantActivateFanfare
        {
            get
            {
                var leaders = new[] { SelfBattlePlayer, OpponentBattlePlayer }.Where(p => p != null && p.Class != null).Select(p => p.Class);
                return leaders.SelectMany(c => c.SkillApplyInformation.CantActivateFanfareTypes)
                    .Any(t => t == "all" || (t == "unit" && IsUnit) || (t == "field" && IsField) || (t == "spell" && IsSpell));
            }
        }
    }
}
