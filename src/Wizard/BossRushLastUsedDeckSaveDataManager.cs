/*
 * Keeps the deck last used in boss rush as one string in player prefs, storing only the deck's
 * format, ID and optional creation time. The constructor reads and parses that string once into an
 * in-memory SaveData. SaveDeck replaces the in-memory copy and writes it back only when it differs
 * from what is held. GetDeck returns the copy only while it still matches a deck in the current
 * deck list. The stored form is a version tag, a comma, then format, ID and time joined by
 * ampersands, so format 2, ID 5 and no time is written as "1,2&5&".
 */
using System;
using System.Linq;
using System.Text;

namespace Wizard
{
    public class BossRushLastUsedDeckSaveDataManager
    {
        private readonly SaveData _saveData;

        public BossRushLastUsedDeckSaveDataManager()
        {
            // Parsing happens only here; later calls work on _saveData and do not reread prefs.
            string serializedSaveData = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.BOSSRUSH_LAST_USED_DECK_INFO);
            _saveData = DeserializeSaveData(serializedSaveData);
        }

        private void Save()
        {
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.BOSSRUSH_LAST_USED_DECK_INFO, Serialize(_saveData));
        }

        public void SaveDeck(DeckData deckData)
        {
            var extractedData = new ExtractedDeckData(deckData);

            // The overloaded == compares format, ID and time, so saving the same deck again skips
            // the write. A null stored value compares unequal, so the first save always writes.
            if (extractedData == _saveData.RushBattleDeckData)
            {
                return;
            }

            _saveData.RushBattleDeckData = extractedData;
            Save();
        }

        public ExtractedDeckData GetDeck()
        {
            var deckData = _saveData.RushBattleDeckData;
            
            // The stored entry is checked against the live deck list on every call, so a deleted
            // or emptied deck yields null rather than a stale entry.
            if (deckData == null || !deckData.IsValid)
            {
                return null;
            }
            
            return deckData;
        }

        private static SaveData DeserializeSaveData(string serializedData)
        {
            var columns = serializedData.Split(DataDelimiter);

            // Any string whose first comma-separated column is not "1", including an empty string,
            // yields a SaveData with no deck.
            if (columns[0] != Version)
            {
                return new SaveData();
            }

            if (serializedData == string.Empty)
            {
                return new SaveData();
            }

            var saveData = new SaveData()
            {
                RushBattleDeckData = DeserializeDeckData(columns[1])
            };

            return saveData;
        }

        private static ExtractedDeckData DeserializeDeckData(string serializedData)
        {
            var columns = serializedData.Split(DeckDataDelimiter);
            // Format and ID go through int.Parse, so a non-numeric column throws instead of
            // falling back to an empty SaveData.
            var format = (Format) int.Parse(columns[0]);
            var id = int.Parse(columns[1]);
            DateTime? createdTime = null;
            
            // For "2&5&" the third column is empty, TryParse fails and createdTime stays null,
            // which is how a deck saved without a time round-trips.
            if (DateTime.TryParse(columns[2], out var dateTime))
            {
                createdTime = dateTime;
            }

            return new ExtractedDeckData(format, id, createdTime);
        }

        private static string Serialize(SaveData saveData)
        {
            var builder = new StringBuilder();
            builder.Append($"{Version}{DataDelimiter}{Serialize(saveData.RushBattleDeckData)}");

            return builder.ToString();
        }

        private static string Serialize(ExtractedDeckData deckData)
        {
            // The time is written with default formatting and read back by DateTime.TryParse, so
            // both must agree on the format for the time to survive.
            var createdTime = deckData.CreatedTime.HasValue
                ? $"{deckData.CreatedTime.Value}"
                : string.Empty;

            return $"{(int) deckData.Format}{DeckDataDelimiter}{deckData.ID}{DeckDataDelimiter}{createdTime}";
        }

        private static readonly string Version = "1";
        private static readonly char DataDelimiter = ',';
        private static readonly char DeckDataDelimiter = '&';

        public class ExtractedDeckData : IEquatable<ExtractedDeckData>
        {
            public Format Format { get; }
            public int ID { get; }
            public DateTime? CreatedTime { get; }

            public ExtractedDeckData(DeckData deckData)
            {
                Format = deckData.Format;
                ID = deckData.GetDeckID();
                CreatedTime = deckData.CreatedTime;
            }

            public ExtractedDeckData(Format format, int id, DateTime? createdTime)
            {
                Format = format;
                ID = id;
                CreatedTime = createdTime;
            }

            public bool IsValid
            {
                get
                {
                    // An entry without a creation time is accepted without looking up the deck
                    // list. Otherwise the deck must exist in the group of the same format, hold
                    // cards according to IsNoCard, and carry the same creation time.
                    if (!CreatedTime.HasValue)
                    {
                        return true;
                    }
                    
                    DeckGroup deckGroup = DeckListUtility.DeckGroupDataBaseClone().FirstOrDefault(x => x.DeckFormat == Format);
                    if (deckGroup == null)
                    {
                        return false;
                    }
                    
                    DeckData deckData = deckGroup.DeckDataList.FirstOrDefault(x => x.GetDeckID() == ID);
                    if (deckData == null)
                    {
                        return false;
                    }
                    else if (!deckData.IsNoCard())
                    {
                        var deckDataTime = deckData.CreatedTime;
                        var extractedTime = CreatedTime;

                        // This is true when exactly one side has a time, so a live deck without a
                        // time does not match an entry that has one.
                        if (deckDataTime == null != (extractedTime == null))
                        {
                            return false;
                        }
                        
                        if (deckDataTime == null)
                        {
                            return true;
                        }
                            
                        return deckDataTime.Value == extractedTime.Value;
                    }

                    return false;
                }
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as ExtractedDeckData);
            }

            public bool Equals(ExtractedDeckData x)
            {
                if (ReferenceEquals(null, x))
                {
                    return false;
                }

                if (ReferenceEquals(this, x))
                {
                    return true;
                }

                if (GetType() != x.GetType())
                {
                    return false;
                }

                // Two entries are equal when format and ID agree and their times are both absent
                // or identical.
                if (Format == x.Format && ID == x.ID)
                {
                    var changeTime = CreatedTime;
                    var otherChangeTime = x.CreatedTime;

                    if (changeTime == null != (otherChangeTime == null))
                    {
                        return false;
                    }

                    if (changeTime == null)
                    {
                        return true;
                    }

                    return changeTime.Value == otherChangeTime.Value;
                }

                return false;
            }

            public override int GetHashCode()
            {
                // Hashes the same three values Equals compares, so equal entries get equal hash
                // codes.
                return (Format, ID, CreatedTime).GetHashCode();
            }

            /// <summary>
            /// A null left side is handled here. Any other case goes to Equals, which returns false
            /// for a null right side.
            /// </summary>
            public static bool operator ==(ExtractedDeckData lhs, ExtractedDeckData rhs) {
                if (lhs is null) {
                    return rhs is null;
                }   
                return lhs.Equals(rhs);
            }

            public static bool operator !=(ExtractedDeckData lhs, ExtractedDeckData rhs) => !(lhs == rhs);
        }

        private class SaveData
        {
            /// <summary>
            /// Stays null until a deck is saved or a stored string with the current version is
            /// parsed.
            /// </summary>
            public ExtractedDeckData RushBattleDeckData;
        }
    }
}
