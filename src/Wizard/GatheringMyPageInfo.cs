using System;
using LitJson;

namespace Wizard
{
    /// <summary>
    /// The gathering the player has joined, as the home answer tells it (gathering_info): whether
    /// decks may still be entered, whether its battles are under way or over, and whether a match
    /// has been made for the player.
    /// </summary>
    public class GatheringMyPageInfo
    {
        //! 交流会に参加しているか.
        public bool IsEntry { get; private set; }

        //! デッキ登録期間中か.
        public bool IsDeckEntry { get; private set; }

        //! デッキ登録の締め切り (local time text).
        public string DeckEntryFinishTime { get; private set; }

        //! 対戦が始まっているか.
        public bool IsOpening { get; private set; }

        //! 対戦の終了時刻 (local time text).
        public string FinishTime { get; private set; }

        //! 対戦が終わったか.
        public bool IsBattleFinish { get; private set; }

        //! 対戦相手が決まった知らせがあるか (cleared when the gathering screen opens).
        public bool IsMatchingNotification { get; set; }

        //! 交流会に参加していない.
        public GatheringMyPageInfo()
        {
            DeckEntryFinishTime = string.Empty;
            FinishTime = string.Empty;
        }

        /// <summary>
        /// Reads gathering_info; the entry, start and end times are server times compared with
        /// serverTime (unix seconds).
        /// </summary>
        public GatheringMyPageInfo(JsonData json, double serverTime) : this()
        {
            IsEntry = json.GetValueOrDefault("is_entry", 0) != 0;

            JsonData value;
            if (json.TryGetValue("deck_entry_end_time", out value) && value != null)
            {
                DateTime deckEntryEnd = DateTime.Parse(value.ToString());
                DeckEntryFinishTime = ConvertTime.ToLocal(deckEntryEnd, ConvertTime.FORMAT.TIME_DATE_LONG);
                IsDeckEntry = serverTime < ConvertTime.DateTimeToUnixTime(deckEntryEnd);
            }
            if (json.TryGetValue("battle_end_time", out value) && value != null)
            {
                FinishTime = ConvertTime.ToLocal(DateTime.Parse(value.ToString()), ConvertTime.FORMAT.TIME_DATE_LONG);
            }
            IsBattleFinish = json.GetValueOrDefault("is_battle_finished", 0) != 0;
            if (json.TryGetValue("battle_begin_time", out value) && value != null)
            {
                IsOpening = !IsBattleFinish && serverTime >= ConvertTime.DateTimeToUnixTime(DateTime.Parse(value.ToString()));
            }
            if (json.TryGetValue("matching_established_message", out value) && value != null)
            {
                IsMatchingNotification = !string.IsNullOrEmpty(value.ToString());
            }
        }
    }
}
