global using CardBasePrm = Wizard.Battle.Card.CardBasePrm;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Wizard.Battle.Card
{
    /// <summary>
    /// The kinds a card's parameters are sorted by: its class (clan), its card type and its tribes.
    /// </summary>
    public class CardBasePrm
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
                var list = new List<TribeType>();
                if (!string.IsNullOrEmpty(text))
                {
                    foreach (var s in text.Split(new[] { ',', '|' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        TribeType t;
                        if (Enum.TryParse(s.Trim(), true, out t))
                            list.Add(t);
                    }
                }
                return new TribeInfo(list);
            }

            public bool Has(TribeType tribe)
            {
                return _tribes.Contains(tribe);
            }

            public TribeInfo Clone()
            {
                return new TribeInfo(_tribes);
            }
        }

        /// <summary>
        /// A class a player can pick (FOREST up to the last class).
        /// </summary>
        public static bool ClanTypeIsUseable(ClanType clan)
        {
            return clan >= ClanType.MIN && clan < ClanType.MAX;
        }

        public static bool ClanTypeIsUseable(int clan)
        {
            return ClanTypeIsUseable((ClanType)clan);
        }

        public static ClanType GetClanType(int clan)
        {
            return Enum.IsDefined(typeof(ClanType), clan) ? (ClanType)clan : ClanType.NONE;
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
