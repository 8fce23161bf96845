/*
 * Turns a campaign JSON object into the state of the battle-win campaign. Parse first empties the
 * state, then marks the campaign as running and reads the end time, box grade and box counts. It
 * works out a box status from the counts, which an explicit box_status overrides, and it also
 * fills the reward list and the special treasure. SpecialTreasure keeps the special box's counts
 * and its taken flag, which SetGotSpecialTreasureBox changes later.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
    /// <summary>
    /// The battle-win campaign: while it runs, wins fill treasure boxes (up to a maximum); a
    /// special box opens after enough boxes. Read from the treasure_info of the home answer.
    /// </summary>
    public class CampaignBattleWin
    {
        public enum BOX_GRADE
        {
            NONE = 0,
            BRONZE = 1,
            SILVER = 2,
            GOLD = 3,
        }

        public enum eBoxStatus
        {
            NO_GET = 0,
            ACTIVE = 1,
            ALREADY_GET = 2,
        }

        /// <summary>The special box: how many boxes it needs, how many are received, and whether it is taken.</summary>
        public class SpecialTreasure
        {
            public int SpecialTreasureBoxNecessaryNumbers { get; private set; }
            public int ReceivedBoxNumbers { get; private set; }
            public bool IsGotSpecialTreasureBox { get; private set; }

            public SpecialTreasure(JsonData json)
            {
                SpecialTreasureBoxNecessaryNumbers = json["necessary_box_num"].ToInt();
                ReceivedBoxNumbers = json["received_box_num"].ToInt();
                IsGotSpecialTreasureBox = json["is_received"].ToBoolean();
            }

            /// <summary>Enough boxes are received and the special box is still there.</summary>
            public bool IsTreasureBoxReadyToOpen
            {
                // Example: it needs 5 boxes, 5 are received and it is not yet taken, so this is
                // true. After SetGotSpecialTreasureBox(true) it is false.
                get { return !IsGotSpecialTreasureBox && ReceivedBoxNumbers >= SpecialTreasureBoxNecessaryNumbers; }
            }

            public void SetGotSpecialTreasureBox(bool isGot)
            {
                IsGotSpecialTreasureBox = isGot;
            }
        }

        public bool IsInSessionCampaign { get; private set; }
        public long EndUnixTime { get; private set; }
        public BOX_GRADE BoxGrade { get; private set; }
        public eBoxStatus BoxStatus { get; private set; }
        public int GetBoxNum { get; private set; }
        public int MaxBoxNum { get; private set; }
        public List<CampaignRewardInfo> RewardList { get; private set; } = new List<CampaignRewardInfo>();
        public SpecialTreasure SpecialTreasureInfo { get; private set; }

        public bool IsHaveSpecialWinReward
        {
            get { return SpecialTreasureInfo != null; }
        }

        /// <summary>
        /// A missing end_time, box_grade, get_box_num or max_box_num reads as 0 or NONE.
        /// </summary>
        public void Parse(JsonData json)
        {
            // Clearing first keeps rewards from piling up over repeated parses and drops an
            // earlier special treasure.
            Clear();
            IsInSessionCampaign = true;
            // The end_time text goes through DateTime.Parse and then to Unix time. Without the key
            // the end time is 0.
            EndUnixTime = json.ContainsKey("end_time") ? (long)ConvertTime.DateTimeToUnixTime(DateTime.Parse(json["end_time"].ToString())) : 0L;
            BoxGrade = json.ContainsKey("box_grade") ? (BOX_GRADE)json["box_grade"].ToInt() : BOX_GRADE.NONE;
            GetBoxNum = json.ContainsKey("get_box_num") ? json["get_box_num"].ToInt() : 0;
            MaxBoxNum = json.ContainsKey("max_box_num") ? json["max_box_num"].ToInt() : 0;
            // Examples: 0 boxes gives NO_GET, 3 of 3 gives ALREADY_GET and 2 of 3 gives ACTIVE.
            // With a MaxBoxNum of 0, any positive count stays ACTIVE.
            BoxStatus = GetBoxNum <= 0 ? eBoxStatus.NO_GET : (GetBoxNum >= MaxBoxNum && MaxBoxNum > 0 ? eBoxStatus.ALREADY_GET : eBoxStatus.ACTIVE);
            // The server's own status, when sent, replaces the derived one.
            if (json.ContainsKey("box_status"))
            {
                BoxStatus = (eBoxStatus)json["box_status"].ToInt();
            }
            JsonData rewards;
            if (json.TryGetValue("reward_list", out rewards) && rewards.IsArray)
            {
                for (int i = 0; i < rewards.Count; i++)
                {
                    RewardList.Add(new CampaignRewardInfo(rewards[i]));
                }
            }
            JsonData special;
            // A special_treasure_info that is absent or not an object leaves SpecialTreasureInfo
            // null, so IsHaveSpecialWinReward is false.
            if (json.TryGetValue("special_treasure_info", out special) && special != null && special.IsObject)
            {
                SpecialTreasureInfo = new SpecialTreasure(special);
            }
        }

        public void Clear()
        {
            IsInSessionCampaign = false;
            EndUnixTime = 0;
            BoxGrade = BOX_GRADE.NONE;
            BoxStatus = eBoxStatus.NO_GET;
            GetBoxNum = 0;
            MaxBoxNum = 0;
            RewardList.Clear();
            SpecialTreasureInfo = null;
        }

        /// <summary>The campaign's end time has come: it stops showing.</summary>
        public void OnFinishCanpaignTime()
        {
            // Only the running flag drops. Counts and rewards stay until the next Parse or Clear.
            IsInSessionCampaign = false;
        }
    }
}
