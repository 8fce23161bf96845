using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.Card;

namespace Wizard
{
    /// <summary>
    /// One card of the card master: its ids, name, class, type, rarity, cost, attack and life
    /// (also evolved), tribes and skills. The battle's CardBasePrm is the card as the master text
    /// reads it; every card of CardMaster is one.
    /// </summary>
    public partial class CardParameter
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

        // Card ids read SSSSS C R TTT: the card set, then class, rarity and number.
        public const int BASIC_CARD_SET_ID = 10000;
        // Sets from here on hold tokens that only skills make.
        public const int TOKEN_CARD_SET_ID_MIN = 90000;

        // Red ether to create and got by destroying a card, by rarity (1 bronze .. 4 legend).
        private static readonly int[] CreateRedEtherByRarity = { 0, 50, 200, 800, 3500 };
        private static readonly int[] DestroyRedEtherByRarity = { 0, 10, 50, 250, 1000 };

        public string CardSetId { get { return (CardId / 10000).ToString(); } }
        public bool IsBasicCard { get { return CardId / 10000 == BASIC_CARD_SET_ID; } }
        public bool IsTokenCard { get { return CardId / 10000 >= TOKEN_CARD_SET_ID_MIN; } }

        /// <summary>
        /// Basic cards and tokens are neither created nor destroyed.
        /// </summary>
        public bool IsNotCraftDestruct { get { return IsBasicCard || IsTokenCard; } }

        public int UseRedEther { get { return RedEtherOf(CreateRedEtherByRarity); } }
        public int GetRedEther { get { return RedEtherOf(DestroyRedEtherByRarity); } }

        private int RedEtherOf(int[] table)
        {
            return Rarity >= 0 && Rarity < table.Length ? table[Rarity] : 0;
        }

        public string Description { get { return SkillDescription; } }
        public string EvoDescription { get { return EvoSkillDescription; } }

        // The texts with the line-break marks of the master turned into line breaks.
        public string ConvertedSkillDescription { get { return ConvertText(SkillDescription); } }
        public string ConvertedEvoSkillDescription { get { return ConvertText(EvoSkillDescription); } }

        private static string ConvertText(string text)
        {
            return string.IsNullOrEmpty(text) ? string.Empty : text.Replace("<br>", "\n").Replace("\\n", "\n");
        }

        public string TribeName
        {
            get { return Tribe.Tribes.Any() ? string.Join("/", Tribe.Tribes.Select(t => DataMgr.GetTribeNameByKey((int)t)).ToArray()) : CardBasePrm.TribeType.ALL.ToString(); }
        }

        // The skill columns of the master, the skills' entries joined by ','.
        public string Skill { get { return JoinSkills(s => s.Skill); } }
        public string SkillCondition { get { return JoinSkills(s => s.Condition); } }
        public string SkillTarget { get { return JoinSkills(s => s.Target); } }
        public string SkillOption { get { return JoinSkills(s => s.Option); } }
        public string SkillPreprocess { get { return JoinSkills(s => s.Timing); } }

        private string JoinSkills(System.Func<CardBasePrm.SkillData, string> column)
        {
            return string.Join(",", Skills.Concat(EvoSkills).Select(column).ToArray());
        }
    }
}
