/*
 * Keeps both players' match data as the server's dictionaries, plus their decks as card lists.
 * SetSelfInfo and SetOpponentInfo wrap the matching dictionaries and replace a deck only when the
 * dictionary carries a "deck" list. SetSelfDeck and SetOppoDeck replace a deck outright.
 * Battle-start dictionaries are stored apart and exposed only through their properties. Every
 * getter reads the matching dictionaries through PlayerInfo, which turns a missing or null value
 * into 0, false or "". InitializeSelfInfo puts everything back to that empty state before a new
 * match.
 */
using System;
using System.Collections.Generic;
using Wizard;

/// <summary>
/// Both players of a network battle as the battle server sends them (selfInfo / oppoInfo at
/// matching and at battle start, selfDeck, turnState): names, ids, ranks, class and skin, decks
/// and the shared random seed. GameMgr keeps one for the battle.
/// </summary>
public class NetworkUserInfoData
{
	//! 先攻後攻 (the numbers turnState carries).
	public static class TURN_STATE
	{
		public const int MY_TURN = 0;
		public const int PARTNER_TURN = 1;
	}

	/// <summary>
	/// One player's side, read from its info dictionary.
	/// </summary>
	public class PlayerInfo
	{
		private readonly Dictionary<string, object> _info;

		public PlayerInfo(Dictionary<string, object> info)
		{
			// A null dictionary becomes an empty one, so each getter returns its default instead
			// of throwing.
			_info = info ?? new Dictionary<string, object>();
		}

		public bool Has(string key)
		{
			// A key stored with a null value counts as absent, which sends the subclass and chaos
			// getters to their fallback values.
			return _info.ContainsKey(key) && _info[key] != null;
		}

		public int Int(string key)
		{
			// Convert.ToInt32 takes any numeric type or a numeric string, so ids sent as long or
			// double still read as int.
			return Has(key) ? Convert.ToInt32(_info[key]) : 0;
		}

		public long Long(string key)
		{
			return Has(key) ? Convert.ToInt64(_info[key]) : 0L;
		}

		public bool Bool(string key)
		{
			if (!Has(key))
			{
				return false;
			}
			object value = _info[key];
			// A stored bool is used as it is; any other value is read as a number, so 1 gives true
			// and 0 gives false.
			return value is bool ? (bool)value : Convert.ToInt32(value) != 0;
		}

		public string Str(string key)
		{
			// Any stored value comes back as its ToString text, so a numeric id stored as 42 reads
			// as "42".
			return Has(key) ? _info[key].ToString() : "";
		}
	}

	/// <summary>
	/// Both sides start empty, so the getters return defaults before any info arrives.
	/// </summary>
	private PlayerInfo _self = new PlayerInfo(null);
	private PlayerInfo _opponent = new PlayerInfo(null);
	private List<CardDataModel> _selfDeck = new List<CardDataModel>();
	private List<CardDataModel> _opponentDeck = new List<CardDataModel>();

	//! 0: 先攻 (own turn first), 1: 後攻.
	public int TurnState = -1;

	//! バトル開始時の情報 (null until battle start sends it).
	public PlayerInfo SelfBattleStartInfo { get; private set; }
	public PlayerInfo OppoBattleStartInfo { get; private set; }

	public bool IsWatchReplayRecovery { get; private set; }

	//! 自分の情報をクリアする (a new match).
	public void InitializeSelfInfo()
	{
		// Clear empties the current list objects, so a deck list handed out earlier by GetSelfDeck
		// is emptied too.
		_self = new PlayerInfo(null);
		_opponent = new PlayerInfo(null);
		SelfBattleStartInfo = null;
		OppoBattleStartInfo = null;
		_selfDeck.Clear();
		_opponentDeck.Clear();
		// -1 is neither TURN_STATE value, so the turn order reads as unknown until turnState
		// arrives.
		TurnState = -1;
	}

	public void SetSelfInfo(Dictionary<string, object> info, bool isWatchReplayRecovery)
	{
		_self = new PlayerInfo(info);
		IsWatchReplayRecovery = isWatchReplayRecovery;
		List<CardDataModel> deck = ReadDeck(info, "deck");
		// When info has no "deck" list, the deck set earlier, for example by SetSelfDeck, is kept.
		if (deck != null)
		{
			_selfDeck = deck;
		}
	}

	public void SetOpponentInfo(Dictionary<string, object> info, bool isWatchReplayRecovery)
	{
		_opponent = new PlayerInfo(info);
		// Both setters write the same flag, so whichever of them runs last decides it.
		IsWatchReplayRecovery = isWatchReplayRecovery;
		List<CardDataModel> deck = ReadDeck(info, "deck");
		if (deck != null)
		{
			_opponentDeck = deck;
		}
	}

	public void SetNetworkSelfInfo(Dictionary<string, object> info)
	{
		SelfBattleStartInfo = new PlayerInfo(info);
	}

	public void SetOpponentNetworkInfo(Dictionary<string, object> info)
	{
		OppoBattleStartInfo = new PlayerInfo(info);
	}

	//! 自分のデッキ (card ids, or {cardId, idx} entries).
	public void SetSelfDeck(List<object> deck)
	{
		// A null list gives an empty deck rather than keeping the old one.
		_selfDeck = ToDeck(deck);
	}

