using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// One deck as the deck APIs send and take it: number, name, class (and sub class), leader
	/// skin, sleeve and card ids, in one format. Read from a deck entry {deck_no, deck_name,
	/// class_id, sub_class_id, leader_skin_id, is_random_leader_skin, leader_skin_id_list,
	/// sleeve_id, card_id_array, deck_format, rotation_id}.
	/// </summary>
	public partial class DeckData
	{
		/// <summary>
		/// Why a deck may not be used for a battle.
		/// </summary>
		public enum UnusableReason
		{
			Unknown,
			TooLittleCards,
			TooMuchCards,
			NonPossessionCard,
			MaintenanceCard,
			FormatRestrictCard,
			ShortageMainClassCards,
			ShortageSubClassCards,
			ShortageBothClassCards,
		}

		private int _deckId;
		private string _deckName = "";
		private int _classId;
		private int _subClassId;
		private int _skinId;
		private long _sleeveId;

		public Format DeckFormat;
		public DeckAttributeType AttributeType;
		public int[] cardIds = new int[0];
		public string MyRotationId = "";
		public bool IsRandomLeaderSkin;
		public List<int> LeaderSkinIdList = new List<int>();

		/// <summary>
		/// A deck lent for an event: the player does not own it.
		/// </summary>
		public bool IsRentalDeck;

		public DeckData(Format format, DeckAttributeType attributeType)
		{
			DeckFormat = format;
			AttributeType = attributeType;
		}

		/// <summary>
		/// An empty custom deck of the format (a placeholder in deck lists).
		/// </summary>
		public DeckData(Format format)
			: this(format, DeckAttributeType.CustomDeck)
		{
		}

		public int GetDeckID() { return _deckId; }
		public void SetDeckID(int deckId) { _deckId = deckId; }
		public string GetDeckName() { return _deckName; }
		public void SetDeckName(string deckName) { _deckName = deckName ?? ""; }
		public int GetDeckClassID() { return _classId; }
		public void SetDeckClassID(int classId) { _classId = classId; }
		public int GetDeckSubClassID() { return _subClassId; }
		public void SetDeckSubClassID(int subClassId) { _subClassId = subClassId; }
		public long GetDeckSleeveID() { return _sleeveId; }
		public void SetDeckSleeveID(long sleeveId) { _sleeveId = sleeveId; }
		public void SetSkinId(int skinId) { _skinId = skinId; }

		/// <summary>
		/// The leader skin as saved, whatever the random setting.
		/// </summary>
		public int GetRawSkinId() { return _skinId; }

		/// <summary>
		/// The leader skin to show: with random leader skins on, one of the chosen list.
		/// </summary>
		public int GetSkinId()
		{
			if (IsRandomLeaderSkin && LeaderSkinIdList.Count > 0)
			{
				return LeaderSkinIdList[UnityEngine.Random.Range(0, LeaderSkinIdList.Count)];
			}
			return _skinId;
		}

		/// <summary>
		/// The leader skin to show: with random leader skins on, a random one of the chosen list
		/// when isPickRandom, else the first of the list (the one shown outside battle).
		/// </summary>
		public int GetSkinId(bool isPickRandom)
		{
			if (isPickRandom || !IsRandomLeaderSkin || LeaderSkinIdList.Count == 0)
			{
				return GetSkinId();
			}
			return LeaderSkinIdList[0];
		}

		public List<int> GetCardIdList()
		{
			return new List<int>(cardIds);
		}

		public void SetCardIdList(IList<int> cardIdList)
		{
			cardIds = new int[cardIdList.Count];
			cardIdList.CopyTo(cardIds, 0);
		}

		public bool IsNoCard()
		{
			return cardIds == null || cardIds.Length == 0;
		}

		/// <summary>
		/// Reads a deck entry; keys the entry lacks keep their values.
		/// </summary>
		public void Initialize(JsonData json)
		{
			_deckId = json.GetValueOrDefault("deck_no", _deckId);
			_deckName = json.GetValueOrDefault("deck_name", _deckName);
			_classId = json.GetValueOrDefault("class_id", _classId);
			_subClassId = json.GetValueOrDefault("sub_class_id", _subClassId);
			_skinId = json.GetValueOrDefault("leader_skin_id", _skinId);
			_sleeveId = json.GetValueOrDefault("sleeve_id", _sleeveId);
			IsRandomLeaderSkin = json.GetValueOrDefault("is_random_leader_skin", IsRandomLeaderSkin);
			MyRotationId = json.GetValueOrDefault("rotation_id", MyRotationId);
			JsonData value;
			if (json.TryGetValue("deck_format", out value) && value != null)
			{
				DeckFormat = Data.ParseApiFormat(value.ToInt());
			}
			if (json.TryGetValue("leader_skin_id_list", out value) && value != null && value.IsArray)
			{
				LeaderSkinIdList = new List<int>();
				for (int i = 0; i < value.Count; i++)
				{
					LeaderSkinIdList.Add(value[i].ToInt());
				}
			}
			if (json.TryGetValue("card_id_array", out value))
			{
				ParseCardIdList(value);
			}
			System.DateTime createdTime;
			if (json.TryGetValue("create_time", out value) && value != null && System.DateTime.TryParse(value.ToString(), out createdTime))
			{
				CreatedTime = createdTime;
			}
		}

		/// <summary>When the server made the deck (its create_time); null when not sent.</summary>
		public System.DateTime? CreatedTime { get; private set; }

		/// <summary>
		/// Takes the card ids of a card_id_array (numbers or numeric strings).
		/// </summary>
		public void ParseCardIdList(JsonData cardIdArray)
		{
			if (cardIdArray == null || !cardIdArray.IsArray)
			{
				cardIds = new int[0];
				return;
			}
			cardIds = new int[cardIdArray.Count];
			for (int i = 0; i < cardIdArray.Count; i++)
			{
				cardIds[i] = cardIdArray[i].ToInt();
			}
		}
	}
}
