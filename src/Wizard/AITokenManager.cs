using System.Collections.Generic;
using Wizard.Battle.Card;

namespace Wizard
{
    /// <summary>
    /// The tokens of the AI's lines of play: a token is a card of the card master, built for the
    /// side asked (the AI's own side or its opponent) without taking an index of the battle. An
    /// amulet token is a simulation-only card (VirtualFieldBattleCard).
    /// </summary>
    public class AITokenManager
    {
        private readonly Dictionary<KeyValuePair<int, bool>, BattleCardBase> _baseCards = new Dictionary<KeyValuePair<int, bool>, BattleCardBase>();

        /// <summary>
        /// A new virtual card of the token on the field, for the AI's side (isAlly) or the
        /// opponent's; null when the card master has no such card. With useStoredBaseCard the
        /// battle card built for the id and side before stands for it again.
        /// </summary>
        public AIVirtualCard GetTokenFromId(int tokenId, bool isAlly, AIVirtualField field, bool useStoredBaseCard)
        {
            var self = field.AI.Self;
            var side = isAlly ? self : self.Opponent;
            var key = new KeyValuePair<int, bool>(tokenId, side.IsPlayer);
            BattleCardBase baseCard;
            if (!useStoredBaseCard || !_baseCards.TryGetValue(key, out baseCard))
            {
                var prm = CardBasePrm.GetFromMaster(tokenId);
                if (prm == null)
                {
                    return null;
                }
                var buildInfo = new BattleCardBase.BuildInfo(prm, side.IsPlayer, -1, side.ResourceMgr);
                baseCard = CardBasePrm.IsAmuletCard(prm.CharType) ? new VirtualFieldBattleCard(buildInfo) : BattleCardBase.CreateByType(buildInfo);
                baseCard.Setup(side, side.Opponent);
                _baseCards[key] = baseCard;
            }
            return new AIVirtualCard(baseCard, field, isAlly);
        }
    }
}
