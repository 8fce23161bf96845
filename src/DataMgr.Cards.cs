using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Wizard;
using Wizard.Battle.Card;

/// <summary>
/// DataMgr's card data: class and tribe names, cards under maintenance, new and favourite
/// cards, spot (lent) cards, base-card counts and the puzzle being played.
/// </summary>
public partial class DataMgr
{
	/// <summary>
	/// The spot (lent) cards: card id -> number lent.
	/// </summary>
	public class SpotCardList
	{
		private readonly Dictionary<int, int> _cards;

		public SpotCardList(Dictionary<int, int> cards)
		{
			_cards = cards;
		}

		public bool ExistsSpotCard()
		{
			return _cards.Values.Any(num => num > 0);
		}

		public bool ExistsSpotCard(int cardId)
		{
			return GetSpotCardNum(cardId) > 0;
		}

		public int GetSpotCardNum(int cardId)
		{
			int spotCardNum;
			return _cards.TryGetValue(cardId, out spotCardNum) ? spotCardNum : 0;
		}
	}

	// PlayerPrefs key of the cards whose "new" mark the user has seen.
	private const string SEEN_CARD_IDS_KEY = "DataMgr_SeenCardIds";

	private readonly HashSet<int> _maintenanceCardIds = new HashSet<int>();
	private HashSet<int> _seenCardIds;
	private SpotCardList _spotCardList;

	public List<int> FavoriteCardList = new List<int>();

	public int PuzzleQuestId;

	public int PracticePuzzleGroupId;

	/// <summary>
	/// The DataMgr that GameMgr made last (GameMgr holds one); DeckData reads the owned and
	/// maintenance cards through it.
	/// </summary>
	internal static DataMgr Current { get; private set; }

	public DataMgr()
	{
		Current = this;
	}

	public SpotCardList SpotCardData
	{
		get
		{
			if (_spotCardList == null)
			{
				_spotCardList = new SpotCardList(_spotCardData);
			}
			return _spotCardList;
		}
	}

	public static string GetClanNameByKey(CardBasePrm.ClanType clan)
	{
		string name = clan == CardBasePrm.ClanType.ALL ? "Neutral" : clan.ToString();
		return name.Substring(0, 1) + name.Substring(1).ToLowerInvariant().Replace('_', ' ');
	}

	public string GetClanNameByKey(int classId)
	{
		return GetClanNameByKey(CardBasePrm.GetClanType(classId));
	}

	public static string GetTribeNameByKey(int tribe)
	{
		if (tribe <= (int)CardBasePrm.TribeType.ALL || tribe >= (int)CardBasePrm.TribeType.MAX)
		{
			return "-";
		}
		string name = ((CardBasePrm.TribeType)tribe).ToString();
		return name.Substring(0, 1) + name.Substring(1).ToLowerInvariant().Replace('_', ' ');
	}

	/// <summary>
	/// The server's list of cards under maintenance (ids, or objects with card_id).
	/// </summary>
	public void SetMaintenanceCardIds(JsonData cardList)
	{
		_maintenanceCardIds.Clear();
		if (cardList == null || !cardList.IsArray)
		{
			return;
		}
		for (int i = 0; i < cardList.Count; i++)
		{
			JsonData card = cardList[i];
			JsonData id = card.IsObject && card.ContainsKey("card_id") ? card["card_id"] : card;
			int cardId;
			if (id != null && int.TryParse(id.ToString(), out cardId))
			{
				_maintenanceCardIds.Add(cardId);
			}
		}
	}

	public bool IsMaintenanceCard(int cardId)
	{
		return _maintenanceCardIds.Contains(cardId);
	}

	private HashSet<int> SeenCardIds
	{
		get
		{
			if (_seenCardIds == null)
			{
				_seenCardIds = new HashSet<int>();
				foreach (string id in PlayerPrefs.GetString(SEEN_CARD_IDS_KEY, string.Empty).Split(','))
				{
					int cardId;
					if (int.TryParse(id, out cardId))
					{
						_seenCardIds.Add(cardId);
					}
				}
			}
			return _seenCardIds;
		}
	}

	/// <summary>
	/// A card is new while the user owns it and has not yet seen it in the card list.
	/// </summary>
	public bool IsNewCard(int cardId)
	{
		return GetPossessionCardNum(cardId, false) > 0 && !SeenCardIds.Contains(cardId);
	}

	public void SetIsNewCard(int cardId, bool isNew)
	{
		bool changed = isNew ? SeenCardIds.Remove(cardId) : SeenCardIds.Add(cardId);
		if (changed)
		{
			PlayerPrefs.SetString(SEEN_CARD_IDS_KEY, string.Join(",", SeenCardIds.Select(id => id.ToString()).ToArray()));
		}
	}

	public Dictionary<int, int> ClonePossessionCardDictionary(bool isIncludingSpotCard)
	{
		return GetUserOwnCardData(isIncludingSpotCard);
	}

	/// <summary>
	/// How many cards of a base card (all its prints: normal, foil, alternatives) the user owns.
	/// </summary>
	public int GetPossessionBaseCardNum(int baseCardId, bool isIncludingSpotCard, CardMaster.CardMasterId cardMasterId)
	{
		return GetPossessionBaseCardNum(baseCardId, GetUserOwnCardData(isIncludingSpotCard), cardMasterId);
	}

	public static int GetPossessionBaseCardNum(int baseCardId, IDictionary<int, int> cards, CardMaster.CardMasterId cardMasterId)
	{
		CardMaster master = CardMaster.GetInstance(cardMasterId);
		int total = 0;
		foreach (KeyValuePair<int, int> card in cards)
		{
			CardParameter param = master.GetCardParameterFromId(card.Key);
			int cardBaseId = param != null ? param.BaseCardId : card.Key - card.Key % 2;
			if (cardBaseId == baseCardId)
			{
				total += card.Value;
			}
		}
		return total;
	}

	public void ClearSpecialBattleSettingInfo()
	{
		SpecialBattleSettingInfo = new SpecialBattleSetting();
	}

	public void ResetStorySpecialBattleResultSkipFlag()
	{
		SkipStorySpecialBattleResult = SpecialBattleResultType.None;
	}
}
