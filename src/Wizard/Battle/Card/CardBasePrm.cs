global using CardBasePrm = Wizard.Battle.Card.CardBasePrm;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Wizard.Battle.Card
{
    /// <summary>
    /// The kinds a card's parameters are sorted by: its class (clan), its card type and its tribes.
    /// </summary>
    public class CardBasePrm : Wizard.CardParameter
    {
        /// <summary>
        /// Card classes. ALL is neutral; the playable classes run from MIN (FOREST) up to MAX.
        /// </summary>
        public enum ClanType
        {
            ALL = 0,
            FOREST = 1,
            MIN = FOREST,
            ROYAL = 2,
            WITCH = 3,
            DRAGON = 4,
            NECRO = 5,
            VAMPIRE = 6,
            BISHOP = 7,
            NEMESIS = 8,
            WILD_FORME = NEMESIS,
            MAX = 9,
            NONE = 10,
        }

        /// <summary>
        /// Card types: a follower (NORMAL, EVOLUTION once evolved), an amulet (FIELD, CHANT_FIELD
        /// with a countdown), a spell and the class (leader) card.
        /// </summary>
        public enum CharaType
        {
            NONE = 0,
            NORMAL = 1,
            FIELD = 2,
            CHANT_FIELD = 3,
            SPELL = 4,
            CLASS = 5,
            EVOLUTION = 6,
            MAX = 7,
        }

        /// <summary>
        /// Card tribes. ALL stands for "no tribe".
        /// </summary>
        public enum TribeType
        {
            ALL = 0,
            LORD = 1,
            LEGION = 2,
            LEVIN = 3,
            WHITE_RITUAL = 4,
            ARTIFACT = 5,
            MACHINE = 6,
            NATURE = 7,
            MAX = 8,
        }

        /// <summary>
        /// The tribes a card belongs to.
        /// </summary>
        public class TribeInfo
        {
            private readonly List<TribeType> _tribes = new List<TribeType>();

            public IEnumerable<TribeType> Tribes { get { return _tribes; } }

            /// <summary>
            /// How a skill's tribe list changes a card's tribes: added to them or in their place.
            /// </summary>
            public enum TribeChangeType
            {
                None,
                Add,
                Replace,
            }

            public TribeChangeType ChangeType { get; private set; }

            public List<TribeType> TribeTypeList { get { return _tribes; } }

            public TribeInfo(IEnumerable<TribeType> tribes, TribeChangeType changeType) : this(tribes)
            {
                ChangeType = changeType;
            }

            public TribeInfo(IEnumerable<TribeType> tribes)
            {
                if (tribes != null)
                    _tribes.AddRange(tribes.Where(t => t != TribeType.ALL && t != TribeType.MAX).Distinct());
            }

            /// <summary>
            /// Reads a tribe list as the master data writes it: names or numbers split by ',' or '|'.
            /// </summary>
            public static TribeInfo Parse(string text)
            {
                var tribes = new List<TribeType>();
                if (!string.IsNullOrEmpty(text))
                {
                    foreach (var s in text.Split(new[] { ',', '|' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        TribeType t;
                        if (Enum.TryParse(s.Trim(), true, out t))
                            tribes.Add(t);
                    }
                }
                return new TribeInfo(tribes);
            }

            public bool Has(TribeType tribe)
            {
                return _tribes.Contains(tribe);
            }
        }

        /// <summary>
        /// One skill of a card as the master data writes it: its name (the Skill_ class it
        /// builds), when it activates, the condition, the targets and the options.
        /// </summary>
        public class SkillData
        {
            public string Skill { get; private set; }
            public string Timing { get; private set; }
            public string Condition { get; private set; }
            public string Target { get; private set; }
            public string Option { get; private set; }

            public SkillData(string skill, string timing, string condition, string target, string option)
            {
                Skill = skill;
                Timing = string.IsNullOrEmpty(timing) ? "none" : timing;
                Condition = string.IsNullOrEmpty(condition) ? "none" : condition;
                Target = string.IsNullOrEmpty(target) ? "none" : target;
                Option = string.IsNullOrEmpty(option) ? "none" : option;
            }
        }

        public CardBasePrm(int cardId, string cardName, ClanType clan, CharaType charType, int cost, int atk, int life,
            int evoAtk, int evoLife, TribeInfo tribe, IList<SkillData> skills, IList<SkillData> evoSkills,
            string skillDescription = "", string evoSkillDescription = "", int rarity = 1)
        {
            CardId = cardId;
            // Foil prints have an odd last digit; the normal print and the base card share the id
            // with the last digit cleared.
            NormalCardId = cardId - cardId % 2;
            BaseCardId = NormalCardId;
            CardName = cardName;
            Clan = clan;
            CharType = charType;
            Cost = cost;
            Atk = atk;
            Life = life;
            EvoAtk = evoAtk;
            EvoLife = evoLife;
            Tribe = tribe ?? new TribeInfo(null);
            Skills = skills ?? new List<SkillData>();
            EvoSkills = evoSkills ?? new List<SkillData>();
            SkillDescription = skillDescription ?? "";
            EvoSkillDescription = evoSkillDescription ?? "";
            Rarity = rarity;
        }

        /// <summary>
        /// The class (leader) card of a clan: 20 life, no cost.
        /// </summary>
        public static CardBasePrm CreateClassCard(ClanType clan, int life)
        {
            return new CardBasePrm(0, clan.ToString(), clan, CharaType.CLASS, 0, 0, life, 0, 0, null, null, null);
        }

        /// <summary>
        /// Reads the card master: one card a line, columns split by tabs, the first line naming
        /// the columns. A card with several skills lists them in each skill column split by " / ",
        /// in the same order; skills marked "evo:" in skill_timing belong to the evolved card.
        /// </summary>
        private static readonly Dictionary<int, CardBasePrm> LoadedMaster = new Dictionary<int, CardBasePrm>();

        /// <summary>
        /// The battle's card master and deck master as the game ships them in its resources.
        /// </summary>
        public const string CARD_MASTER_PATH = "Master/battle_card_master";
        public const string DECK_MASTER_PATH = "Master/battle_deck_master";

        /// <summary>
        /// Reads the card master from the game's resources (empty when it is missing).
        /// </summary>
        public static Dictionary<int, CardBasePrm> LoadMaster()
        {
            var asset = UnityEngine.Resources.Load<UnityEngine.TextAsset>(CARD_MASTER_PATH);
            return asset != null && !string.IsNullOrEmpty(asset.text) ? ParseMaster(asset.text) : new Dictionary<int, CardBasePrm>();
        }

        /// <summary>
        /// Reads the deck master from the game's resources, its cards from the given card master.
        /// </summary>
        public static Dictionary<string, DeckData> LoadDeckMaster(Dictionary<int, CardBasePrm> cardMaster)
        {
            var asset = UnityEngine.Resources.Load<UnityEngine.TextAsset>(DECK_MASTER_PATH);
            return asset != null && !string.IsNullOrEmpty(asset.text) ? ParseDeckMaster(asset.text, cardMaster) : new Dictionary<string, DeckData>();
        }

        /// <summary>
        /// A card of the card masters read so far (tokens that skills make are looked up here);
        /// null when none has the id.
        /// </summary>
        public static CardBasePrm GetFromMaster(int cardId)
        {
            CardBasePrm prm;
            return LoadedMaster.TryGetValue(cardId, out prm) ? prm : null;
        }

        public static Dictionary<int, CardBasePrm> ParseMaster(string text)
        {
            var result = new Dictionary<int, CardBasePrm>();
            var lines = text.Replace("\r", "").Split('\n');
            string[] header = null;
            foreach (var raw in lines)
            {
                if (string.IsNullOrWhiteSpace(raw) || raw.StartsWith("#"))
                    continue;
                var cols = raw.Split('\t');
                if (header == null)
                {
                    header = cols;
                    continue;
                }
                Func<string, string> col = name =>
                {
                    int i = Array.IndexOf(header, name);
                    return i >= 0 && i < cols.Length ? cols[i].Trim() : "";
                };
                var skills = new List<SkillData>();
                var evoSkills = new List<SkillData>();
                var names = SplitSkills(col("skill"));
                var timings = SplitSkills(col("skill_timing"));
                var conds = SplitSkills(col("skill_condition"));
                var targets = SplitSkills(col("skill_target"));
                var options = SplitSkills(col("skill_option"));
                for (int i = 0; i < names.Length; i++)
                {
                    if (names[i] == "none" || names[i] == "")
                        continue;
                    string timing = i < timings.Length ? timings[i] : "none";
                    bool evo = timing.StartsWith("evo:");
                    var data = new SkillData(names[i], evo ? timing.Substring(4) : timing,
                        i < conds.Length ? conds[i] : "none", i < targets.Length ? targets[i] : "none",
                        i < options.Length ? options[i] : "none");
                    (evo ? evoSkills : skills).Add(data);
                }
                var prm = new CardBasePrm(int.Parse(col("card_id")), col("card_name"),
                    (ClanType)Enum.Parse(typeof(ClanType), col("clan"), true),
                    (CharaType)Enum.Parse(typeof(CharaType), col("char_type"), true),
                    ParseInt(col("cost")), ParseInt(col("atk")), ParseInt(col("life")),
                    ParseInt(col("evo_atk")), ParseInt(col("evo_life")), TribeInfo.Parse(col("tribe")),
                    skills, evoSkills, col("skill_disc"));
                prm.ReadOptionalColumns(col);
                result[prm.CardId] = prm;
                LoadedMaster[prm.CardId] = prm;
            }
            return result;
        }

        /// <summary>
        /// A deck of the deck master: its class and its cards.
        /// </summary>
        public class DeckData
        {
            public string Name { get; private set; }
            public ClanType Clan { get; private set; }
            public List<CardBasePrm> Cards { get; private set; }

            public DeckData(string name, ClanType clan, List<CardBasePrm> cards)
            {
                Name = name;
                Clan = clan;
                Cards = cards;
            }
        }

        /// <summary>
        /// Reads the deck master: "deck_name, clan, card_ids" a line (tab separated, ids split
        /// by ','), the cards looked up in the card master.
        /// </summary>
        public static Dictionary<string, DeckData> ParseDeckMaster(string text, Dictionary<int, CardBasePrm> cardMaster)
        {
            var result = new Dictionary<string, DeckData>();
            bool isHeader = true;
            foreach (var raw in text.Replace("\r", "").Split('\n'))
            {
                if (string.IsNullOrWhiteSpace(raw) || raw.StartsWith("#"))
                    continue;
                if (isHeader)
                {
                    isHeader = false;
                    continue;
                }
                var cols = raw.Split('\t');
                var cards = cols[2].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(id => cardMaster[int.Parse(id.Trim())]).ToList();
                result[cols[0]] = new DeckData(cols[0], (ClanType)Enum.Parse(typeof(ClanType), cols[1], true), cards);
            }
            return result;
        }

        private static string[] SplitSkills(string text)
        {
            if (string.IsNullOrEmpty(text))
                return new string[0];
            return text.Split(new[] { " / " }, StringSplitOptions.None).Select(s => s.Trim()).ToArray();
        }

        private static int ParseInt(string s)
        {
            int v;
            return int.TryParse(s, out v) ? v : 0;
        }

        /// <summary>
        /// A class a player can pick (FOREST up to the last class).
        /// </summary>
        public static bool ClanTypeIsUseable(ClanType clan)
        {
            return clan >= ClanType.MIN && clan < ClanType.MAX;
        }

        public static ClanType GetClanType(int clan)
        {
            return Enum.IsDefined(typeof(ClanType), clan) ? (ClanType)clan : ClanType.NONE;
        }

        /// <summary>
        /// A class written as a number or a name; anything else is NONE.
        /// </summary>
        public static ClanType GetClanType(string clan)
        {
            int number;
            if (int.TryParse(clan, out number))
                return GetClanType(number);
            ClanType type;
            return Enum.TryParse(clan, true, out type) ? type : ClanType.NONE;
        }

        public static bool IsFollowerCard(CharaType type)
        {
            return type == CharaType.NORMAL || type == CharaType.EVOLUTION;
        }

        public static bool IsSpellCard(CharaType type)
        {
            return type == CharaType.SPELL;
        }

        public static bool IsAmuletCard(CharaType type)
        {
            return type == CharaType.FIELD || type == CharaType.CHANT_FIELD;
        }
    }
}
