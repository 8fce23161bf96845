using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Wizard
{
	/// <summary>
	/// Remembers the deck last used on each quest stage (so the deck selection opens on it), read
	/// from preferences once at construction and rewritten whenever a stage's deck changes. Stored
	/// as "version,stage:format&amp;id&amp;created time,..." under QUEST_LAST_USED_DECK_INFO.
	/// </summary>
	public class QuestLastUsedDeckSaveDataManager
	{
		private static readonly string Version = "1";
		private static readonly char DataDelimiter = ',';
		private static readonly char StageDelimiter = ':';
		private static readonly char DeckDataDelimiter = '&';

		private readonly Dictionary<int, ExtractedDeckData> _stageDecks;

		public QuestLastUsedDeckSaveDataManager()
		{
			_stageDecks = Deserialize(PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.QUEST_LAST_USED_DECK_INFO));
		}

		public void SaveDeck(int stageId, DeckData deckData)
		{
			var extracted = new ExtractedDeckData(deckData);
			ExtractedDeckData saved;
			if (_stageDecks.TryGetValue(stageId, out saved) && extracted.Equals(saved))
			{
				return;
			}
			_stageDecks[stageId] = extracted;
			PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.QUEST_LAST_USED_DECK_INFO, Serialize(_stageDecks));
		}

		/// <summary>
		/// The deck remembered for the stage, or null when none is or it no longer exists.
		/// </summary>
		public ExtractedDeckData GetDeck(int stageId)
		{
			ExtractedDeckData saved;
			if (!_stageDecks.TryGetValue(stageId, out saved) || !saved.IsValid)
			{
				return null;
			}
			return saved;
		}

		private static Dictionary<int, ExtractedDeckData> Deserialize(string serialized)
		{
			var result = new Dictionary<int, ExtractedDeckData>();
			if (string.IsNullOrEmpty(serialized))
			{
				return result;
			}
			string[] columns = serialized.Split(DataDelimiter);
			if (columns[0] != Version)
			{
				return result;
			}
			for (int i = 1; i < columns.Length; i++)
			{
				string[] stageAndDeck = columns[i].Split(StageDelimiter);
				int stageId;
				if (stageAndDeck.Length != 2 || !int.TryParse(stageAndDeck[0], out stageId))
				{
					continue;
				}
				string[] deck = stageAndDeck[1].Split(DeckDataDelimiter);
				int format;
				int id;
				if (deck.Length < 3 || !int.TryParse(deck[0], out format) || !int.TryParse(deck[1], out id))
				{
					continue;
				}
				DateTime createdTime;
				DateTime? created = DateTime.TryParse(deck[2], out createdTime) ? createdTime : (DateTime?)null;
				result[stageId] = new ExtractedDeckData((Format)format, id, created);
			}
			return result;
		}

		private static string Serialize(Dictionary<int, ExtractedDeckData> stageDecks)
		{
			var builder = new StringBuilder(Version);
			foreach (var pair in stageDecks.OrderBy(p => p.Key))
			{
				ExtractedDeckData deck = pair.Value;
				string created = deck.CreatedTime.HasValue ? deck.CreatedTime.Value.ToString("o") : string.Empty;
				builder.Append(DataDelimiter).Append(pair.Key).Append(StageDelimiter)
					.Append((int)deck.Format).Append(DeckDataDelimiter).Append(deck.ID).Append(DeckDataDelimiter).Append(created);
			}
			return builder.ToString();
		}

		/// <summary>
		/// What identifies a deck: its format, id and creation time (a new deck on the same id has
		/// another creation time).
		/// </summary>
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

			/// <summary>
			/// Whether the player still has this deck, with cards, made at the same time.
			/// </summary>
			public bool IsValid
			{
				get
				{
					if (!CreatedTime.HasValue)
					{
						return true;
					}
					DeckGroup deckGroup = DeckListUtility.DeckGroupDataBaseClone().FirstOrDefault(x => x.DeckFormat == Format);
					DeckData deckData = deckGroup == null ? null : deckGroup.DeckDataList.FirstOrDefault(x => x.GetDeckID() == ID);
					return deckData != null && !deckData.IsNoCard() && deckData.CreatedTime == CreatedTime;
				}
			}

			public bool Equals(ExtractedDeckData other)
			{
				return !ReferenceEquals(other, null) && Format == other.Format && ID == other.ID && CreatedTime == other.CreatedTime;
			}

			public override bool Equals(object obj)
			{
				return Equals(obj as ExtractedDeckData);
			}

			public override int GetHashCode()
			{
				return (Format, ID, CreatedTime).GetHashCode();
			}
		}
	}
}
