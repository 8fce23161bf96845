using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace Wizard
{
    /// <summary>
    /// The user's decks as deck replies list them, filed in groups by format and kind (custom,
    /// trial, default...). Format.All asks for the decks of every format.
    /// </summary>
    public class DeckGroupListData
    {
        // The deck lists of a reply and the kind of decks each holds.
        private static readonly KeyValuePair<string, DeckAttributeType>[] DeckListKeys =
        {
            new KeyValuePair<string, DeckAttributeType>("deck_list", DeckAttributeType.CustomDeck),
            new KeyValuePair<string, DeckAttributeType>("trial_deck_list", DeckAttributeType.TrialDeck),
            new KeyValuePair<string, DeckAttributeType>("default_deck_list", DeckAttributeType.DefaultDeck),
        };

        public List<DeckGroup> DeckGroupList { get; private set; }

        public DeckGroupListData()
        {
            DeckGroupList = new List<DeckGroup>();
        }

        public DeckGroupListData(DeckGroup deckGroup) : this()
        {
            if (deckGroup != null)
            {
                DeckGroupList.Add(deckGroup);
            }
        }

        public DeckGroupListData(IEnumerable<DeckGroup> deckGroups) : this()
        {
            if (deckGroups != null)
            {
                DeckGroupList.AddRange(deckGroups.Where(g => g != null));
            }
        }

        /// <summary>
        /// Reads the deck lists of a reply's data; each deck goes to the group of its own format
        /// (deck_format), or of the asked format when the deck names none.
        /// </summary>
        public DeckGroupListData(JsonData data, Format format) : this()
        {
            if (data == null || !data.IsObject)
            {
                return;
            }
            foreach (KeyValuePair<string, DeckAttributeType> key in DeckListKeys)
            {
                JsonData deckList;
                if (!data.TryGetValue(key.Key, out deckList) || deckList == null || !deckList.IsArray)
                {
                    continue;
                }
                for (int i = 0; i < deckList.Count; i++)
                {
                    DeckData deck = new DeckData(format, key.Value);
                    deck.Initialize(deckList[i]);
                    if (format != Format.All && deck.DeckFormat != format)
                    {
                        continue;
                    }
                    DeckGroup group = DeckGroupList.FirstOrDefault(g => g.DeckFormat == deck.DeckFormat && g.AttributeType == key.Value);
                    if (group == null)
                    {
                        group = new DeckGroup(new List<DeckData>(), deck.DeckFormat, key.Value);
                        DeckGroupList.Add(group);
                    }
                    group.Add(deck);
                }
            }
        }

        private static bool MatchesFormat(DeckGroup group, Format format)
        {
            return format == Format.All || group.DeckFormat == format;
        }

        public IEnumerable<DeckGroup> SelectDeckGroupList(Format format)
        {
            return DeckGroupList.Where(g => MatchesFormat(g, format)).ToList();
        }

        public List<DeckData> GetDeckListByAttribute(DeckAttributeType attributeType, Format format)
        {
            return DeckGroupList.Where(g => g.AttributeType == attributeType && MatchesFormat(g, format))
                .SelectMany(g => g.DeckDataList).ToList();
        }

        /// <summary>
        /// The deck of the kind and number; null when there is none.
        /// </summary>
        public DeckData GetDeckByAttribute(DeckAttributeType attributeType, int deckNo, Format format)
        {
            return GetDeckListByAttribute(attributeType, format).FirstOrDefault(d => d.GetDeckID() == deckNo);
        }

        public bool IsDeckListByAttributeEmpty(DeckAttributeType attributeType, Format format)
        {
            return GetDeckListByAttribute(attributeType, format).Count == 0;
        }

        public bool IsExistDeckListByFormat(Format format)
        {
            return DeckGroupList.Any(g => MatchesFormat(g, format) && g.DeckDataList.Count > 0);
        }

        public void RemoveFormat(Format format)
        {
            DeckGroupList.RemoveAll(g => g.DeckFormat == format);
        }

        /// <summary>
        /// Drops the decks built with a sub class (those only some battles allow).
        /// </summary>
        public void RemoveUseSubClassDeckList()
        {
            foreach (DeckGroup group in DeckGroupList)
            {
                group.DeckDataList.RemoveAll(d => d.GetDeckSubClassID() > 0);
            }
        }
    }
}
