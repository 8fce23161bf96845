/*
 * Holds one grand prix's settings and the player's standing in it, filled by Parse from a JSON
 * object. Each scalar key that is missing keeps its current value, so several partial answers can
 * be merged into one instance, but a list key that is present replaces its whole list. Round ids
 * map to stages and A/B groups in GetStageNoFromRoundId and GetGroupText, and StageNo,
 * FocusStageNo and GetRoundNumber are built on them. Parse also records the server time and
 * realtimeSinceStartup next to the round end, so the server's current time can be worked out later
 * without a new request.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Wizard;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;

/// <summary>
/// グランプリ (コロシアム) の開催情報と自分の参加状況: ルールとフォーマット、ラウンド (予選→決勝、A/B グループ)、
/// 対戦数と戦績、敗退回避 (リトライ)、参加デッキ、2Pick ルールのときの候補とデッキ、報酬。
/// マイページの arena_info.colosseum (と各コロシアム通信) の応答から作る。
/// </summary>
public class ArenaColosseum : ArenaEntryDataBase
{
	/// <summary>ルール (応答の rule)</summary>
	public enum eRule
	{
		/// <summary>
		/// The numbers are the ids read from rule. An unknown id is cast as it is, without a check.
		/// </summary>
		RotationBo1 = 0,
		UnlimitedBo1 = 1,
		TwoPick = 2,
		HOF = 3,
		TwoPickChaos = 4,
		WindFall = 5,
		Avatar = 6,
		Crossover = 7,
		MyRotation = 8,
	}

	/// <summary>
	/// ラウンド (応答の round_id)。1 から始まり、詳細 (DetailData) はラウンド - 1 で引く。
	/// Lose は敗退、Undecided は次のラウンドが未確定。
	/// </summary>
	public enum eRound
	{
		/// <summary>
		/// FocusStageNo relies on Lose and Undecided lying below every real round when it tests
		/// Round &gt; Undecided.
		/// </summary>
		Lose = -1,
		Undecided = 0,
		Round1 = 1,
		Round2A = 2,
		Round2B = 3,
		FinalA = 4,
		FinalB = 5,
	}

	/// <summary>ステージ (予選1, 予選2, 決勝)</summary>
	public enum eStageNo
	{
		/// <summary>
		/// These values are exactly what GetRoundNumber returns.
		/// </summary>
		Stage1 = 1,
		Stage2 = 2,
		FinalStage = 3,
	}

	/// <summary>参加登録の進み具合 (2Pick はクラス選択→カード選択→完了)</summary>
	public enum eEntryStatus
	{
		/// <summary>
		/// Read from entry_status. A missing value leaves 0, which matches no member.
		/// </summary>
		TwoPickClassSelect = 1,
		TwoPickCardSelect = 2,
		SetUpComplete = 3,
	}

	/// <summary>バトル結果の後に出す演出</summary>
	public enum eResultEffect
	{
		None = 0,
		GroupA = 1,
		Final = 2,
	}

	/// <summary>
	/// グループ1つ分の詳細 (詳細ダイアログ): そのラウンドの期間、グループ名、対戦数、参加 (リトライ) 回数、突破数
	/// </summary>
	public class Detail
	{
		public string RoundTimeStartText = string.Empty;
		public string RoundTimeEndText = string.Empty;
		public string GroupName = string.Empty;
		public int MaxBattleNum;
		public int MaxEntryNum;
		public int BreakThroughNum;

		public Detail()
		{
		}

		/// <summary>
		/// Missing keys fall back to empty text or zero, not to any earlier value as in Parse.
		/// </summary>
		public Detail(JsonData data)
		{
			RoundTimeStartText = data.GetValueOrDefault("round_start_time_text", string.Empty);
			RoundTimeEndText = data.GetValueOrDefault("round_end_time_text", string.Empty);
			GroupName = data.GetValueOrDefault("group_name", string.Empty);
			MaxBattleNum = data.GetValueOrDefault("max_battle_num", 0);
			MaxEntryNum = data.GetValueOrDefault("max_entry_num", 0);
			BreakThroughNum = data.GetValueOrDefault("break_through_num", 0);
		}
	}

	/// <summary>2Pick ルールの今の候補 (クラス、カオス、カード) と組んだデッキ</summary>
	public class ColosseumTwoPickData
	{
		public CandidateClass CandidateClass = new CandidateClass();
		public CandidateChaos CandidateChaos = new CandidateChaos();
		public CandidateCardInfo CandidateCard = new CandidateCardInfo();
		public Deck DeckData = new Deck();

		/// <summary>
		/// A fresh instance starts with a deck of zero card ids.
		/// </summary>
		public ColosseumTwoPickData()
		{
			DeckData.cardIds = new int[0];
		}

		/// <summary>
		/// this() runs first, so each part that is missing or not an object keeps its empty
		/// default.
		/// </summary>
		public ColosseumTwoPickData(JsonData data) : this()
		{
			JsonData value;
			if (data.TryGetValue("candidate_class", out value) && value != null && value.IsObject)
			{
				CandidateClass = new CandidateClass(value);
			}
			if (data.TryGetValue("candidate_chaos", out value) && value != null && value.IsObject)
			{
				CandidateChaos = new CandidateChaos(value);
			}
			if (data.TryGetValue("candidate_card", out value) && value != null && value.IsObject)
			{
				CandidateCard = new CandidateCardInfo(value);
			}
			if (data.TryGetValue("deck", out value) && value != null && value.IsObject)
			{
				DeckData = new Deck(value);
			}
		}
	}

	public int ColosseumId { get; private set; }
	/// <summary>
	/// These defaults stand until Parse sees the matching key.
	/// </summary>
	public string Name { get; private set; } = string.Empty;
	public string AnnounceNo { get; private set; } = string.Empty;
	public eRule Rule { get; private set; }
	public Format DeckFormat { get; private set; } = Format.Rotation;
	public string ColorCodeId { get; private set; } = "0";
	public string ColosseumTimeText { get; private set; } = string.Empty;
	public string NowRoundTimeText { get; private set; } = string.Empty;
	public string CardPool { get; private set; } = string.Empty;
	public bool NeedsFirstTips { get; private set; }
	/// <summary>
	/// Read from chaos_tips_id.
	/// </summary>
	public int ChaoseTipsId { get; private set; }

	/// <summary>
	/// These have public setters, so other code may change them between parses. Parse sets
	/// IsColosseumPeriod to true for any object it reads.
	/// </summary>
	public bool IsColosseumPeriod { get; set; }
	public bool IsRoundPeriod { get; set; }
	public bool IsFreeEntry { get; set; }
	public bool IsRankMatching { get; set; }
	public bool IsDeckEntry { get; set; }
	public bool IsDeckDeleted { get; set; }
	public eEntryStatus EntryStatus { get; set; }
	public eRound Round { get; set; }
	/// <summary>
	/// Read from strategy_pick_num.
	/// </summary>
	public int ChaosNum { get; set; }

	public eRound NextRound { get; private set; }
	public eResultEffect ResultEffect { get; private set; }
	public int BattleMax { get; private set; }
	public int WinBattleNum { get; private set; }
	public int ClearWinNum { get; private set; }
	public List<bool> BattleResultList { get; private set; } = new List<bool>();
	public List<int> BoxGradeList { get; private set; } = new List<int>();
	public int FinalRoundEliminateCount { get; private set; }
	public bool IsRetire { get; private set; }
	public bool IsFinish { get; private set; }
	public bool IsClear { get; private set; }
	public bool IsRetry { get; private set; }
	public int RetryRemainingNum { get; private set; }
	public bool IsLastDay { get; private set; }
	public bool IsFinalRoundTry { get; private set; }

	public int DeckEntryId { get; private set; }
	public List<DeckData> DeckList { get; private set; } = new List<DeckData>();
	public int DeckMaxNumber { get; private set; }
	public bool CanUseNonPossessionCard { get; private set; }
	public List<ReceivedReward> RewardList { get; private set; } = new List<ReceivedReward>();
	public List<Detail> DetailData { get; private set; } = new List<Detail>();
	public ColosseumTwoPickData TwoPickData { get; private set; } = new ColosseumTwoPickData();

	/// <summary>
	/// 今のラウンドの終わり (unix 秒) と、それを読んだときのサーバー時刻・端末の経過時間:
	/// サーバーの今 = RemainingServerUnixTime + (realtimeSinceStartup - RemainingSinceTime)
	/// </summary>
	public double RemainingUnixTime { get; private set; }
	public double RemainingServerUnixTime { get; private set; }
	/// <summary>
	/// Example: if Parse ran with server time 1000 and 30 seconds of realtime have passed since,
	/// the server now reads 1030, and a RemainingUnixTime of 1100 leaves 70 seconds.
	/// </summary>
	public float RemainingSinceTime { get; private set; }

	public ArenaColosseum()
	{
	}

	/// <summary>
	/// Parse applies over the property defaults.
	/// </summary>
	public ArenaColosseum(JsonData data)
	{
		Parse(data);
	}

	/// <summary>
	/// 応答のコロシアム情報を読む (書かれていない項目は今の値のまま)
	/// </summary>
	public void Parse(JsonData data)
	{
		// A null or non-object value changes nothing, including the time stamps.
		if (data == null || !data.IsObject)
		{
			return;
		}
		IsColosseumPeriod = true;
		ColosseumId = data.GetValueOrDefault("colosseum_id", ColosseumId);
		Name = data.GetValueOrDefault("name", Name);
		AnnounceNo = data.GetValueOrDefault("announce_no", AnnounceNo);
		// The cast is unchecked, so an unknown rule id becomes an unnamed eRule value.
		Rule = (eRule)data.GetValueOrDefault("rule", (int)Rule);
		// The current format is converted to its API form to serve as the default and then parsed
		// back, so a missing deck_format keeps DeckFormat as it is.
		DeckFormat = Data.ParseApiFormat(data.GetValueOrDefault("deck_format", Data.FormatConvertApi(DeckFormat)));
		ColorCodeId = data.GetValueOrDefault("color_code_id", ColorCodeId);
		ColosseumTimeText = data.GetValueOrDefault("colosseum_time_text", ColosseumTimeText);
		NowRoundTimeText = data.GetValueOrDefault("now_round_time_text", NowRoundTimeText);
		CardPool = data.GetValueOrDefault("card_pool", CardPool);
		NeedsFirstTips = data.GetValueOrDefault("needs_first_tips", NeedsFirstTips);
		ChaoseTipsId = data.GetValueOrDefault("chaos_tips_id", ChaoseTipsId);
		ChaosNum = data.GetValueOrDefault("strategy_pick_num", ChaosNum);

		// The base class's fields are updated the same way, keeping their value when the key is
		// missing.
		isJoin = data.GetValueOrDefault("is_join", isJoin);
		crystalCost = data.GetValueOrDefault("crystal_cost", crystalCost);
		rupyCost = data.GetValueOrDefault("rupy_cost", rupyCost);
		ticketCost = data.GetValueOrDefault("ticket_cost", ticketCost);
		IsFreeEntry = data.GetValueOrDefault("is_free_entry", IsFreeEntry);
		IsRoundPeriod = data.GetValueOrDefault("is_round_period", IsRoundPeriod);
		IsDeckEntry = data.GetValueOrDefault("is_deck_entry", IsDeckEntry);
		IsDeckDeleted = data.GetValueOrDefault("is_deck_deleted", IsDeckDeleted);
		EntryStatus = (eEntryStatus)data.GetValueOrDefault("entry_status", (int)EntryStatus);
		Round = (eRound)data.GetValueOrDefault("round_id", (int)Round);
		NextRound = (eRound)data.GetValueOrDefault("next_round_id", (int)NextRound);
		ResultEffect = (eResultEffect)data.GetValueOrDefault("result_effect", (int)ResultEffect);

		BattleMax = data.GetValueOrDefault("max_battle_count", BattleMax);
		WinBattleNum = data.GetValueOrDefault("win_count", WinBattleNum);
		ClearWinNum = data.GetValueOrDefault("clear_win_count", ClearWinNum);
		FinalRoundEliminateCount = data.GetValueOrDefault("final_round_eliminate_count", FinalRoundEliminateCount);
		IsRetire = data.GetValueOrDefault("is_retire", IsRetire);
		IsFinish = data.GetValueOrDefault("is_finish", IsFinish);
		IsClear = data.GetValueOrDefault("is_clear", IsClear);
		IsRetry = data.GetValueOrDefault("is_retry", IsRetry);
		RetryRemainingNum = data.GetValueOrDefault("retry_remaining_num", RetryRemainingNum);
		IsLastDay = data.GetValueOrDefault("is_last_day", IsLastDay);
		IsFinalRoundTry = data.GetValueOrDefault("is_final_round_try", IsFinalRoundTry);
		DeckEntryId = data.GetValueOrDefault("deck_entry_id", DeckEntryId);
		DeckMaxNumber = data.GetValueOrDefault("deck_max_number", DeckMaxNumber);
		CanUseNonPossessionCard = data.GetValueOrDefault("can_use_non_possession_card", CanUseNonPossessionCard);

		JsonData value;
		// An empty array clears the list. A missing or non-array value keeps the old list.
		if (data.TryGetValue("battle_result_list", out value) && value != null && value.IsArray)
		{
			BattleResultList = new List<bool>();
			for (int i = 0; i < value.Count; i++)
			{
				// Any non-zero number counts as true, so [1, 0, 1] becomes true, false, true.
				BattleResultList.Add(value[i].ToInt() != 0);
			}
		}
		if (data.TryGetValue("box_grade_list", out value) && value != null && value.IsArray)
		{
			BoxGradeList = new List<int>();
			for (int i = 0; i < value.Count; i++)
			{
				BoxGradeList.Add(value[i].ToInt());
			}
		}
		if (data.TryGetValue("reward_list", out value) && value != null && value.IsArray)
		{
			RewardList = new List<ReceivedReward>();
			for (int i = 0; i < value.Count; i++)
			{
				RewardList.Add(new ReceivedReward(value[i]));
			}
		}
		if (data.TryGetValue("detail_list", out value) && value != null && value.IsArray)
		{
			DetailData = new List<Detail>();
			for (int i = 0; i < value.Count; i++)
			{
				DetailData.Add(new Detail(value[i]));
			}
		}
		if (data.TryGetValue("deck_list", out value) && value != null && value.IsArray)
		{
			DeckList = new List<DeckData>();
			for (int i = 0; i < value.Count; i++)
			{
				// Each deck uses DeckFormat as already updated earlier in this same call, so
				// deck_format must be read before deck_list.
				DeckData deck = new DeckData(DeckFormat);
				deck.Initialize(value[i]);
				DeckList.Add(deck);
			}
		}
		if (data.TryGetValue("two_pick", out value) && value != null && value.IsObject)
		{
			// The whole 2Pick state is replaced, never merged.
			TwoPickData = new ColosseumTwoPickData(value);
		}
		// The stamps below are refreshed on every parse of an object, even without
		// round_end_unix_time, so elapsed time is counted from this call.
		RemainingUnixTime = data.GetValueOrDefault("round_end_unix_time", RemainingUnixTime);
		RemainingServerUnixTime = BaseTask.ServerTime;
		RemainingSinceTime = Time.realtimeSinceStartup;
	}

	/// <summary>2Pick (通常/カオス) のルールか</summary>
	public bool IsTwoPickRule
	{
		get { return Rule == eRule.TwoPick || Rule == eRule.TwoPickChaos; }
	}

	/// <summary>通常の 2Pick か (カオスでない)</summary>
	public bool IsNormalTwoPick
	{
		get { return Rule == eRule.TwoPick; }
	}

	/// <summary>デッキを専用の一覧から選ぶルール (殿堂、風の恵み)</summary>
	public bool IsSpecialDeckSelectRule
	{
		get { return Rule == eRule.HOF || Rule == eRule.WindFall; }
	}

	/// <summary>デッキの上限枚数がフォーマットの標準と違うか</summary>
	public bool IsDeckMaxNumberChange
	{
		// Example: 0 means no limit was given, so false. A value equal to DECK_CARD_NUM is also
		// false. Any other positive value is true.
		get { return DeckMaxNumber > 0 && DeckMaxNumber != DeckData.DECK_CARD_NUM; }
	}

	public eStageNo StageNo
	{
		get { return GetStageNoFromRoundId(Round); }
	}

	/// <summary>詳細ダイアログで強調するステージ (今のラウンド、敗退・未確定なら次に進むラウンドのもの)</summary>
	public eStageNo FocusStageNo
	{
		// Example: Round Lose with NextRound Round2B gives Stage2, while Round FinalA gives
		// FinalStage.
		get { return Round > eRound.Undecided ? StageNo : GetStageNoFromRoundId(NextRound); }
	}

	public bool IsFinalRound()
	{
		return Round == eRound.FinalA || Round == eRound.FinalB;
	}

	public eStageNo GetStageNoFromRoundId(eRound round)
	{
		// Lose, Undecided, Round1 and any unknown id all fall to Stage1.
		switch (round)
		{
			case eRound.Round2A:
			case eRound.Round2B:
				return eStageNo.Stage2;
			case eRound.FinalA:
			case eRound.FinalB:
				return eStageNo.FinalStage;
			default:
				return eStageNo.Stage1;
		}
	}

	/// <summary>ラウンドの番号 (予選1 → 1、予選2 → 2、決勝 → 3)</summary>
	public int GetRoundNumber(eRound round)
	{
		// Example: FinalB maps to FinalStage, which is 3.
		return (int)GetStageNoFromRoundId(round);
	}

	/// <summary>ラウンドのグループ名 (A/B)。グループに分かれないラウンドは空</summary>
	public string GetGroupText(eRound round)
	{
		switch (round)
		{
			case eRound.Round2A:
			case eRound.FinalA:
				return "A";
			case eRound.Round2B:
			case eRound.FinalB:
				return "B";
			default:
				return string.Empty;
		}
	}

	/// <summary>詳細ダイアログを開く (prefab の ColosseumDetail が中身を書く)</summary>
	public DialogBase CreateDetailDialog(GameObject prefab)
	{
		// The prefab is placed in the dialog before Init gets the dialog. A prefab without
		// ColosseumDetail is still shown, only Init is skipped.
		DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
		GameObject detailObject = Object.Instantiate(prefab);
		ColosseumDetail detail = detailObject.GetComponent<ColosseumDetail>();
		dialog.SetObj(detailObject);
		if (detail != null)
		{
			detail.Init(dialog);
		}
		return dialog;
	}
}
