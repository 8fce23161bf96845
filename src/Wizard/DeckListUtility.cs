using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace Wizard
{
    /// <summary>
    /// The player's deck list as the last deck reply gave it, and the helpers that the deck
    /// screens share: building groups from replies, remembering the last selected deck, page
    /// headers, and the copies with a story's skins.
    /// </summary>
    public static class DeckListUtility
    {
        private static List<DeckGroup> _deckGroupDataBase = new List<DeckGroup>();

        /// <summary>
        /// A copy of the stored deck groups; changing the lists doesn't change the store.
        /// </summary>
        public static List<DeckGroup> DeckGroupDataBaseClone()
        {
            return _deckGroupDataBase.Select(g => g.Clone()).ToList();
        }

        /// <summary>
        /// Files the deck groups of a deck reply ("data" of deck/info, deck/update...). Groups of
        /// the formats in the reply replace the stored groups of those formats.
        /// </summary>
        public static void ParseDeckInfoResponceData(JsonData data, Format format)
        {
            if (data == null)
            {
                return;
            }
            DeckGroupListData listData = new DeckGroupListData(data, format);
            List<DeckGroup> parsed = listData.DeckGroupList;
            HashSet<Format> formats = new HashSet<Format>(parsed.Select(g => g.DeckFormat));
            _deckGroupDataBase.RemoveAll(g => formats.Contains(g.DeckFormat));
            _deckGroupDataBase.AddRange(parsed);
        }

        /// <summary>
        /// One group from a JSON array of decks. A missing or non-array value gives an empty group.
        /// </summary>
        public static DeckGroup CreateDeckGroup(JsonData deckList, Format format, DeckAttributeType attributeType)
        {
            var decks = new List<DeckData>();
            if (deckList != null && deckList.IsArray)
            {
                for (int i = 0; i < deckList.Count; i++)
                {
                    DeckData deck = new DeckData(format, attributeType);
                    deck.Initialize(deckList[i]);
                    decks.Add(deck);
                }
            }
            return new DeckGroup(decks, format, attributeType);
        }

        /// <summary>
        /// The header of a deck selection page: the kind of decks and the page's number within
        /// its group.
        /// </summary>
        public static string DeckListHeader(DeckAttributeType attributeType, int groupIndex)
        {
            string name;
            switch (attributeType)
            {
                case DeckAttributeType.CustomDeck: name = "My Decks"; break;
                case DeckAttributeType.BuildDeck: name = "Build Decks"; break;
                case DeckAttributeType.TrialDeck: name = "Trial Decks"; break;
                case DeckAttributeType.DefaultDeck: name = "Default Decks"; break;
                case DeckAttributeType.SampleDeck: name = "Sample Decks"; break;
                case DeckAttributeType.QuestSecretBoss: name = "Secret Boss Decks"; break;
                default: name = "Decks"; break;
            }
            return name + " " + groupIndex;
        }

        /// <summary>
        /// Keeps only the decks of the given class (a story chapter that lets one class go out).
        /// </summary>
        public static List<DeckGroup> StoryDeckSelectClass(List<DeckGroup> deckGroups, int classId)
        {
            return deckGroups.Select(g => new DeckGroup(g.DeckDataList.Where(d => d.GetDeckClassID() == classId).ToList(), g.DeckFormat, g.AttributeType)).ToList();
        }

        /// <summary>
        /// Copies of the groups in which each deck of a class in the map shows that class's skin.
        /// The given groups and decks stay as they were.
        /// </summary>
        public static List<DeckGroup> ConvertSkinOverrideDeckGroupList(List<DeckGroup> deckGroups, Dictionary<int, int> classIdToSkinId)
        {
            var result = new List<DeckGroup>();
            foreach (DeckGroup group in deckGroups)
            {
                var decks = new List<DeckData>();
                foreach (DeckData deck in group.DeckDataList)
                {
                    int skinId;
                    if (!classIdToSkinId.TryGetValue(deck.GetDeckClassID(), out skinId))
                    {
                        decks.Add(deck);
                        continue;
                    }
                    DeckData copy = new DeckData(deck.Format, deck.DeckAttributeType);
                    copy.SetDeckID(deck.GetDeckID());
                    copy.SetDeckClassID(deck.GetDeckClassID());
                    copy.SetDeckSubClassID(deck.GetDeckSubClassID());
                    copy.SetDeckSleeveID(deck.GetDeckSleeveID());
                    copy.SetDeckName(deck.GetDeckName());
                    copy.SetCardIdList(deck.GetCardIdList());
                    copy.SetSkinId(skinId);
                    decks.Add(copy);
                }
                result.Add(new DeckGroup(decks, group.DeckFormat, group.AttributeType));
            }
            return result;
        }

        /// <summary>
        /// Makes the deck the one the next battle uses.
        /// </summary>
        public static void DataMgrSaveLastSelectDeckData(DeckData deck)
        {
            if (deck == null)
            {
                return;
            }
            DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
            dataMgr.LastSelectDeckAttributeType = deck.DeckAttributeType;
            dataMgr.SetSelectDeckId(deck.GetDeckID());
            dataMgr.SetSelectDeckFormat(deck.Format);
            dataMgr.SetCurrentDeckData(deck.GetCardIdList());
            // The battle's leader is the chosen deck's: its skin, else its class's leader (as SetUp picks it).
            if (deck.GetSkinId(false) > 0)
                dataMgr.SetPlayerCharaIdBySkinId(deck.GetSkinId(false));
            else
                dataMgr.SetPlayerCharaIdByClassId(deck.GetDeckClassID(), true);
        }

        /// <summary>
        /// Remembers the last selected deck of a format, so the deck lists open on it next time.
        /// Default and trial decks aren't remembered per format.
        /// </summary>
        public static void SaveLastSelectDeck(int deckId, bool isDefaultDeck, bool isTrialDeck, Format format)
        {
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_SELECT_DECK_FORMAT, (int)format);
            if (isDefaultDeck || isTrialDeck)
            {
                return;
            }
            KeyValuePair<string, int>? key = LastSelectDeckIdKey(format);
            if (key != null)
            {
                PlayerPrefsWrapper.SetValue(key.Value, deckId);
            }
        }

        private static KeyValuePair<string, int>? LastSelectDeckIdKey(Format format)
        {
            switch (format)
            {
                case Format.Rotation: return PlayerPrefsWrapper.LAST_SELECT_DECK_ID_ROTATION;
                case Format.Unlimited: return PlayerPrefsWrapper.LAST_SELECT_DECK_ID_UNLIMITED;
                case Format.PreRotation: return PlayerPrefsWrapper.LAST_SELECT_DECK_ID_PRE_ROTATION;
                case Format.Crossover: return PlayerPrefsWrapper.LAST_SELECT_DECK_ID_CROSSOVER;
                case Format.MyRotation: return PlayerPrefsWrapper.LAST_SELECT_DECK_ID_MY_ROTATION;
                case Format.Avatar: return PlayerPrefsWrapper.LAST_SELECT_DECK_ID_AVATAR;
                default: return null;
            }
        }
    }
}
