/*
 * Holds the player data read from the load response and copies part of it into PlayerStaticData as
 * it parses. ConvertJsonData walks the response's data object: nested objects are read only when
 * present, list fields are cleared and refilled through the List helper, and several scalars fall
 * back to fixed defaults. Ranks live in one UserRank per Format, built up front by
 * UserRank.CreateAll and updated in place by ParseUserRank; login bonus entries are rebuilt from
 * scratch by ParseLoginBonus. UserConfig and UserRank parse their own objects and keep their
 * current values for keys that are absent.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Wizard;
using Wizard.UI.LoginBonus;

/// <summary>
/// The player's state as the load API answers it at each start (data of load/index): tutorial,
/// settings, currencies, ranks, owned cards and items, rotation, battle pass, recoveries and the
/// login bonuses. LoadTask fills it through ConvertJsonData; later tasks refresh parts of it.
/// </summary>
public class LoadDetail : HeaderData
{
	/// <summary>
	/// Value of both recovery statuses when the response omits them, and the value
	/// InitRecoveryStatus restores.
	/// </summary>
	public const int RECOVERY_STATUS_NONE = 0;

	public UserTutorial _userTutorial = new UserTutorial();
	public UserConfig _userConfig = new UserConfig();
	public ChallengeConfig _challengeConfig = new ChallengeConfig();
	public UserCrystalCount _userCrystalCount = new UserCrystalCount();
	public UserInfo _userInfo = new UserInfo();
	//! フォーマット毎のランク (indexed by (int)Format).
	public UserRank[] _userRank = UserRank.CreateAll();
	public Dictionary<long, int> _userItemDict = new Dictionary<long, int>();
	public List<ClassCharaExp> _classCharaExpList = new List<ClassCharaExp>();
	/// <summary>
	/// Kept from the previous load when master_reset_next_time is absent or does not parse.
	/// </summary>
	public DateTime _masterResetNextTime = DateTime.MinValue;
	public int _receiveInviteCount;

	public List<UserCard> UserCardList = new List<UserCard>();
	public List<RankInfo> RankInfoList = new List<RankInfo>();
	public List<string> OpenBattleFieldIdList = new List<string>();
	public List<int> RotationCardSetList = new List<int>();
	public int RotationFirstCardPackId;
	public int RotationLatestCardPackId;
	public List<BattlePassLevelInfo> BattlePassLevelInfoList = new List<BattlePassLevelInfo>();
	public int BattleRecoveryStatus;
	public int RoomRecoveryStatus;
	//! カードマスター更新情報 (card_master_update_info as sent).
	public JsonData CardMasterUpdateInfo;
	public NormalData NormalLoginBonusData;
	public ContinuousData ContinuousLoginBonusData;
	public List<SpecialData> SpecialLoginBonusDataList = new List<SpecialData>();
	public FreeCardPackBoxData FreeCardPackData;
	public long DefaultEmblemId;
	public List<int> LoadingExclusionCardList = new List<int>();
	public int ResourceDlViewID;
	public Dictionary<long, string> UserItemExpireTimeDictionary = new Dictionary<long, string>();
	public List<long> UserItemNotStartList = new List<long>();
	public List<int> AcquiredMyPageBGList = new List<int>();

	/// <summary>
	/// Reads the whole answer (its "data"); keys that are absent keep their defaults.
	/// </summary>
	public void ConvertJsonData(JsonData response)
	{
		// Read with the indexer rather than TryGetValue, so this is the one key the response must
		// carry.
		JsonData data = response["data"];
		JsonData item;

		// Without a user_tutorial object the step may sit at the top level of data; if it is
		// absent there too, the previous step is kept, and tutorial_replay_step is left untouched.
		if (data.TryGetValue("user_tutorial", out item))
		{
			// Inside user_tutorial, missing steps become 0 rather than keeping the old value.
			_userTutorial.tutorial_step = item.GetValueOrDefault("tutorial_step", 0);
			_userTutorial.tutorial_replay_step = item.GetValueOrDefault("tutorial_replay_step", 0);
		}
		else
		{
			_userTutorial.tutorial_step = data.GetValueOrDefault("tutorial_step", _userTutorial.tutorial_step);
		}
		if (data.TryGetValue("user_config", out item))
		{
			_userConfig.Parse(item);
		}
		if (data.TryGetValue("challenge_config", out item))
		{
			_challengeConfig.UseTwoPickPremiumCard = item.GetValueOrDefault("use_two_pick_premium_card", false);
			// 0L makes T long, so the sleeve id is read with ToLong; a plain 0 would read it as
			// int.
			_challengeConfig.TwoPickSleeveId = item.GetValueOrDefault("two_pick_sleeve_id", 0L);
		}
		if (data.TryGetValue("user_crystal_count", out item))
		{
			_userCrystalCount.SetUserCrystalCount(item);
			// The held counts that the screens read start from the load's.
			PlayerStaticData.SetHaveUserGoods(UserGoods.Type.Crystal, 0, _userCrystalCount.total_crystal);
			PlayerStaticData.SetHaveUserGoods(UserGoods.Type.Rupy, 0, _userCrystalCount.rupy);
			PlayerStaticData.SetHaveUserGoods(UserGoods.Type.RedEther, 0, _userCrystalCount.red_ether);
		}
		// Runs on every load and gets the whole response, not data, so it does not depend on
		// user_crystal_count being present.
		_userCrystalCount.ParseSpecialCrystal(response);
		if (data.TryGetValue("user_info", out item))
		{
			// Missing fields become empty strings or 0, and all five are pushed to
			// PlayerStaticData as they are.
			_userInfo.name = item.GetValueOrDefault("name", "");
			_userInfo.selected_emblem_id = item.GetValueOrDefault("selected_emblem_id", 0L);
			_userInfo.selected_degree_id = item.GetValueOrDefault("selected_degree_id", 0);
			_userInfo.country_code = item.GetValueOrDefault("country_code", "");
			_userInfo.birth_day = item.GetValueOrDefault("birth_day", "");
			// The player as the server keeps them: name, emblem, degree and country chosen before.
			PlayerStaticData.UserName = _userInfo.name;
			PlayerStaticData.UserEmblemID = _userInfo.selected_emblem_id;
			PlayerStaticData.UserDegreeID = _userInfo.selected_degree_id;
			PlayerStaticData.UserCountryCode = _userInfo.country_code;
			PlayerStaticData.UserBirthDay = _userInfo.birth_day;
		}
		// Only formats present in user_rank_list change; the rest keep their earlier values.
		ParseUserRank(data);

		// All three item collections are cleared first, so an absent or empty user_item_list
		// leaves no items, no expiry entries and no not-started items.
		_userItemDict.Clear();
		UserItemExpireTimeDictionary.Clear();
		UserItemNotStartList.Clear();
		foreach (JsonData row in List(data, "user_item_list"))
		{
			long goodsId = row.GetValueOrDefault("item_id", 0L);
			// A repeated item_id overwrites the earlier count, and a row without item_id lands
			// under key 0.
			_userItemDict[goodsId] = row.GetValueOrDefault("number", 0);
			// Kept as the server wrote it; items without an expiry have no entry.
			string expire = row.GetValueOrDefault("expire_time", "");
			DateTime expireTime;
			// TryParse only decides whether an entry is made; expireTime itself is discarded, and
			// this overload parses with the current culture.
			if (DateTime.TryParse(expire, out expireTime))
			{
				UserItemExpireTimeDictionary[goodsId] = expire;
			}
			if (row.GetValueOrDefault("is_not_start", false))
			{
				UserItemNotStartList.Add(goodsId);
			}
		}

		_classCharaExpList.Clear();
		foreach (JsonData row in List(data, "class_chara_exp_list"))
		{
			ClassCharaExp exp = new ClassCharaExp();
			exp.level = row.GetValueOrDefault("level", 0);
			exp.necessary_exp = row.GetValueOrDefault("necessary_exp", 0);
			exp.accumulate_exp = row.GetValueOrDefault("accumulate_exp", 0);
			_classCharaExpList.Add(exp);
		}

		UserCardList.Clear();
		foreach (JsonData row in List(data, "user_card_list"))
		{
			UserCard card = new UserCard();
			card.card_id = row.GetValueOrDefault("card_id", 0);
			card.number = row.GetValueOrDefault("number", 0);
			card.last_got_time = row.GetValueOrDefault("last_got_time", "");
			UserCardList.Add(card);
		}

		RankInfoList.Clear();
		foreach (JsonData row in List(data, "rank_info"))
		{
			RankInfoList.Add(new RankInfo(row));
		}

		OpenBattleFieldIdList.Clear();
		foreach (JsonData row in List(data, "open_battle_field_id_list"))
		{
			OpenBattleFieldIdList.Add(row.ToString());
		}

		RotationCardSetList.Clear();
		foreach (JsonData row in List(data, "rotation_card_set_id_list"))
		{
			RotationCardSetList.Add(row.ToInt());
		}
		// First and last entries in list order, 0 when the list is empty; for example [10, 11, 12]
		// gives 10 and 12.
		RotationFirstCardPackId = RotationCardSetList.Count > 0 ? RotationCardSetList[0] : 0;
		RotationLatestCardPackId = RotationCardSetList.Count > 0 ? RotationCardSetList[RotationCardSetList.Count - 1] : 0;

		BattlePassLevelInfoList.Clear();
		foreach (JsonData row in List(data, "battle_pass_level_info"))
		{
			BattlePassLevelInfoList.Add(new BattlePassLevelInfo(row));
		}

		// Unlike the nested objects above, these scalars do not keep earlier values: an absent key
		// resets them to RECOVERY_STATUS_NONE or 0.
		BattleRecoveryStatus = data.GetValueOrDefault("battle_recovery_status", RECOVERY_STATUS_NONE);
		RoomRecoveryStatus = data.GetValueOrDefault("room_recovery_status", RECOVERY_STATUS_NONE);
		data.TryGetValue("card_master_update_info", out CardMasterUpdateInfo);
		_receiveInviteCount = data.GetValueOrDefault("receive_invite_count", 0);
		DefaultEmblemId = data.GetValueOrDefault("default_emblem_id", 0L);
		ResourceDlViewID = data.GetValueOrDefault("resource_dl_view_id", 0);
		DateTime resetTime;
		// An absent key yields an empty string, which fails to parse, so the earlier time is kept.
		if (DateTime.TryParse(data.GetValueOrDefault("master_reset_next_time", ""), out resetTime))
		{
			_masterResetNextTime = resetTime;
		}

		LoadingExclusionCardList.Clear();
		foreach (JsonData row in List(data, "loading_exclusion_card_list"))
		{
			LoadingExclusionCardList.Add(row.ToInt());
		}
		AcquiredMyPageBGList.Clear();
		foreach (JsonData row in List(data, "acquired_mypage_bg_list"))
		{
			AcquiredMyPageBGList.Add(row.ToInt());
		}

		ParseLoginBonus(data);
	}

	/// <summary>
	/// Yields the array's elements, or nothing when the key is missing, null or not an array, so
	/// callers that clear first end up with an empty list; as an iterator it reads data only while
	/// the caller's foreach runs.
	/// </summary>
	private static IEnumerable<JsonData> List(JsonData data, string key)
	{
		JsonData list;
		if (data.TryGetValue(key, out list) && list != null && list.IsArray)
		{
			for (int i = 0; i < list.Count; i++)
			{
				yield return list[i];
			}
		}
	}

	private void ParseLoginBonus(JsonData data)
	{
		// All four are reset before any check, so a response without an object login_bonus leaves
		// IsExistLoginBonusData and IsExistFreeCardPackBoxData false.
		NormalLoginBonusData = null;
		ContinuousLoginBonusData = null;
		SpecialLoginBonusDataList.Clear();
		FreeCardPackData = null;
		JsonData bonus;
		if (!data.TryGetValue("login_bonus", out bonus) || bonus == null || !bonus.IsObject)
		{
			return;
		}
		JsonData item;
		if (bonus.TryGetValue("normal", out item) && item != null && item.IsObject)
		{
			// Each block is built from its object and then fills itself through ConvertJsonData;
			// non-object values are skipped like absent ones.
			NormalLoginBonusData = new NormalData(item);
			NormalLoginBonusData.ConvertJsonData();
		}
		if (bonus.TryGetValue("continuous", out item) && item != null && item.IsObject)
		{
			ContinuousLoginBonusData = new ContinuousData(item);
			ContinuousLoginBonusData.ConvertJsonData();
		}
		// special is an array; each element gets its own SpecialData, in response order.
		foreach (JsonData row in List(bonus, "special"))
		{
			SpecialData special = new SpecialData(row);
			special.ConvertJsonData();
			SpecialLoginBonusDataList.Add(special);
		}
		if (bonus.TryGetValue("free_card_pack_box", out item) && item != null && item.IsObject)
		{
			FreeCardPackData = new FreeCardPackBoxData(item);
			FreeCardPackData.ConvertJsonData();
		}
	}

	/// <summary>
	/// Reads user_rank_list: one entry a format (deck_format), with its rank, points and
	/// promotion match.
	/// </summary>
	public void ParseUserRank(JsonData data)
	{
		foreach (JsonData row in List(data, "user_rank_list"))
		{
			// deck_format goes through Data.ParseApiFormat before being used as an index; a result
			// below 0 or at or past the array length is dropped instead of throwing.
			Format format = Data.ParseApiFormat(row.GetValueOrDefault("deck_format", 0));
			if ((int)format < 0 || (int)format >= _userRank.Length)
			{
				continue;
			}
			// Parse updates the existing UserRank in place, so fields missing from the row keep
			// their values.
			_userRank[(int)format].Parse(row);
		}
	}

	//! フォーマットとランクIDのランク情報 (null when unknown).
	public RankInfo GetRankInfo(Format format, int rankId)
	{
		foreach (RankInfo info in RankInfoList)
		{
			if (info.RankId == rankId)
			{
				return info;
			}
		}
		return null;
	}

	//! 復帰状態を消す.
	public void InitRecoveryStatus()
	{
		BattleRecoveryStatus = RECOVERY_STATUS_NONE;
		RoomRecoveryStatus = RECOVERY_STATUS_NONE;
	}

	public bool IsExistLoginBonusData()
	{
		// Free card pack data is not counted here; IsExistFreeCardPackBoxData checks it
		// separately.
		return NormalLoginBonusData != null || ContinuousLoginBonusData != null || SpecialLoginBonusDataList.Count > 0;
	}

	public bool IsExistFreeCardPackBoxData()
	{
		return FreeCardPackData != null;
	}
}

/// <summary>
/// The player's settings that the server keeps (user_config).
/// </summary>
public class UserConfig
{
	/// <summary>
	/// Invite and friend-request reception start on, so a load without user_config or without these
	/// keys leaves them enabled.
	/// </summary>
	public bool ReceivedInvite { get; set; } = true;
	public bool ReceivedInviteInBattle { get; set; } = true;
	public bool ReceivedInviteInOffline { get; set; } = true;
	public bool ReceivedFriendApply { get; set; } = true;
	public bool IsFoilPreferred { get; set; }
	public bool IsPrizePreferred { get; set; }
	public bool ArrowAdjustSend { get; private set; }

	public void Parse(JsonData data)
	{
		if (data == null || !data.IsObject)
		{
			return;
		}
		// Each key passes the current value as its default, so only keys present in data change a
		// setting.
		ReceivedInvite = data.GetValueOrDefault("is_received_invite", ReceivedInvite);
		ReceivedInviteInBattle = data.GetValueOrDefault("is_received_invite_in_battle", ReceivedInviteInBattle);
		ReceivedInviteInOffline = data.GetValueOrDefault("is_received_invite_in_offline", ReceivedInviteInOffline);
		ReceivedFriendApply = data.GetValueOrDefault("is_received_friend_apply", ReceivedFriendApply);
		IsFoilPreferred = data.GetValueOrDefault("is_foil_preferred", IsFoilPreferred);
		IsPrizePreferred = data.GetValueOrDefault("is_prize_preferred", IsPrizePreferred);
		ArrowAdjustSend = data.GetValueOrDefault("is_arrow_adjust_send", ArrowAdjustSend);
	}

	public void SetArrowAdjustSend(bool enable)
	{
		ArrowAdjustSend = enable;
	}
}

/// <summary>
/// The player's rank in one format: rank id, battle and master points, the promotion match and
/// the grand master periods.
/// </summary>
public class UserRank
{
	public const int GRAND_MASTER_PERIOD_MAX = 4;

	/// <summary>
	/// Master points per grand master period (the latest periods, as get_grand_master sends).
	/// </summary>
	public class GrandMasterData
	{
		/// <summary>
		/// Parallel arrays of GRAND_MASTER_PERIOD_MAX (4) entries each, zero until filled.
		/// </summary>
		public int[] id = new int[GRAND_MASTER_PERIOD_MAX];
		public int[] periodNum = new int[GRAND_MASTER_PERIOD_MAX];
		public int[] masterPoint = new int[GRAND_MASTER_PERIOD_MAX];
		public int[] rankId = new int[GRAND_MASTER_PERIOD_MAX];
		public int currentMasterPoint;
	}

	//! グランドマスター情報を取得済みか.
	public static bool IsGrandMasterAvailability = false;

	public int rank;
	public int battle_point;
	public int master_point;
	public UserPromotionMatch user_promotion_match = new UserPromotionMatch();
	public GrandMasterData grandMasterData = new GrandMasterData();

	//! 全フォーマット分 (indexed by (int)Format up to Crossover).
	public static UserRank[] CreateAll()
	{
		// Length is (int)Format.Crossover + 1, so every format value from 0 through Crossover has
		// a slot, each a separate instance that Parse can update without null checks.
		UserRank[] ranks = new UserRank[(int)Format.Crossover + 1];
		for (int i = 0; i < ranks.Length; i++)
		{
			ranks[i] = new UserRank();
		}
		return ranks;
	}

	public void Parse(JsonData data)
	{
		// Absent keys keep the current value, so a partial row updates only what it carries.
		rank = data.GetValueOrDefault("rank", rank);
		battle_point = data.GetValueOrDefault("battle_point", battle_point);
		master_point = data.GetValueOrDefault("master_point", master_point);
		grandMasterData.currentMasterPoint = data.GetValueOrDefault("grand_master_point", grandMasterData.currentMasterPoint);
		JsonData match;
		if (data.TryGetValue("user_promotion_match", out match) && match != null && match.IsObject)
		{
			// A present match object replaces the old one wholesale, with 0 or false for its
			// missing fields; an absent one keeps the previous match.
			user_promotion_match = new UserPromotionMatch();
			user_promotion_match.match_count = match.GetValueOrDefault("match_count", 0);
			user_promotion_match.battle_result = match.GetValueOrDefault("battle_result", 0);
			user_promotion_match.win = match.GetValueOrDefault("win", 0);
			user_promotion_match.lose = match.GetValueOrDefault("lose", 0);
			user_promotion_match.is_promotion = match.GetValueOrDefault("is_promotion", false);
		}
	}
}
