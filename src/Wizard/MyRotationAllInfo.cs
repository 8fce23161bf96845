/*
 * Holds the rotation periods from a server reply, kept both in arrival order and by id, along with
 * three schedule windows. Each call to Parse replaces the periods. The schedule windows and the
 * time snapshot change only when the reply carries "schedules". Each period check estimates the
 * current server time as the server time at receipt plus the real seconds elapsed since then, so
 * the checks keep working between replies.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// Every "my rotation" period the server offers, and whether the format's free matches,
    /// gatherings and deck copying are open now (server time carried on by the local clock).
    /// </summary>
    public class MyRotationAllInfo
    {
        /// <summary>
        /// Lookup by rotation id for Get. A later period with the same id replaces the earlier one
        /// here, while the list keeps both.
        /// </summary>
        private readonly Dictionary<string, MyRotationInfo> _infoDictionary = new Dictionary<string, MyRotationInfo>();
        /// <summary>
        /// Once true it stays true: Parse only ORs new results into it, so a later reply without
        /// schedule keys does not turn it off.
        /// </summary>
        private bool _isScheduleExist;
        /// <summary>
        /// Time.realtimeSinceStartup at receipt, paired with _receiveServerUnixTime to carry the
        /// server clock forward.
        /// </summary>
        private float _receiveSinceTime;
        private double _receiveServerUnixTime;

        public List<MyRotationInfo> MyRotationInfoList { get; } = new List<MyRotationInfo>();
        public AvatarBattleAllInfo.PeriodData FreeMatchPeriod = new AvatarBattleAllInfo.PeriodData();
        public AvatarBattleAllInfo.PeriodData GatheringPeriod = new AvatarBattleAllInfo.PeriodData();
        public AvatarBattleAllInfo.PeriodData CopyDeckIntroductionPeriod = new AvatarBattleAllInfo.PeriodData();

        /// <summary>The format is offered at all: the server sent periods.</summary>
        public bool IsMyRotationEnable
        {
            get { return MyRotationInfoList.Count > 0; }
        }

        public bool IsWithinFreeMatchPeriod
        {
            get { return IsWithinPeriod(FreeMatchPeriod); }
        }

        public bool IsWithinGatheringPeriod
        {
            get { return IsWithinPeriod(GatheringPeriod); }
        }

        public bool IsWithinCopyDeckIntroductionPeriod
        {
            get { return IsWithinPeriod(CopyDeckIntroductionPeriod); }
        }

        /// <summary>Reads "rotations" (the periods) and "schedules" of a reply.</summary>
        public void Parse(JsonData json, JsonData headerData)
        {
            MyRotationInfoList.Clear();
            _infoDictionary.Clear();
            if (json.ContainsKey("rotations") && json["rotations"].IsArray)
            {
                JsonData rotations = json["rotations"];
                for (int i = 0; i < rotations.Count; i++)
                {
                    var info = new MyRotationInfo(rotations[i]);
                    _infoDictionary[info.Id] = info;
                    MyRotationInfoList.Add(info);
                }
            }
            if (json.ContainsKey("schedules") && json["schedules"].IsObject)
            {
                JsonData schedules = json["schedules"];
                _isScheduleExist |= SetPeriod(schedules, "free_battle", FreeMatchPeriod);
                _isScheduleExist |= SetPeriod(schedules, "gathering", GatheringPeriod);
                _isScheduleExist |= SetPeriod(schedules, "copy_deck_introduction", CopyDeckIntroductionPeriod);
                _receiveSinceTime = Time.realtimeSinceStartup;
                // Without a servertime header the device's UTC clock is used instead. For example,
                // servertime 1000 received at realtime 20 reads as 1050 when realtime reaches 70.
                _receiveServerUnixTime = headerData != null && headerData.ContainsKey("servertime") ? headerData["servertime"].ToDouble() : ConvertTime.DateTimeToUnixTime(DateTime.UtcNow);
            }
        }

        public MyRotationInfo Get(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                // Null or empty ids return null before the dictionary lookup, which would throw on
                // a null key.
                return null;
            }
            MyRotationInfo info;
            return _infoDictionary.TryGetValue(id, out info) ? info : null;
        }

        /// <summary>
        /// Returns true only when the key is present, which feeds _isScheduleExist. A missing key
        /// leaves that window's earlier times unchanged.
        /// </summary>
        private static bool SetPeriod(JsonData schedules, string key, AvatarBattleAllInfo.PeriodData period)
        {
            if (!schedules.ContainsKey(key))
            {
                return false;
            }
            JsonData json = schedules[key];
            period.BeginTime = DateTime.Parse(json["begin_time"].ToString());
            period.EndTime = DateTime.Parse(json["end_time"].ToString());
            // IsWithinPeriod compares against these Unix times, not against the DateTime values.
            period.StartUnixTime = ConvertTime.DateTimeToUnixTime(period.BeginTime);
            period.EndUnixTime = ConvertTime.DateTimeToUnixTime(period.EndTime);
            return true;
        }

        private bool IsWithinPeriod(AvatarBattleAllInfo.PeriodData period)
        {
            // Before any reply with schedules arrives, every window reads as closed.
            if (!_isScheduleExist)
            {
                return false;
            }
            double now = _receiveServerUnixTime + Time.realtimeSinceStartup - _receiveSinceTime;
            // The start is exclusive and the end inclusive: with start 100 and end 200, a time of
            // 100 is outside and 200 is inside.
            return now > period.StartUnixTime && now <= period.EndUnixTime;
        }
    }
}
