using System.Linq;
using System.Collections.Generic;
using Wizard;

/// <summary>
/// The game's running data that GameMgr holds: the kind of the battle being set up, the
/// special title and special battle settings, the cards the user owns, the current deck and the
/// leaders of both sides. Other parts add their own data in further partial files.
/// </summary>
public partial class DataMgr
{
	/// <summary>
	/// The kind of battle; m_BattleType tells each screen which rules and results apply.
	/// </summary>
	public enum BattleType
	{
		None,
		Story,
		Practice,
		FreeBattle,
		RankBattle,
		RoomBattle,
		RoomTwoPick,
		TwoPick,
		TwoPickBackdraft,
		Quest,
		BossRushQuest,
		SecretBossQuest,
		ColosseumNormal,
		ColosseumTwoPick,
		ColosseumAvatar,
		ColosseumHof,
		ColosseumWindFall,
		CompetitionNormal,
		// The competition lobby's name of a normal competition battle (the matching and results know it as CompetitionNormal).
		Competition = CompetitionNormal,
		CompetitionTwoPick,
		Sealed,
		TwoArena,
		Avatar,
		PvE,
		Matchup,
		Gathering,
	}

	/// <summary>
	/// How a story battle that is skipped ends its special result; NONE and None are the same.
	/// </summary>
	public enum SpecialBattleResultType
	{
		None = 0,
		NONE = 0,
		Nerva,
	}

