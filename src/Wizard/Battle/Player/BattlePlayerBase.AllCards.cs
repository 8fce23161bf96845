using System.Collections.Generic;
using System.Linq;

namespace Wizard.Battle.Player
{
    public partial class BattlePlayerBase
    {
        /// <summary>Every card of this side still in the game: class, deck, hand and play.</summary>
        public IEnumerable<BattleCardBase> AllCards
        {
            get { return new[] { Class }.Concat(_deck).Concat(_hand).Concat(_inPlay).Distinct(); }
        }

        /// <summary>Every card of this side, also those in the cemetery and banished.</summary>
        public IEnumerable<BattleCardBase> AllCardsWithCemeteryAndBanish
        {
            get { return AllCards.Concat(_cemetery).Concat(_banished).Distinct(); }
        }
    }
}
