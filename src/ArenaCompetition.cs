using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Wizard;
using Wizard.Scripts.Network.Data.TaskData.Arena;

/// <summary>
/// The competition held now and the player's part in it: its rule (constructed or two-pick),
/// format, limits and entry costs, the entry period (counted down from the server's time), the
/// player's entry (registered deck, battling, challenges left, wins) and the free challenge that
/// may turn into a permanent entry.
/// </summary>
public class ArenaCompetition : ArenaEntryDataBase
{
	public enum EntryCostType
	{
		NoCost = 0,
		EntryWithCost = 1,
		EntryWithFree = 2,
	}

	/// <summary>
	/// The currency an entry is paid in, as the cards speak of it. Only a crystal entry has a free
	/// period before it, so CRYSTAL stands for an entry of EntryCostType.EntryWithFree and compares
	/// with the competition's CostType.
	/// </summary>
	public sealed class CostTypes
	{
		public static readonly CostTypes CRYSTAL = new CostTypes(EntryCostType.EntryWithFree);

		private readonly EntryCostType _entryCostType;

		private CostTypes(EntryCostType entryCostType)
		{
			_entryCostType = entryCostType;
		}

		public static bool operator ==(EntryCostType entryCostType, CostTypes costType)
		{
			return !ReferenceEquals(costType, null) && entryCostType == costType._entryCostType;
		}

		public static bool operator !=(EntryCostType entryCostType, CostTypes costType)
		{
			return !(entryCostType == costType);
		}

		public override bool Equals(object obj)
		{
			return ReferenceEquals(this, obj);
		}

		public override int GetHashCode()
		{
			return (int)_entryCostType;
		}
	}

	public enum EntryStatusType
	{
		NotEntry = 0,
		NotRegistDeck = 1,
		InBattle = 2,
		NotChallenge = 3,
	}

	public enum FreebieStatusType
	{
		Before = 0,
		CanRegisterForFree = 1,
		InFreeBattle = 2,
		CanPermanentEntry = 3,
		PermanentEntryDone = 4,
	}

	public int CompetitionId { get; private set; }
	public string CompetitionName { get; private set; } = string.Empty;
	public string AnnounceId { get; private set; } = string.Empty;
	public ArenaColosseum.eRule Rule { get; private set; }
	public Format DeckFormat { get; private set; } = Format.Rotation;
	public EntryCostType CostType { get; private set; }
	public bool IsCompetitionPeriod { get; private set; }
	public string EntryTimeText { get; private set; } = string.Empty;
	public string NowRoundTimeText { get; private set; } = string.Empty;
	public string EndTimeText { get; private set; } = string.Empty;
	public int MaxEntryCount { get; private set; }
	public int MaxChallengeCount { get; private set; }
	public int MaxBattleCount { get; private set; }
	public int MaxLoseCount { get; private set; }
	public int MaxFreebieChallengeCount { get; private set; }
	public List<Wizard.Scripts.Network.Data.TaskData.Arena.Reward> EntryRewardList { get; private set; } = new List<Wizard.Scripts.Network.Data.TaskData.Arena.Reward>();

	public bool IsEntry { get; private set; }
	public EntryStatusType EntryStatus { get; private set; }
	public int RestEntryCount { get; private set; }
	public int RestChallangeCount { get; private set; }
	public int CurrentWinCount { get; private set; }
	public int BestWinCount { get; private set; }
	public int FreebieChallengeCount { get; private set; }
	public FreebieStatusType FreebieStatus { get; set; }
	public bool IsRewardReceived { get; private set; }
	public bool IsChampion { get; private set; }

	/// <summary>
	/// Whether the player plays the free challenge now (its deck registered): the lobby opens
	/// instead of the entry page.
	/// </summary>
	public bool IsInFreeBattleRegistDeck
	{
		get { return FreebieStatus == FreebieStatusType.InFreeBattle; }
	}

	/// <summary>
	/// 1 once the two-pick deck of the entry is drafted to the end.
	/// </summary>
	public int IsCompletedTwoPickDeck { get; private set; }

	public List<DeckData> DeckList { get; private set; } = new List<DeckData>();

	/// <summary>
	/// Set by the matching task when the competition matches by rank.
	/// </summary>
	public bool IsRankMatching { get; set; }

	/// <summary>
	/// The end of the entry period, the server's time when it was read, and the
	/// realtimeSinceStartup then: now on the server = RemainingServerUnixTime + (realtime -
	/// RemainingSinceTime).
	/// </summary>
	public double EntryRemainingUnixTime { get; private set; }

	//! The end of the current round (unix time).
	public double RemainingUnixTime { get; private set; }

