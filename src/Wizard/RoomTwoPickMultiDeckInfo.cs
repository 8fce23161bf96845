using System;
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
	/// <summary>
	/// The decks a two-pick multi-deck series played, with the class each met and whether it won,
	/// as the room hands them to the watchers. Null until they arrive.
	/// </summary>
	public class RoomTwoPickMultiDeckInfo
	{
		public class DeckResultInfo
		{
			public int _classId;
			public int _skinId;
			public int[] _cardIds;
			public int _opponentClassId;
			public bool _isWin;
		}

		public const string KEY_DECK_LIST = "deckList";

		public DeckResultInfo[] DeckList { get; private set; }

		public void Reset()
		{
			DeckList = null;
		}

		/// <summary>Reads the "deckList" of a received message: one entry a deck, in the order played.</summary>
		public void SetDeckList(Dictionary<string, object> received)
		{
			object value;
			List<object> list = received != null && received.TryGetValue(KEY_DECK_LIST, out value) ? value as List<object> : null;
			if (list == null)
			{
				DeckList = new DeckResultInfo[0];
				return;
			}
			DeckList = list.OfType<Dictionary<string, object>>().Select(deck => new DeckResultInfo
			{
				_classId = Int(deck, "classId"),
				_skinId = Int(deck, "skinId"),
				_cardIds = deck.TryGetValue("cardIds", out value) && value is List<object> ? ((List<object>)value).Select(id => Convert.ToInt32(id)).ToArray() : new int[0],
				_opponentClassId = Int(deck, "opponentClassId"),
				_isWin = Int(deck, "isWin") == 1,
			}).ToArray();
		}

		private static int Int(Dictionary<string, object> data, string key)
		{
			object value;
			if (!data.TryGetValue(key, out value) || value == null)
			{
				return 0;
			}
			if (value is bool)
			{
				return (bool)value ? 1 : 0;
			}
			return Convert.ToInt32(value);
		}
	}
}
