/*
 * Builds the lobby state for an arena competition entry from a server JSON response: limits,
 * win/loss record, entered decks, reward flag, finish-dialog type and 2Pick draft progress. The
 * constructor reads everything once. It also stores the competition info in the shared
 * Data.ArenaData cache, and the deck loop reads that cache back, so the cache assignment has to
 * happen first. The computed properties derive battle eligibility, permanent-entry status and the
 * next battle number from the stored counters. Competition2PickData decides where a reconnecting
 * player resumes the draft.
 */
using System;
using System.Collections.Generic;
using System.Linq;
// using MasterData;  (no such namespace; nothing here used it)
using Wizard.Scripts.Network.Data;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using Wizard.Scripts.Network.Data.TaskData.Arena;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;

namespace Wizard
{
    public class CompetitionLobbyData
    {
        /// <summary> 無料配布終了時のダイアログ </summary>
        public enum FreebieFinishDialog
        {
            /// <summary> 表示しない </summary>
            NotShow,
            /// <summary> 勝利 </summary>
            Victory,
            /// <summary> 敗北 </summary>
            Lose,
            /// <summary>
            /// Both names carry the value 0, so a server value of 0 compares equal to either of
            /// them.
            /// </summary>
            None = NotShow, // another name callers use
        }

        /// <summary> 大会の情報 </summary>
        public ArenaCompetition CompetitionInfo { get; private set; }

        /// <summary> 最大勝利数 </summary>
        public int MaxWinCount { get; private set; }

        /// <summary> 最大敗北数 </summary>
        public int MaxLoseCount { get; private set; }

        /// <summary> 勝利数 </summary>
        public int WinCount { get; private set; }

        /// <summary> 敗北数 </summary>
        public int LoseCount { get; private set; }

        /// <summary> デッキ情報 </summary>
        public DeckData DeckData { get; private set; }

        /// <summary> フォーマット </summary>
        public Format Format { get; private set; }

        /// <summary> 無料配布終了ダイアログ </summary>
        public FreebieFinishDialog FreebieFinishDialogType { get; private set; }
        /// <summary> 過去最高勝利数 </summary>
        public int BestWinCount { get { return CompetitionInfo.BestWinCount; } }

        /// <summary> 残り参加回数 </summary>
        public int ChallangeCount { get { return CompetitionInfo.RestChallangeCount; } }

        /// <summary> バトル挑戦可能かどうか  </summary>
        public bool IsEnableBattle
        {
            get
            {
                // 勝利数、敗北数が上限に達していないか
                if (WinCount >= MaxWinCount || LoseCount >= MaxLoseCount)
                {
                    return false;
                }
            
                return true;
            }
        }

        /// <summary> 常時参加可能かどうか </summary>
        public bool IsEnablePermanentEntry
        {
            get
            {
                // 有料参加の場合は常時参加が無い
                if (CompetitionInfo.CostType == ArenaCompetition.EntryCostType.EntryWithCost)
                {
                    return false;
                }

                // 常時参加フラグが立っているか
                return CompetitionInfo.FreebieStatus == ArenaCompetition.FreebieStatusType.CanPermanentEntry;
            }
        }

        public bool IsBeforePermanentEntry
        {
            get
            {
                // 有料参加の場合は常時参加が無い
                if (CompetitionInfo.CostType == ArenaCompetition.EntryCostType.EntryWithCost)
                {
                    return false;
                }

                // Relies on the declared order of FreebieStatusType: any status whose underlying
                // value is below CanPermanentEntry counts as before permanent entry.
                return CompetitionInfo.FreebieStatus < ArenaCompetition.FreebieStatusType.CanPermanentEntry;
            }
        }

        /// <summary> 1勝でも報酬がもらえるか </summary>
        public bool HaveAnyReward { get; private set; }

        /// <summary> 優勝済みか </summary>
        public bool IsTournamentWin
        {
            // Uses >= so the flag still holds if the server reports more wins than the maximum.
            get { return WinCount >= MaxWinCount; }
        }

        /// <summary> 次の対戦回数 </summary>
        public int NextBattleCount
        {
            get
            {
                // Adds one to the battles already played; for example, 2 wins and 1 loss give
                // battle 4.
                return WinCount + LoseCount + 1;
            }
        }

        /// <summary>2Pick 大会データCompetition2PickDataを格納する</summary>
        public Competition2PickData TwopickData { get; set; }

        /// <summary>
        /// Keyed by deck_no and filled only when MaxDeckNo is above 1; it is created up front so
        /// FirstDeck and callers never see null.
        /// </summary>
        public Dictionary<int, DeckData> DeckDataDic { get; private set; } = new Dictionary<int, DeckData>();