	public void SetOppoDeck(List<object> deck)
	{
		_opponentDeck = ToDeck(deck);
	}

	private static List<CardDataModel> ReadDeck(Dictionary<string, object> info, string key)
	{
		object deck;
		// A "deck" value that is not a List<object> is treated as missing.
		if (info != null && info.TryGetValue(key, out deck) && deck is List<object>)
		{
			return ToDeck((List<object>)deck);
		}
		return null;
	}

	private static List<CardDataModel> ToDeck(List<object> deck)
	{
		List<CardDataModel> cards = new List<CardDataModel>();
		if (deck == null)
		{
			return cards;
		}
		for (int i = 0; i < deck.Count; i++)
		{
			Dictionary<string, object> entry = deck[i] as Dictionary<string, object>;
			// An entry is either a bare card id or a dictionary with "cardId": [100, 200] gives
			// (100, 0) and (200, 1).
			int cardId = entry != null ? Convert.ToInt32(entry["cardId"]) : Convert.ToInt32(deck[i]);
			// Without "idx", the entry's position in the list is its index, so {cardId: 100, idx:
			// 5} gives (100, 5).
			int index = entry != null && entry.ContainsKey("idx") ? Convert.ToInt32(entry["idx"]) : i;
			cards.Add(new CardDataModel(cardId, index));
		}
		return cards;
	}

	/// <summary>
	/// Each getter returns the stored list itself, not a copy.
	/// </summary>
	public List<CardDataModel> GetSelfDeck() { return _selfDeck; }
	public List<CardDataModel> GetOpponentDeck() { return _opponentDeck; }

	/// <summary>
	/// The seed and the field id are read from the self dictionary only.
	/// </summary>
	public int GetRandomSeed() { return _self.Int("seed"); }
	public int GetFieldId() { return _self.Int("fieldId"); }

	public int GetSelfViewerId() { return _self.Int("viewerId"); }
	public string GetSelfName() { return _self.Str("userName"); }
	public int GetSelfRank() { return _self.Int("rank"); }
	public int GetSelfBattlePoint() { return _self.Int("battlePoint"); }
	public int GetSelfMasterPoint() { return _self.Int("masterPoint"); }
	public int GetSelfEmblemId() { return _self.Int("emblemId"); }
	public int GetSelfDegreeId() { return _self.Int("degreeId"); }
	public string GetSelfCountryCode() { return _self.Str("country_code"); }
	public bool GetSelfIsOfficialUser() { return _self.Bool("isOfficial"); }
	public int GetSelfClassId() { return _self.Int("classId"); }
	public int GetSelfCharaId() { return _self.Int("charaId"); }
	/// <summary>
	/// A missing subclassId gives DataMgr.NO_SUB_CLASS_ID, while a present 0 gives 0.
	/// </summary>
	public int GetSelfSubClassId() { return _self.Has("subclassId") ? _self.Int("subclassId") : DataMgr.NO_SUB_CLASS_ID; }
	public string GetSelfMyRotationId() { return _self.Str("rotationId"); }
	public long GetSelfSleeveId() { return _self.Long("sleeveId"); }
	/// <summary>
	/// A missing chaosId gives -1.
	/// </summary>
	public int GetSelfChaosId() { return _self.Has("chaosId") ? _self.Int("chaosId") : -1; }

	/// <summary>
	/// The opponent's id is read from the same "viewerId" key as the player's own.
	/// </summary>
	public int GetOpponentUserID() { return _opponent.Int("viewerId"); }
	public string GetOpponentName() { return _opponent.Str("userName"); }
	public int GetOpponentRank() { return _opponent.Int("rank"); }
	public int GetOpponentBattlePoint() { return _opponent.Int("battlePoint"); }
	public int GetOpponentMasterPoint() { return _opponent.Int("masterPoint"); }
	public bool GetOpponentIsMasterRank() { return _opponent.Bool("isMasterRank"); }
	public int GetOpponentEmblemId() { return _opponent.Int("emblemId"); }
	public int GetOpponentDegreeId() { return _opponent.Int("degreeId"); }
	public string GetOpponentCountryCode() { return _opponent.Str("country_code"); }
	public bool GetOpponentIsOfficialUser() { return _opponent.Bool("isOfficial"); }
	public int GetOpponentClassId() { return _opponent.Int("classId"); }
	public int GetOpponentCharaId() { return _opponent.Int("charaId"); }
	public int GetOpponentSubClassId() { return _opponent.Has("subclassId") ? _opponent.Int("subclassId") : DataMgr.NO_SUB_CLASS_ID; }
	public string GetOpponentMyRotationId() { return _opponent.Str("rotationId"); }
	public long GetOpponentSleeveId() { return _opponent.Long("sleeveId"); }
	public int GetOpponentChaosId() { return _opponent.Has("chaosId") ? _opponent.Int("chaosId") : -1; }
	public bool GetOpponentChaosOverrideSkin() { return _opponent.Bool("chaosOverrideSkin"); }
	public int GetOpponentAvatarBattleId() { return _opponent.Int("avatarBattleId"); }
}