	/// <summary>
	/// A special battle's overrides of the usual effects; Id 0 is no special battle.
	/// </summary>
	public partial class SpecialBattleSetting
	{
		public string Id = "0";
		public bool IsVsEffectOverride;
		public int ClassDestroyEffectOverride;
		//! Who goes first (null: drawn as usual).
		public bool? IsPlayerFirstTurn;
		//! Skills attached to each leader at the start, as the card master writes skills.
		public string PlayerAttachSkill = string.Empty;
		public string EnemyAttachSkill = string.Empty;
		public int PlayerStartPp;
		public int EnemyStartPp;
		public int PlayerStartLife;
		public int PlayerMaxLife;
		public int EnemyStartLife;
		public string IdOverrideInBattleLog = string.Empty;
		public string BanishEffectOverride = string.Empty;
		public string PlayerTokenDrawEffectOverride = string.Empty;
		public string PlayerSpecialTokenDrawEffectOverride = string.Empty;
		public int ResultSkip;
		//! The card ids (comma-separated in BanishEffectOverride) whose banish effect is replaced.
		public List<string> BanishEffectOverRideIds { get { return new List<string>(BanishEffectOverride.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries)); } }
	}

	/// <summary>
	/// The rules a special (story or boss) battle changes, as its start answer gives them.
	/// </summary>
	public void SetSpecialBattleSetting(bool? isPlayerFirstTurn, string playerAttachSkill, string enemyAttachSkill, int playerStartPp, int enemyStartPp,
		int playerStartLife, int playerMaxLife, int enemyStartLife, string idOverrideInBattleLog, string id, string banishEffectOverride,
		string playerTokenDrawEffectOverride, string playerSpecialTokenDrawEffectOverride, int resultSkip, bool isVsEffectOverride, int classDestroyEffectOverride)
	{
		SpecialBattleSetting setting = new SpecialBattleSetting();
		setting.Id = string.IsNullOrEmpty(id) ? "0" : id;
		setting.IsVsEffectOverride = isVsEffectOverride;
		setting.ClassDestroyEffectOverride = classDestroyEffectOverride;
		setting.IsPlayerFirstTurn = isPlayerFirstTurn;
		setting.PlayerAttachSkill = playerAttachSkill ?? string.Empty;
		setting.EnemyAttachSkill = enemyAttachSkill ?? string.Empty;
		setting.PlayerStartPp = playerStartPp;
		setting.EnemyStartPp = enemyStartPp;
		setting.PlayerStartLife = playerStartLife;
		setting.PlayerMaxLife = playerMaxLife;
		setting.EnemyStartLife = enemyStartLife;
		setting.IdOverrideInBattleLog = idOverrideInBattleLog ?? string.Empty;
		setting.BanishEffectOverride = banishEffectOverride ?? string.Empty;
		setting.PlayerTokenDrawEffectOverride = playerTokenDrawEffectOverride ?? string.Empty;
		setting.PlayerSpecialTokenDrawEffectOverride = playerSpecialTokenDrawEffectOverride ?? string.Empty;
		setting.ResultSkip = resultSkip;
		SpecialBattleSettingInfo = setting;
	}

	public BattleType m_BattleType = BattleType.None;

	/// <summary>
	/// The special title screen's id that CheckSpecialTitleTask sets; "0" is the usual title.
	/// </summary>
	public string TitleId = "0";

	public SpecialBattleResultType SkipStorySpecialBattleResult = SpecialBattleResultType.None;

	public SpecialBattleSetting SpecialBattleSettingInfo = new SpecialBattleSetting();

	// card id -> number the user owns
	private Dictionary<int, int> _userOwnCardData = new Dictionary<int, int>();
	// card id -> number of spot (lent) cards
	private Dictionary<int, int> _spotCardData = new Dictionary<int, int>();
	private List<int> _currentDeckData = new List<int>();
	private List<int> _currentEnemyDeckData = new List<int>();
	private int _selectDeckId = -1;
	private Format _selectDeckFormat = Format.Rotation;
	private int _playerCharaId;
	private int _enemyCharaId;
	private string _playerEmotionId = string.Empty;
	private string _enemyEmotionId = string.Empty;

	/// <summary>
	/// Clears the battle-bound data, as at the start; the owned cards and the battle type that
	/// the caller set before (story, boss rush, matching) stay.
	/// </summary>
	public void Load()
	{
		SkipStorySpecialBattleResult = SpecialBattleResultType.None;
		SpecialBattleSettingInfo = new SpecialBattleSetting();
		_currentEnemyDeckData.Clear();
		_playerEmotionId = string.Empty;
		_enemyEmotionId = string.Empty;
	}

	public static bool IsSingleBattleType(BattleType type)
	{
		switch (type)
		{
		case BattleType.Story:
		case BattleType.Practice:
		case BattleType.Quest:
		case BattleType.BossRushQuest:
		case BattleType.SecretBossQuest:
		case BattleType.PvE:
			return true;
		}
		return false;
	}

	public static bool IsNetworkBattleType(BattleType type)
	{
		return type != BattleType.None && !IsSingleBattleType(type);
	}

	/// <summary>
	/// The format icon shows in battles fought with the user's own constructed decks.
	/// </summary>
	public static bool IsEnableFormatIconBattleType(BattleType type)
	{
		switch (type)
		{
		case BattleType.FreeBattle:
		case BattleType.RankBattle:
		case BattleType.RoomBattle:
		case BattleType.Practice:
		case BattleType.ColosseumNormal:
		case BattleType.CompetitionNormal:
		case BattleType.Gathering:
			return true;
		}
		return false;
	}

	public bool IsQuestBattleType()
	{
		return m_BattleType == BattleType.Quest || m_BattleType == BattleType.BossRushQuest || m_BattleType == BattleType.SecretBossQuest;
	}

	public bool IsRoomBattleType()
	{
		return m_BattleType == BattleType.RoomBattle || m_BattleType == BattleType.RoomTwoPick;
	}

	public bool IsTwoPickBattleType()
	{
		switch (m_BattleType)
		{
		case BattleType.TwoPick:
		case BattleType.TwoPickBackdraft:
		case BattleType.RoomTwoPick:
		case BattleType.ColosseumTwoPick:
		case BattleType.CompetitionTwoPick:
			return true;
		}
		return false;
	}

	public void SetUserOwnCardData(IDictionary<int, int> ownCardData)
	{
		_userOwnCardData = new Dictionary<int, int>(ownCardData);
	}

	/// <summary>
	/// The owned cards; with isIncludingSpotCard the spot cards are added to the counts.
	/// </summary>
	public Dictionary<int, int> GetUserOwnCardData(bool isIncludingSpotCard)
	{
		Dictionary<int, int> cards = new Dictionary<int, int>(_userOwnCardData);
		if (isIncludingSpotCard)
		{
			foreach (KeyValuePair<int, int> spot in _spotCardData)
			{
				int ownNum;
				cards.TryGetValue(spot.Key, out ownNum);
				cards[spot.Key] = ownNum + spot.Value;
			}
		}
		return cards;
	}

	//! The ids of the cards held (with isIncludingSpotCard, lent spot cards too).
	public List<int> GetPossessionCardIdList(bool isIncludingSpotCard)
	{
		return GetUserOwnCardData(isIncludingSpotCard).Where(pair => pair.Value > 0).Select(pair => pair.Key).OrderBy(id => id).ToList();
	}

	//! A card's count after it was made, destroyed or got.
	public void SetPossessionCardNum(int cardId, int number)
	{
		_userOwnCardData[cardId] = number;
	}

	public int GetPossessionCardNum(int cardId, bool isIncludingSpotCard = false)
	{
		int possessionNum;
		_userOwnCardData.TryGetValue(cardId, out possessionNum);
		int spot;
		if (isIncludingSpotCard && _spotCardData.TryGetValue(cardId, out spot))
		{
			possessionNum += spot;
		}
		return possessionNum;
	}

	/// <summary>
	/// The deck list of the last deck reply.
	/// </summary>
	public DeckGroupListData CurrentDeckListParamData { get; set; }

	public void SetCurrentDeckData(IEnumerable<int> cardIdList)
	{
		_currentDeckData = new List<int>(cardIdList);
	}

	public List<int> GetCurrentDeckData()
	{
		return _currentDeckData;
	}

	public void SetCurrentEnemyDeckData(List<int> cardIdList)
	{
		_currentEnemyDeckData = new List<int>(cardIdList);
	}

	public List<int> GetCurrentEnemyDeckData()
	{
		return _currentEnemyDeckData;
	}

	public void SetSelectDeckId(int deckId)
	{
		_selectDeckId = deckId;
	}

	public int GetSelectDeckId()
	{
		return _selectDeckId;
	}

	public void SetSelectDeckFormat(Format format)
	{
		_selectDeckFormat = format;
	}

	public Format GetSelectDeckFormat()
	{
		return _selectDeckFormat;
	}

	/// <summary>
	/// The kind (custom, default, trial...) of the deck selected last.
	/// </summary>
	public DeckAttributeType LastSelectDeckAttributeType { get; set; }

	public void SetPlayerCharaId(int charaId)
	{
		_playerCharaId = charaId;
	}

	public int GetPlayerCharaId()
	{
		return _playerCharaId;
	}

	public void SetEnemyCharaId(int charaId)
	{
		_enemyCharaId = charaId;
	}

	public int GetEnemyCharaId()
	{
		return _enemyCharaId;
	}

	public void SetPlayerEmotionId(string emotionId)
	{
		_playerEmotionId = emotionId ?? string.Empty;
	}

	public void SetEnemyEmotionId(string emotionId)
	{
		_enemyEmotionId = emotionId ?? string.Empty;
	}

	//! Emotion ids given as numbers (story settings); 0 or less means the leader skin's own.
	public void SetPlayerEmotionId(int emotionId)
	{
		SetPlayerEmotionId(emotionId > 0 ? emotionId.ToString() : string.Empty);
	}

	public void SetEnemyEmotionId(int emotionId)
	{
		SetEnemyEmotionId(emotionId > 0 ? emotionId.ToString() : string.Empty);
	}

	public string GetEnemyEmotionId()
	{
		return _enemyEmotionId;
	}
}