        /// <summary> 出場中のデッキID </summary>
        public int CurrentDeckSelectedId { get; private set; }
        /// <summary> 最大デッキ数  </summary>
        public int MaxDeckNo { get; private set; }
        /// <summary> 最大デッキ数が1より大きいか  </summary>
        public bool IsSelectDecks { get { return this.MaxDeckNo > 1; } }
        /// <summary>
        /// A single loaded deck takes precedence; otherwise the first dictionary entry is returned,
        /// in Dictionary enumeration order rather than sorted by deck_no. Returns null when no deck
        /// was parsed.
        /// </summary>
        public DeckData FirstDeck
        {
            get
            {
                if (this.DeckData != null)
                {
                    return this.DeckData;
                }
                else if (this.DeckDataDic != null && 0 < this.DeckDataDic.Count)
                {
                    return this.DeckDataDic.First().Value;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary> 大会情報の初期化を行います </summary>
        public CompetitionLobbyData(LitJson.JsonData json, ArenaCompetition info)
        {
            this.CompetitionInfo = info;
            // 大会情報は他のクラスでも必要になるためDataでキャッシュしておきます
            Data.ArenaData.CompetitionData = info;

            this.MaxWinCount = json["max_win_count"].ToInt();
            this.MaxLoseCount = json["max_lose_count"].ToInt();

            // デッキ情報の初期化
            var entryJson = json["entry_info"];
            int entryId = entryJson["id"].ToInt();
            var competitionJson = json["competition_info"];
            // MaxDeckNo has to be set before IsSelectDecks is checked below.
            this.MaxDeckNo = competitionJson["max_deck_no"].ToInt();
            this.CurrentDeckSelectedId = entryJson["current_deck_no"].ToInt();
            this.Format = Data.ParseApiFormat(competitionJson["deck_format"].ToInt());
            // user_deck is optional and is also skipped when its string form is empty; in that
            // case no deck is loaded and FirstDeck returns null.
            if (json.TryGetValue("user_deck", out var deckJson) && !string.IsNullOrEmpty(deckJson.ToString()))
            {
                // この大会に出場意思があるデッキ: deck_no -> deck
                if (this.IsSelectDecks)
                {
                    // Each element is one deck: entry_id becomes the deck ID and deck_no becomes
                    // the key, both defaulting to 0. Two elements with the same deck_no make Add
                    // throw.
                    foreach (LitJson.JsonData v in deckJson)
                    {
                        var deck = new DeckData(Data.ArenaData.CompetitionData.DeckFormat, DeckAttributeType.Invalid);
                        deck.Initialize(v);
                        deck.SetDeckID(v.GetValueOrDefault("entry_id", 0));
                        int deck_no = v.GetValueOrDefault("deck_no", 0);
                        this.DeckDataDic.Add(deck_no, deck);
                    }
                }
                else if (deckJson.IsArray)
                {
                    // Only the first array element is used, and the deck ID comes from the entry
                    // id. When user_deck is not an array, no deck is created.
                    this.DeckData = new DeckData(this.Format, DeckAttributeType.Invalid);
                    this.DeckData.Initialize(deckJson[0]);
                    this.DeckData.SetDeckID(entryId);
                }
            }

            var resultJson = json["battle_results"];
            // Counts missing from battle_results default to 0.
            WinCount = resultJson.GetValueOrDefault("win_count", 0);
            LoseCount = resultJson.GetValueOrDefault("lose_count", 0);

            this.HaveAnyReward = json["has_win_reward"].ToBoolean();
            // The integer is cast without a range check, so a value outside the enum stays as a
            // raw number.
            this.FreebieFinishDialogType = (FreebieFinishDialog)json["freebie_finish_dialog_type"].ToInt();

            // 2pick
            int leaderSkinId = 0;
            // Depends on the deck parsing above, because FirstDeck decides the key. If the key is
            // absent, leaderSkinId stays 0, and Competition2PickData then keeps the skin from
            // deck_info.
            string jsonKey = FirstDeck != null ? "leader_skin_id_2" : "leader_skin_id_1";
            if (entryJson.TryGetValue(jsonKey, out var leaderSkinIdValue))
            {
                leaderSkinId = leaderSkinIdValue.ToInt();
            }
            // The 2Pick state is read from competition_info, not from entry_info.
            this.TwopickData = new Competition2PickData(competitionJson, leaderSkinId);
        }
    }

    public class Competition2PickData
    {
        public CandidateClass ClassInfo;                        // クラス選択情報
        public CandidateCardInfo CandidateCardInfo;             // クラスから提示される候補カードたち
        public Deck DeckInfo;                                   // 自分のデッキに入ってるカードと、選択中の選択肢カード

        public Competition2PickData(LitJson.JsonData json, int leaderSkinId = 0)
        {
            // Each section is optional; an absent section leaves its field null, and
            // GetPrepareState relies on that.
            if (json.Keys.Contains("class_info"))
            {
                ClassInfo = new CandidateClass(json["class_info"]);
            }
            if (json.Keys.Contains("deck_info"))
            {
                DeckInfo = new Deck(json["deck_info"]);

                // サーバがスキンIDを差し替えているので、Entryから取得したスキンIDを優先して格納する
                if (0 != leaderSkinId)
                {
                    this.DeckInfo.skinId = leaderSkinId;
                }
            }
            if (json.Keys.Contains("candidate_card_list"))
            {
                CandidateCardInfo = new CandidateCardInfo(json["candidate_card_list"]);
            }
        }

        // 大会中に再接続してきた場合の、対戦準備状態を取得する
        public TwoPickInfo.PREPARE_STATE GetPrepareState()
        {
            // クラスが未選択ならクラス選択から再開する
            if (null != ClassInfo && 0 == ClassInfo.selectedClassId)
            {
                // ClassInfo is present but no class is chosen (id 0). When ClassInfo has a chosen
                // class and DeckInfo is null, control falls through to NO_ENTRY.
                return TwoPickInfo.PREPARE_STATE.CLASS_SELECT;
            }
            else if (null != DeckInfo)
            {
                if (DeckInfo.isSelectCompleted)
                {
                    // カード選択が完了している
                    return TwoPickInfo.PREPARE_STATE.SETTING_COMPLETED;
                }
                else
                {
                    // カード選択の途中から再開する
                    return TwoPickInfo.PREPARE_STATE.CARD_SELECT;
                }
            }

            return TwoPickInfo.PREPARE_STATE.NO_ENTRY;
        }
    }
}
