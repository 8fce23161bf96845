using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// The decks of a deck reply, grouped by format and kind (custom, default, trial...). A reply's
	/// "data" holds "deck_list" (custom decks), "default_deck_list", "trial_deck_list" and
	/// "crossover_trial_deck_list"; each deck's own deck_format places it in its format's group.
	/// </summary>
	public class DeckGroupListData
	{
		// 返信のキーとデッキの種類
		private static readonly KeyValuePair<string, DeckAttributeType>[] ReplyKeys = new KeyValuePair<string, DeckAttributeType>[]
		{
			new KeyValuePair<string, DeckAttributeType>("deck_list", DeckAttributeType.CustomDeck),
			new KeyValuePair<string, DeckAttributeType>("default_deck_list", DeckAttributeType.DefaultDeck),
			new KeyValuePair<string, DeckAttributeType>("trial_deck_list", DeckAttributeType.TrialDeck),
			new KeyValuePair<string, DeckAttributeType>("crossover_trial_deck_list", DeckAttributeType.TrialDeck),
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

		public DeckGroupListData(List<DeckGroup> deckGroupList) : this()
		{
			if (deckGroupList != null)
			{
				DeckGroupList.AddRange(deckGroupList);
			}
		}

		/// <summary>
		/// Groups from a reply's "data". With a format other than All, only that format's decks are kept.
		/// </summary>
		public DeckGroupListData(JsonData data, Format format) : this()
		{
			if (data == null || !data.IsObject)
			{
				return;
			}
			foreach (KeyValuePair<string, DeckAttributeType> key in ReplyKeys)
			{
				JsonData list;
				if (!data.TryGetValue(key.Key, out list))
				{
					continue;
				}
				if (list == null || !list.IsArray)
				{
					continue;
				}
				for (int i = 0; i < list.Count; i++)
				{
					DeckData deck = new DeckData(format, key.Value);
					deck.Initialize(list[i]);
					if (format != Format.All && deck.DeckFormat != format)
					{
						continue;
					}
					GetOrAddGroup(deck.DeckFormat, key.Value).Add(deck);
				}
			}
		}

		private DeckGroup GetOrAddGroup(Format format, DeckAttributeType attributeType)
		{
			DeckGroup group = DeckGroupList.FirstOrDefault(g => g.DeckFormat == format && g.AttributeType == attributeType);
			if (group == null)
			{
				group = new DeckGroup(new List<DeckData>(), format, attributeType);
				DeckGroupList.Add(group);
			}
			return group;
		}

		private static bool IsFormatMatch(DeckGroup group, Format format)
		{
			return format == Format.All || group.DeckFormat == format;
		}

		/// <summary>
		/// The decks of one kind in the format (Format.All: in every format), in the reply's order.
		/// </summary>
		public List<DeckData> GetDeckListByAttribute(DeckAttributeType attributeType, Format format)
		{
			return DeckGroupList
				.Where(g => g.AttributeType == attributeType && IsFormatMatch(g, format))
				.SelectMany(g => g.DeckDataList)
				.ToList();
		}

		/// <summary>
		/// The deck of that kind and number in the format, or null.
		/// </summary>
		public DeckData GetDeckByAttribute(DeckAttributeType attributeType, int deckId, Format format)
		{
			return GetDeckListByAttribute(attributeType, format).FirstOrDefault(d => d.GetDeckID() == deckId);
		}

		public bool IsDeckListByAttributeEmpty(DeckAttributeType attributeType, Format format)
		{
			return GetDeckListByAttribute(attributeType, format).Count == 0;
		}

		public List<DeckGroup> SelectDeckGroupList(Format format)
		{
			return DeckGroupList.Where(g => IsFormatMatch(g, format)).ToList();
		}

		public bool IsExistDeckListByFormat(Format format)
		{
			return DeckGroupList.Any(g => IsFormatMatch(g, format) && g.DeckDataList.Count > 0);
		}

		/// <summary>
		/// Drops the decks that bring a sub class (those can't be used where this list goes).
		/// </summary>
		public void RemoveUseSubClassDeckList()
		{
			foreach (DeckGroup group in DeckGroupList)
			{
				group.DeckDataList.RemoveAll(d => d.GetDeckSubClassID() != 0);
			}
		}

		/// <summary>
		/// Every deck in the format (Format.All: in every format), of every kind, in the reply's order.
		/// </summary>
		public List<DeckData> GetDeckListByFormat(Format format)
		{
			return DeckGroupList
				.Where(g => IsFormatMatch(g, format))
				.SelectMany(g => g.DeckDataList)
				.ToList();
		}

		/// <summary>
		/// True while the pre-rotation format shows even with no deck in it.
		/// </summary>
		public bool IsForceVisiblePreRotation { get; private set; }

		/// <summary>
		/// With isVisible, the pre-rotation format gets an (empty) custom deck group if it has none,
		/// so the deck selection lists its tab.
		/// </summary>
		public void ForceVisiblePreRotation(bool isVisible)
		{
			IsForceVisiblePreRotation = isVisible;
			if (isVisible)
			{
				GetOrAddGroup(Format.PreRotation, DeckAttributeType.CustomDeck);
			}
		}

		public void RemoveFormat(Format format)
		{
			DeckGroupList.RemoveAll(g => g.DeckFormat == format);
		}
	}
}
