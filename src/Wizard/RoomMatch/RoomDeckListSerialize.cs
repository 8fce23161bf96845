/*
 * Persists the decks from the last room battle in player preferences through PlayerPrefsWrapper,
 * with one key per slot for up to four decks on each side. Player decks are stored only as deck
 * IDs and turned back into decks by RoomBase.GetDeckByDeckId. Each enemy slot is written and read
 * by a DeckDataSerialize built from that slot's set of keys. Each side has a single ban-deck key,
 * and the enemy ban deck is picked out of the loaded list by matching its ID. Save and load must
 * use the same slot order, because slot i always maps to index i of every key array.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Wizard.RoomMatch
{
	public class RoomDeckListSerialize
	{
		/// <summary>
		/// Each enemy key array has four entries indexed by deck slot. CreateEnemyDeckSerialize
		/// reads the same index from every array, so the arrays must stay equal in length and
		/// order.
		/// </summary>
		private static readonly KeyValuePair<string, int>[] ENEMY_DECK_ID_PREFS_KEY = new KeyValuePair<string, int>[]
			{
			PlayerPrefsWrapper.LAST_BATTLE_ENEMY_DECK_ID_MULTI_DECK_ROOM1,
			PlayerPrefsWrapper.LAST_BATTLE_ENEMY_DECK_ID_MULTI_DECK_ROOM2,
			PlayerPrefsWrapper.LAST_BATTLE_ENEMY_DECK_ID_MULTI_DECK_ROOM3,
			PlayerPrefsWrapper.LAST_BATTLE_ENEMY_DECK_ID_MULTI_DECK_ROOM4,
		};

		private static readonly KeyValuePair<string, int>[] ENEMY_DECK_CLASS_LIST_PREFS_KEY = new KeyValuePair<string, int>[]
			{
			PlayerPrefsWrapper.LAST_BATTLE_ENEMY_CLASS_ID_MULTI_DECK_ROOM1,
			PlayerPrefsWrapper.LAST_BATTLE_ENEMY_CLASS_ID_MULTI_DECK_ROOM2,
			PlayerPrefsWrapper.LAST_BATTLE_ENEMY_CLASS_ID_MULTI_DECK_ROOM3,
			PlayerPrefsWrapper.LAST_BATTLE_ENEMY_CLASS_ID_MULTI_DECK_ROOM4
		};

		private static readonly KeyValuePair<string, int>[] ENEMY_DECK_SUB_CLASS_LIST_PREFS_KEY = new KeyValuePair<string, int>[]
			{
			PlayerPrefsWrapper.LAST_BATTLE_ENEMY_SUB_CLASS_ID_MULTI_DECK_ROOM1,
			PlayerPrefsWrapper.LAST_BATTLE_ENEMY_SUB_CLASS_ID_MULTI_DECK_ROOM2,
			PlayerPrefsWrapper.LAST_BATTLE_ENEMY_SUB_CLASS_ID_MULTI_DECK_ROOM3,
			PlayerPrefsWrapper.LAST_BATTLE_ENEMY_SUB_CLASS_ID_MULTI_DECK_ROOM4
		};

		private static readonly KeyValuePair<string, string>[] ENEMY_DECK_SLEEVE_LIST_PREFS_KEY = new KeyValuePair<string, string>[]
			{
			PlayerPrefsWrapper.LAST_BATTLE_ENEMY_SLEEVE_ID_MULTI_DECK_ROOM1,
			PlayerPrefsWrapper.LAST_BATTLE_ENEMY_SLEEVE_ID_MULTI_DECK_ROOM2,
			PlayerPrefsWrapper.LAST_BATTLE_ENEMY_SLEEVE_ID_MULTI_DECK_ROOM3,
			PlayerPrefsWrapper.LAST_BATTLE_ENEMY_SLEEVE_ID_MULTI_DECK_ROOM4
		};

		private static readonly KeyValuePair<string, int>[] ENEMY_DECK_SKIN_LIST_PREFS_KEY = new KeyValuePair<string, int>[]
			{
			PlayerPrefsWrapper.LAST_BATTLE_ENEMY_SKIN_ID_MULTI_DECK_ROOM1,
			PlayerPrefsWrapper.LAST_BATTLE_ENEMY_SKIN_ID_MULTI_DECK_ROOM2,
			PlayerPrefsWrapper.LAST_BATTLE_ENEMY_SKIN_ID_MULTI_DECK_ROOM3,
			PlayerPrefsWrapper.LAST_BATTLE_ENEMY_SKIN_ID_MULTI_DECK_ROOM4
		};

		/// <summary>
		/// Card-ID list keys, attached to a slot's serializer only when the constructor flag is
		/// set.
		/// </summary>
		private static readonly KeyValuePair<string, string>[] ENEMY_DECK_CARD_ID_KEY = new KeyValuePair<string, string>[]
			{
			PlayerPrefsWrapper.LAST_BATTLE_ENEMY_CARD_ID_ROOM1,
			PlayerPrefsWrapper.LAST_BATTLE_ENEMY_CARD_ID_ROOM2,
			PlayerPrefsWrapper.LAST_BATTLE_ENEMY_CARD_ID_ROOM3,
			PlayerPrefsWrapper.LAST_BATTLE_ENEMY_CARD_ID_ROOM4
		};

		private static readonly KeyValuePair<string, int>[] ENEMY_DECK_FORMAT = new KeyValuePair<string, int>[]
			{
			PlayerPrefsWrapper.LAST_BATTLE_ENEMY_CARD_ID_FORMAT1,
			PlayerPrefsWrapper.LAST_BATTLE_ENEMY_CARD_ID_FORMAT2,
			PlayerPrefsWrapper.LAST_BATTLE_ENEMY_CARD_ID_FORMAT3,
			PlayerPrefsWrapper.LAST_BATTLE_ENEMY_CARD_ID_FORMAT4,
		};
		
		private static readonly KeyValuePair<string, string>[] ENEMY_DECK_MY_ROTATION_ID_LIST_PREFS_KEY = new KeyValuePair<string, string>[]
			{
			PlayerPrefsWrapper.LAST_BATTLE_ENEMY_MY_ROTATION_ID_MULTI_DECK_ROOM1,
			PlayerPrefsWrapper.LAST_BATTLE_ENEMY_MY_ROTATION_ID_MULTI_DECK_ROOM2,
			PlayerPrefsWrapper.LAST_BATTLE_ENEMY_MY_ROTATION_ID_MULTI_DECK_ROOM3,
			PlayerPrefsWrapper.LAST_BATTLE_ENEMY_MY_ROTATION_ID_MULTI_DECK_ROOM4
		};

		/// <summary>
		/// Decides whether enemy serializers also get a card-ID list key. RoomMultiDeckUI passes
		/// its IsDeckOpenRule value here.
		/// </summary>
		private bool _isEnabeCardIdList;

		public RoomDeckListSerialize(bool enableCardIdList)
		{
			_isEnabeCardIdList = enableCardIdList;
		}

		/// <summary>
		/// Player deck-ID keys, one per slot. Slot 0 doubles as the single-deck key used by
		/// SavePlayerDeck(DeckData) and LoadPlayerDeckSingle.
		/// </summary>
		readonly KeyValuePair<string, int>[] PLAYER_DECK_ID_PREFS_KEY = new KeyValuePair<string, int>[]
		{
			PlayerPrefsWrapper.LAST_BATTLE_DECK_ID_MULTI_DECK_ROOM1,
			PlayerPrefsWrapper.LAST_BATTLE_DECK_ID_MULTI_DECK_ROOM2,
			PlayerPrefsWrapper.LAST_BATTLE_DECK_ID_MULTI_DECK_ROOM3,
			PlayerPrefsWrapper.LAST_BATTLE_DECK_ID_MULTI_DECK_ROOM4,
		};

		public void SavePlayerDeck(DeckData deck)
		{
			PlayerPrefsWrapper.SetValue(PLAYER_DECK_ID_PREFS_KEY[0], deck.GetDeckID());
		}

		public DeckData LoadPlayerDeckSingle(RoomBase room)
		{
			return room.GetDeckByDeckId(PlayerPrefsWrapper.GetValue(PLAYER_DECK_ID_PREFS_KEY[0]));
		}

		/// <summary>
		/// Writes one deck ID per slot, so deck.Count must not exceed the four keys. The ban-deck
		/// key is written only when banDeck is non-null; otherwise the previously stored ban ID
		/// stays in place.
		/// </summary>
		public void SavePlayerDeck(List<DeckData> deck, DeckData banDeck)
		{
			for (int i = 0; i < deck.Count; ++i)
			{
				PlayerPrefsWrapper.SetValue(PLAYER_DECK_ID_PREFS_KEY[i], deck[i].GetDeckID());
			}

			if (banDeck != null)
			{
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_BATTLE_PLAYER_BAN_DECK_ID,
					banDeck.GetDeckID());
			}
		}

		/// <summary>
		/// Returns exactly selectDeckCount entries, one ID lookup per slot. Whatever
		/// GetDeckByDeckId returns for a stored ID is added unchanged.
		/// </summary>
		public List<DeckData> LoadPlayerDeck(int selectDeckCount, RoomBase room)
		{
			List<DeckData> result = new List<DeckData>();

			for (int i = 0; i < selectDeckCount; ++i)
			{
				DeckData deck = room.GetDeckByDeckId(PlayerPrefsWrapper.GetValue(PLAYER_DECK_ID_PREFS_KEY[i]));
				result.Add(deck);
			}

			return result;
		}

		public DeckData LoadPlayerBanDeck(RoomBase room)
		{
			return room.GetDeckByDeckId(
				PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_BATTLE_PLAYER_BAN_DECK_ID));
		}

		/// <summary>
		/// Builds the serializer for one slot by taking the same index from each key array, and
		/// passes the format through with the keys.
		/// </summary>
		private DeckDataSerialize CreateEnemyDeckSerialize(int index, Format format)
		{
			KeyValuePair<string, int> deckIdKey = ENEMY_DECK_ID_PREFS_KEY[index];
			KeyValuePair<string, int> classkey = ENEMY_DECK_CLASS_LIST_PREFS_KEY[index];
			KeyValuePair<string, int> subClassKey = ENEMY_DECK_SUB_CLASS_LIST_PREFS_KEY[index];
			KeyValuePair<string, string> sleeveKey = ENEMY_DECK_SLEEVE_LIST_PREFS_KEY[index];
			KeyValuePair<string, int> skinKey = ENEMY_DECK_SKIN_LIST_PREFS_KEY[index];
			KeyValuePair<string, int> formatKey = ENEMY_DECK_FORMAT[index];
			KeyValuePair<string, string> myRotationKey = ENEMY_DECK_MY_ROTATION_ID_LIST_PREFS_KEY[index];
			DeckDataSerialize result = new DeckDataSerialize(format, deckIdKey, classkey, subClassKey, sleeveKey, skinKey, formatKey, myRotationKey);

			if (_isEnabeCardIdList)
			{
				result.CardIdListKey = ENEMY_DECK_CARD_ID_KEY[index];
			}

			return result;
		}

		/// <summary>
		/// A single-deck save goes through the list path and therefore occupies slot 0, the same
		/// slot LoadEnemyDeckSingle reads.
		/// </summary>
		public void SaveEnemyDeck(DeckData deck, Format format)
		{
			List<DeckData> deckList = new List<DeckData>();
			deckList.Add(deck);
			SaveEnemyDeckList(deckList, format);
		}

		public DeckData LoadEnemyDeckSingle(Format format)
		{
			List<DeckData> deckList = LoadEnemyDeckList(1, format);
			return deckList[0];
		}

		/// <summary>
		/// Slot i receives deckList[i]. Slots at or beyond deckList.Count keep their previously
		/// stored values.
		/// </summary>
		public void SaveEnemyDeckList(List<DeckData> deckList, Format format)
		{
			for (int i = 0; i < deckList.Count; ++i)
			{
				DeckDataSerialize serialize = CreateEnemyDeckSerialize(i, format);
				serialize.Save(deckList[i]);
			}
		}

		public List<DeckData> LoadEnemyDeckList(int selectDeckCount, Format format)
		{
			List<DeckData> result = new List<DeckData>();

			for (int i = 0; i < selectDeckCount; ++i)
			{
				DeckDataSerialize serialize = CreateEnemyDeckSerialize(i, format);
				DeckData deck = serialize.Load();
				result.Add(deck);
			}

			return result;
		}

		/// <summary>
		/// Reads the stored enemy ban ID once, then keeps the last loaded deck whose ID matches it;
		/// if none match, resultBanDeck is null. For example, with ban ID 7 and loaded IDs 3, 7, 9,
		/// the deck in slot 1 is returned as the ban deck.
		/// </summary>
		public void LoadEnemyDeckListAndBanDeck(int selectDeckCount, Format format, out List<DeckData> resultDeckList,
			out DeckData resultBanDeck)
		{
			List<DeckData> deckList = new List<DeckData>();
			DeckData banDeck = null;
			int banDeckId = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_BATTLE_ENEMY_BAN_DECK_ID);

			for (int i = 0; i < selectDeckCount; ++i)
			{
				DeckDataSerialize serialize = CreateEnemyDeckSerialize(i, format);
				DeckData deck = serialize.Load();
				deckList.Add(deck);

				if (banDeckId == deck.GetDeckID())
				{
					banDeck = deck;
				}
			}

			resultDeckList = deckList;
			resultBanDeck = banDeck;
		}
	}
}
