using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// The boss rush lobby (boss_rush/lobby_info): where the run stands (fighting, won through,
	/// lost), the bosses in order and the one to fight next, the player's life carried between
	/// battles, the turns and wins so far, the treasure box and its rewards, the abilities held and
	/// those offered to pick from. The run's deck is kept by BossRushLobbyData.Deck.cs.
	/// </summary>
	public partial class BossRushLobbyData
	{
		public enum BossRushStatus
		{
			BATTLE = 0,
			FINISH_WIN = 1,
			FINISH_LOSE = 2,
		}

		public BossRushStatus Status { get; private set; }
		public List<BossRushLobbyBossData> BossDataList { get; private set; } = new List<BossRushLobbyBossData>();
		public int CurrentLife { get; private set; }
		public int MaxLife { get; private set; }
		public int TotalTurn { get; private set; }
		public int WinCount { get; private set; }
		public int TreasureBoxGrade { get; private set; }
		public bool IsAlreadyGetReward { get; private set; }
		public List<ShopCommonRewardInfo> RewardList { get; private set; } = new List<ShopCommonRewardInfo>();
		public string AnnounceId { get; private set; }
		public List<BossRushLobbyAbilityData> AbilityList { get; private set; } = new List<BossRushLobbyAbilityData>();
		public List<BossRushLobbyAbilityCandidateData> AbilityCandidateData { get; private set; } = new List<BossRushLobbyAbilityCandidateData>();

		/// <summary>
		/// The next battle's number, from 1: the bosses beaten so far plus one.
		/// </summary>
		public int NextBattleCount
		{
			get { return WinCount + 1; }
		}

		/// <summary>
		/// The boss being fought (the first not beaten), or the last one once the run is over (the
		/// lobby still shows it).
		/// </summary>
		public BossRushLobbyBossData CurrentBattleBossData
		{
			get
			{
				BossRushLobbyBossData current = BossDataList.Find(b => b.Status == BossRushLobbyBossData.BattleStatus.CURRENT_BATTLE);
				return current ?? BossDataList.Find(b => b.Status == BossRushLobbyBossData.BattleStatus.NO_BATTLE) ?? BossDataList.LastOrDefault();
			}
		}

		/// <summary>
		/// A boss was beaten and the ability it offers is still to be picked.
		/// </summary>
		public bool NeedAbilityDecideFinish
		{
			get { return AbilityCandidateData.Count > 0; }
		}

		/// <summary>
		/// From {status, boss_list, current_life, max_life, total_turn, win_count,
		/// treasure_box_grade, is_already_get_reward, reward_list, announce_id, ability_list,
		/// ability_candidate_list, deck}.
		/// </summary>
		public BossRushLobbyData(JsonData data)
		{
			Status = (BossRushStatus)data.GetValueOrDefault("status", 0);
			CurrentLife = data.GetValueOrDefault("current_life", 0);
			MaxLife = data.GetValueOrDefault("max_life", 0);
			TotalTurn = data.GetValueOrDefault("total_turn", 0);
			WinCount = data.GetValueOrDefault("win_count", 0);
			TreasureBoxGrade = data.GetValueOrDefault("treasure_box_grade", 0);
			IsAlreadyGetReward = data.GetValueOrDefault("is_already_get_reward", false);
			AnnounceId = data.GetValueOrDefault("announce_id", string.Empty);
			foreach (JsonData boss in Array(data, "boss_list"))
			{
				BossDataList.Add(new BossRushLobbyBossData(boss));
			}
			foreach (JsonData reward in Array(data, "reward_list"))
			{
				RewardList.Add(new ShopCommonRewardInfo
				{
					Type = reward.GetValueOrDefault("reward_type", 0),
					UserGoodsId = reward.GetValueOrDefault("reward_detail_id", 0L),
					Num = reward.GetValueOrDefault("reward_number", 0),
					IsAlreadyGet = IsAlreadyGetReward,
				});
			}
			foreach (JsonData ability in Array(data, "ability_list"))
			{
				AbilityList.Add(new BossRushLobbyAbilityData(ability));
			}
			foreach (JsonData candidate in Array(data, "ability_candidate_list"))
			{
				AbilityCandidateData.Add(new BossRushLobbyAbilityCandidateData(candidate));
			}
			ReadDeck(data);
		}

		/// <summary>
		/// The run's deck (deck), read by BossRushLobbyData.Deck.cs.
		/// </summary>
		partial void ReadDeck(JsonData data);

		private static IEnumerable<JsonData> Array(JsonData data, string key)
		{
			JsonData array;
			if (!data.TryGetValue(key, out array) || array == null || !array.IsArray)
			{
				yield break;
			}
			for (int i = 0; i < array.Count; i++)
			{
				yield return array[i];
			}
		}
	}
}