	//! Whether the entry period is over, on the server's clock.
	public bool IsEntryTimeEnd
	{
		get { return RemainingServerUnixTime + (Time.realtimeSinceStartup - RemainingSinceTime) >= EntryRemainingUnixTime; }
	}
	public double RemainingServerUnixTime { get; private set; }
	public float RemainingSinceTime { get; private set; }

	public ArenaCompetition()
	{
	}

	/// <summary>
	/// From an answer holding {competition_info, entry_info} under data (the home and lobby
	/// answers), or from those keys directly.
	/// </summary>
	public ArenaCompetition(JsonData response)
	{
		JsonData data = response;
		JsonData value;
		if (response != null && response.IsObject && response.TryGetValue("data", out value) && value != null && value.IsObject)
		{
			data = value;
		}
		if (data == null || !data.IsObject)
		{
			return;
		}
		JsonData info;
		if (data.TryGetValue("competition_info", out info) && info != null && info.IsObject)
		{
			ReadCompetitionInfo(info);
		}
		JsonData entry;
		if (data.TryGetValue("entry_info", out entry) && entry != null && entry.IsObject)
		{
			ReadEntryInfo(entry);
		}
		RemainingServerUnixTime = BaseTask.ServerTime;
		RemainingSinceTime = Time.realtimeSinceStartup;
	}

	private void ReadCompetitionInfo(JsonData info)
	{
		IsCompetitionPeriod = true;
		CompetitionId = info.GetValueOrDefault("competition_id", 0);
		CompetitionName = info.GetValueOrDefault("name", string.Empty);
		AnnounceId = info.GetValueOrDefault("announce_id", string.Empty);
		Rule = (ArenaColosseum.eRule)info.GetValueOrDefault("rule", 0);
		DeckFormat = Data.ParseApiFormat(info.GetValueOrDefault("deck_format", Data.FormatConvertApi(Format.Rotation)));
		CostType = (EntryCostType)info.GetValueOrDefault("cost_type", 0);
		crystalCost = info.GetValueOrDefault("crystal_cost", 0);
		rupyCost = info.GetValueOrDefault("rupy_cost", 0);
		ticketCost = info.GetValueOrDefault("ticket_cost", 0);
		EntryTimeText = info.GetValueOrDefault("entry_time_text", string.Empty);
		NowRoundTimeText = info.GetValueOrDefault("now_round_time_text", string.Empty);
		EndTimeText = info.GetValueOrDefault("end_time_text", string.Empty);
		MaxEntryCount = info.GetValueOrDefault("max_entry_count", 0);
		MaxChallengeCount = info.GetValueOrDefault("max_challenge_count", 0);
		MaxBattleCount = info.GetValueOrDefault("max_battle_count", 0);
		MaxLoseCount = info.GetValueOrDefault("max_lose_count", 0);
		MaxFreebieChallengeCount = info.GetValueOrDefault("max_freebie_challenge_count", 0);
		EntryRemainingUnixTime = info.GetValueOrDefault("entry_end_unix_time", 0L);
		RemainingUnixTime = info.GetValueOrDefault("round_end_unix_time", 0L);
		JsonData rewards;
		if (info.TryGetValue("entry_reward_list", out rewards) && rewards != null && rewards.IsArray)
		{
			for (int i = 0; i < rewards.Count; i++)
			{
				EntryRewardList.Add(new Wizard.Scripts.Network.Data.TaskData.Arena.Reward(rewards[i]));
			}
		}
	}

	private void ReadEntryInfo(JsonData entry)
	{
		IsEntry = entry.GetValueOrDefault("id", 0) != 0;
		isJoin = IsEntry;
		EntryStatus = (EntryStatusType)entry.GetValueOrDefault("status", 0);
		RestEntryCount = entry.GetValueOrDefault("rest_entry_count", MaxEntryCount);
		SetRestChallangeCountByEntry(entry);
		CurrentWinCount = entry.GetValueOrDefault("win_count", 0);
		BestWinCount = entry.GetValueOrDefault("best_win_count", 0);
		FreebieChallengeCount = entry.GetValueOrDefault("freebie_challenge_count", 0);
		FreebieStatus = (FreebieStatusType)entry.GetValueOrDefault("freebie_status", 0);
		IsRewardReceived = entry.GetValueOrDefault("is_reward_received", false);
		IsChampion = entry.GetValueOrDefault("is_champion", false);
		IsCompletedTwoPickDeck = entry.GetValueOrDefault("is_completed_two_pick_deck", 0);
	}

	/// <summary>
	/// The challenges left, as an entry answer gives them (rest_challenge_count).
	/// </summary>
	public void SetRestChallangeCountByEntry(JsonData data)
	{
		RestChallangeCount = data.GetValueOrDefault("rest_challenge_count", RestChallangeCount);
	}
}
