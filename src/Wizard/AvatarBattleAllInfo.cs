/*
 * Parses a server response into battle info entries and two schedule periods, one for free battles
 * and one for gatherings. Each entry is kept both in a list and in a dictionary keyed by its
 * leader skin id. When either schedule is present, it records the header's server time together
 * with the local realtimeSinceStartup. The period checks later add the local time elapsed since
 * then to that server time, which gives an estimate of the current server time without another
 * request. Until Parse has received a schedule, both period properties return false.
 */
using Cute;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    // アバター対戦全体情報クラス.
    public class AvatarBattleAllInfo
    {
        // 受け取った時にスケジュール情報があったといったフラグ.
        private bool _avatarBattleScheduleExist = false;

        // 受け取った時間.
        private float _receiveSinceTime = 0.0f;

        // 受け取ったサーバー時間.
        private double _receiveServerUnixTime = 0.0f;

        // アバター対戦のリスト.
        public List<AvatarBattleInfo> AvatarBattleInfoList { get; } = new List<AvatarBattleInfo>();

        // アバター対戦の辞書.
        private Dictionary<string, AvatarBattleInfo> _avatarBattleDictionary = new Dictionary<string, AvatarBattleInfo>();

        // 気軽対戦のデータ.
        public PeriodData FreeMatchPeriod = new PeriodData();

        // 集会対戦のデータ.
        public PeriodData GatheringPeriod = new PeriodData();

        // アバター対戦時間データ.
        public class PeriodData
        {
            /// <summary>
            /// BeginTime and EndTime are only stored here. The period checks read StartUnixTime and
            /// EndUnixTime, which start at 0, so a period the schedule never set tests false for
            /// any positive estimated time.
            /// </summary>
            public DateTime BeginTime = DateTime.MaxValue;

            public DateTime EndTime = DateTime.MinValue;

            public double StartUnixTime { get; set; }
            public double EndUnixTime { get; set; }
        }

        // パース.
        public void Parse(JsonData json, JsonData headerData)
        {
            JsonData abilitiesData = json["abilities"];

            // 全部のJsonデータを回して追加していく.
            foreach (string key in abilitiesData.Keys)
            {
                // リーダースキンID.
                var battleInfo = new AvatarBattleInfo(abilitiesData[key]);

                // A later entry with the same leader skin id replaces the earlier one in the
                // dictionary, but both stay in AvatarBattleInfoList. Parse does not clear either
                // collection before adding.
                _avatarBattleDictionary[battleInfo.LeaderSkinId] = battleInfo;

                // 保持しているスキル、コスト、オーブの情報のセット.
                battleInfo.SetAbility(abilitiesData[key]);

                // 全てのリストに追加.
                AvatarBattleInfoList.Add(battleInfo);
            }

            // スケジュールの取得.
            JsonData schedulesData = json["schedules"];
            // Schedules are read only when "schedules" is a JSON object. Any other shape leaves
            // both periods and the exist flag unchanged.
            if(schedulesData.IsObject)
            {
                // 気軽対戦のスケジュール.
                JsonData freeMatchJsonData;
                // The receive times are stamped separately in each branch. When both schedules are
                // present, the gathering branch's stamp overwrites this one, and both periods
                // measure from that single anchor.
                if (schedulesData.TryGetValue("free_battle", out freeMatchJsonData))
                {
                    SetPeriodData(FreeMatchPeriod, freeMatchJsonData);

                    // スケジュール情報あり.
                    _avatarBattleScheduleExist = true;

                    // 時間.
                    _receiveSinceTime = Time.realtimeSinceStartup;
                    // Server time comes from the response header rather than from the body. It is
                    // paired with the realtimeSinceStartup value read just before it to form the
                    // anchor for later estimates.
                    _receiveServerUnixTime = headerData["servertime"].ToDouble();
                }

                // 集会対戦のスケジュール.
                JsonData gatheringJsonData;
                if (schedulesData.TryGetValue("gathering", out gatheringJsonData))
                {
                    SetPeriodData(GatheringPeriod, gatheringJsonData);

                    // スケジュール情報あり.
                    _avatarBattleScheduleExist = true;

                    // 時間.
                    _receiveSinceTime = Time.realtimeSinceStartup;
                    _receiveServerUnixTime = headerData["servertime"].ToDouble();
                }
            }
        }

        // 指定IDのアバター対戦情報を返す.
        public AvatarBattleInfo Get(string id)
        {
            // Null or empty ids return null without a lookup, and so do ids absent from the
            // dictionary.
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }

            AvatarBattleInfo info;
            if (_avatarBattleDictionary.TryGetValue(id, out info))
            {
                return info;
            }

            return null;
        }

        // JsonDataから期間データのセット.
        private void SetPeriodData(PeriodData period, JsonData jsonData)
        {
            // Each time string is parsed twice: once to keep as a DateTime, and once to convert
            // through ConvertTime into the unix value the period checks compare against.
            // DateTime.Parse throws on text it cannot read.
            period.BeginTime = DateTime.Parse(jsonData["begin_time"].ToString());
            period.EndTime = DateTime.Parse(jsonData["end_time"].ToString());
            period.StartUnixTime = ConvertTime.DateTimeToUnixTime(DateTime.Parse(jsonData["begin_time"].ToString()));
            period.EndUnixTime = ConvertTime.DateTimeToUnixTime(DateTime.Parse(jsonData["end_time"].ToString()));
        }

        // その期間内か調べる.
        private bool IsWithinPeriod(AvatarBattleAllInfo.PeriodData period)
        {
            // スケジュールの取得がない.
            if (_avatarBattleScheduleExist == false)
            {
                return false;
            }

            // 正規化時間.
            double normalizedTime = _receiveServerUnixTime + Time.realtimeSinceStartup - _receiveSinceTime;

            // 終了時間よりあと（もう終わってる）.
            if (normalizedTime > period.EndUnixTime)
            {
                // Example: server time 1000 is received at realtime 50, so at realtime 80 the
                // estimate is 1030. With start 1000 and end 1030 the check passes, but at realtime
                // 81 the estimate is 1031, past the end.
                return false;
            }

            // 開始時間以前（まだ始まっていない）.
            if (normalizedTime <= period.StartUnixTime)
            {
                return false;
            }

            // The range is open at the start and closed at the end. An estimate equal to
            // StartUnixTime is not yet within it, while one equal to EndUnixTime still is.
            return true;
        }

        // 気軽対戦期間内か?
        public bool IsWithinFreeMatchPeriod
        {
            get
            {
                // The check is recomputed on every read, so the answer changes as local time
                // advances, with no new parse needed.
                return IsWithinPeriod(FreeMatchPeriod);
            }
        }

        // 集会対戦期間内か?
        public bool IsWithinGatheringPeriod
        {
            get
            {
                return IsWithinPeriod(GatheringPeriod);
            }
        }
    }
}
