using System.Collections.Generic;
using Wizard.Battle.Card;

namespace Wizard
{
    /// <summary>
    /// One card of the card master: its ids, name, class, type, rarity, cost, attack and life
    /// (also evolved), tribes and skills. The battle's CardBasePrm is the card as the master text
    /// reads it; every card of CardMaster is one.
    /// </summary>
    public class CardParameter
    {
        public int CardId { get; protected set; }
        public int BaseCardId { get; protected set; }
        public int NormalCardId { get; protected set; }
        public int FoilCardId { get { return NormalCardId + 1; } }
        public int ResourceCardId { get { return BaseCardId; } }
        public bool IsFoil { get { return CardId != NormalCardId; } }
        public string CardName { get; protected set; }
        public CardBasePrm.ClanType Clan { get; protected set; }
        public CardBasePrm.CharaType CharType { get; protected set; }
        public int Rarity { get; protected set; }
        public int Cost { get; protected set; }
        public int Atk { get; protected set; }
        public int Life { get; protected set; }
        public int EvoAtk { get; protected set; }
        public int EvoLife { get; protected set; }
        public CardBasePrm.TribeInfo Tribe { get; protected set; }
        public bool IsVariableCost { get; protected set; }
        public string SkillDescription { get; protected set; }
        public string EvoSkillDescription { get; protected set; }
        public IList<CardBasePrm.SkillData> Skills { get; protected set; }
        public IList<CardBasePrm.SkillData> EvoSkills { get; protected set; }

        public bool IsFollower { get { return CardBasePrm.IsFollowerCard(CharType); } }
        public bool IsSpell { get { return CardBasePrm.IsSpellCard(CharType); } }
        public bool IsAmulet { get { return CardBasePrm.IsAmuletCard(CharType); } }
    }
}
