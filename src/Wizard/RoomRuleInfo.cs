using System.Collections.Generic;
using LitJson;

namespace Wizard
{
    /// <summary>
    /// The rules a private room may be opened with now (room_type_in_session of the home and
    /// recovery answers): the deck formats and two pick formats on offer, the end of those offered
    /// only for a while, the chaos number and the two pick format of the running challenge.
    /// </summary>
    public class RoomRuleInfo
    {
        public List<Format> NormalRuleFormatList { get; private set; }

        public List<TwoPickFormat> TwoPickRuleFormatList { get; private set; }

        //! 期間限定の2Pick形式 (those with an end time).
        public List<TwoPickFormat> SpecialTwoPickRuleFormatList { get; private set; }

        //! 期間限定の形式の終了時刻 (local time text).
        public Dictionary<Format, string> NormalRuleFormatEndTime { get; private set; }

        public Dictionary<TwoPickFormat, string> TwoPickRuleFormatEndTime { get; private set; }

        //! カオスの組み合わせ数.
        public int RoomChaosNum { get; private set; }

        //! チャレンジ中の2Pick形式.
        public TwoPickFormat ChallengePickFormat { get; private set; }

        //! ルールの知らせが無い (nothing is on offer).
        public RoomRuleInfo()
        {
            NormalRuleFormatList = new List<Format>();
            TwoPickRuleFormatList = new List<TwoPickFormat>();
            SpecialTwoPickRuleFormatList = new List<TwoPickFormat>();
            NormalRuleFormatEndTime = new Dictionary<Format, string>();
            TwoPickRuleFormatEndTime = new Dictionary<TwoPickFormat, string>();
            ChallengePickFormat = TwoPickFormat.Normal;
        }

        /// <summary>
        /// Reads data.room_type_in_session: format_list [{format, end_time?}], two_pick_format_list
        /// [{two_pick_format, end_time?}], chaos_num and challenge_two_pick_format.
        /// </summary>
        public RoomRuleInfo(JsonData data) : this()
        {
            JsonData rule;
            if (!data.TryGetValue("room_type_in_session", out rule) || rule == null || !rule.IsObject)
            {
                return;
            }
            JsonData list;
            if (rule.TryGetValue("format_list", out list) && list != null && list.IsArray)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    Format format = (Format)list[i]["format"].ToInt();
                    NormalRuleFormatList.Add(format);
                    string endTime = ReadEndTime(list[i]);
                    if (endTime != null)
                    {
                        NormalRuleFormatEndTime[format] = endTime;
                    }
                }
            }
            if (rule.TryGetValue("two_pick_format_list", out list) && list != null && list.IsArray)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    TwoPickFormat format = (TwoPickFormat)list[i]["two_pick_format"].ToInt();
                    TwoPickRuleFormatList.Add(format);
                    string endTime = ReadEndTime(list[i]);
                    if (endTime != null)
                    {
                        SpecialTwoPickRuleFormatList.Add(format);
                        TwoPickRuleFormatEndTime[format] = endTime;
                    }
                }
            }
            RoomChaosNum = rule.GetValueOrDefault("chaos_num", 0);
            ChallengePickFormat = (TwoPickFormat)rule.GetValueOrDefault("challenge_two_pick_format", (int)TwoPickFormat.Normal);
        }

        private static string ReadEndTime(JsonData item)
        {
            JsonData endTime;
            if (!item.TryGetValue("end_time", out endTime) || endTime == null)
            {
                return null;
            }
            return ConvertTime.ToLocal(endTime.ToString(), ConvertTime.FORMAT.TIME_DATE_LONG);
        }
    }
}
