using System.Collections.Generic;
using LitJson;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;

namespace Wizard.Scripts.Network.Data.TaskData.Arena
{
	/// <summary>
	/// The player's two-pick run: the entry (battles allowed, retired), the class offer and pick,
	/// the deck drafted so far, the cards offered now, the battle results, the rewards of the
	/// finished run and the battle-win campaign. Made by the top and entry tasks, refilled by the
	/// pick tasks.
	/// </summary>
	public partial class TwoPickInfo
	{
		public enum PREPARE_STATE
		{
			NO_ENTRY,
			CLASS_SELECT,
			CARD_SELECT,
			SETTING_COMPLETED,
		}

		/// <summary>
		/// How many battles the run allows and whether the player retired it.
		/// </summary>
		public class EntryInfo
		{
			public int maxBattleCount;
			public bool isRetire;

			public EntryInfo()
			{
			}

			public EntryInfo(JsonData data)
			{
				maxBattleCount = data.GetValueOrDefault("max_battle_count", 0);
				isRetire = data.GetValueOrDefault("is_retire", false);
			}
		}

		public bool isEntry;
		public int[] candidateClassIds = new int[0];
		public EntryInfo entryInfo = new EntryInfo();
		public CandidateClass classInfo;
		public CandidateChaos chaosInfo;
		public Deck deckInfo;
		public CandidateCardInfo candidateCardInfo;
		public BattleResult battleResult = new BattleResult();
		public List<ReceivedReward> entryRewardList = new List<ReceivedReward>();

		public TwoPickInfo()
		{
		}

		/// <summary>
		/// The battle-win campaign's state (treasure_info), kept by TwoPickInfo.Campaign.cs.
		/// </summary>
		partial void ParseTreasure(JsonData treasureInfo);

		/// <summary>
		/// From a top, entry or recovery answer. Each part is optional; a run exists when the
		/// answer names an entry, a class offer or a deck.
		/// </summary>
		public TwoPickInfo(JsonData data, JsonData headerData)
		{
			if (data == null || !data.IsObject)
			{
				return;
			}
			JsonData value;
			if (data.TryGetValue("candidate_class_ids", out value) || data.TryGetValue("candidate_chaos_ids", out value))
			{
				candidateClassIds = new Entry(data).candidateClassIds;
				isEntry = true;
			}
			if (data.TryGetValue("entry_info", out value) && value != null && value.IsObject)
			{
				entryInfo = new EntryInfo(value);
				isEntry = true;
			}
			if (data.TryGetValue("class_info", out value))
			{
				SetClassInfo(value);
				isEntry = true;
			}
			if (data.TryGetValue("deck_info", out value))
			{
				SetDeckInfo(value);
				isEntry = true;
			}
			if (data.TryGetValue("candidate_card_list", out value))
			{
				SetCandidateCardList(value);
			}
			if (data.TryGetValue("battle_result", out value) && value != null && value.IsObject)
			{
				battleResult = new BattleResult(value);
			}
			if (data.TryGetValue("rewards", out value))
			{
				SetEntryRewardList(value);
			}
			if ((data.TryGetValue("treasure_info", out value) || (headerData != null && headerData.IsObject && headerData.TryGetValue("treasure_info", out value)))
				&& value != null && value.IsObject)
			{
				ParseTreasure(value);
			}
		}

		/// <summary>
		/// The class offer; a chaos offer (with chaos_chara_list) is kept as chaosInfo too, its
		/// picks copied onto classInfo.
		/// </summary>
		public void SetClassInfo(JsonData data)
		{
			classInfo = new CandidateClass(data);
			if (data != null && data.IsObject && data.ContainsKey("chaos_chara_list"))
			{
				chaosInfo = new CandidateChaos(data);
				if (classInfo.selectedClassId == 0)
				{
					classInfo.selectedClassId = chaosInfo.SelectedClassId;
				}
				classInfo.selectedCharacterId = chaosInfo.SelectedCharaId;
				classInfo.SelectedChaosId = chaosInfo.SelectedChaosId;
			}
		}

		public void SetDeckInfo(JsonData data)
		{
			deckInfo = new Deck(data);
		}

		public void SetCandidateCardList(JsonData data)
		{
			candidateCardInfo = data != null && data.IsArray ? new CandidateCardInfo(data) : new CandidateCardInfo();
		}

		/// <summary>
		/// The rewards of a finished or retired run.
		/// </summary>
		public void SetEntryRewardList(JsonData data)
		{
			entryRewardList = new List<ReceivedReward>();
			if (data == null || !data.IsArray)
			{
				return;
			}
			for (int i = 0; i < data.Count; i++)
			{
				entryRewardList.Add(new ReceivedReward(data[i]));
			}
		}

		/// <summary>
		/// Where a run stands: no class picked yet, picking cards, or the deck done.
		/// </summary>
		public PREPARE_STATE GetPrepareState()
		{
			if (classInfo != null && classInfo.selectedClassId == 0)
			{
				return PREPARE_STATE.CLASS_SELECT;
			}
			if (deckInfo != null)
			{
				return deckInfo.isSelectCompleted ? PREPARE_STATE.SETTING_COMPLETED : PREPARE_STATE.CARD_SELECT;
			}
			if (classInfo == null && isEntry)
			{
				return PREPARE_STATE.CLASS_SELECT;
			}
			return PREPARE_STATE.NO_ENTRY;
		}
	}
}
