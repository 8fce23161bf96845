/*
 * Fetches the beginner mission schedule and its mission data. Parse checks the base result, then
 * reads the response's data object in three steps: the schedule id and begin/end times, the
 * optional beginner mission block, and the friend mission block. Each result is exposed through a
 * read-only property.
 */
using LitJson;
using System;

namespace Wizard
{
    public class BeginnerMissionInfoTask : BaseTask
    {
        public int Id { get; private set; }
        public DateTime BeginTime { get; private set; }
        public DateTime EndTime { get; private set; }
        public BeginnerMissionData BeginnerMissionInfo { get; private set; }
        public BeginnerMissionData FriendMissionInfo { get; private set; }

        public BeginnerMissionInfoTask() : base()
        {
            type = ApiType.Type.BeginnerMissionInfo;
        }

        protected override int Parse()
        {
            int ret = base.Parse();
            if (ret != eErrorCode.NORMAL)
            {
                return ret;
            }

            JsonData data = ResponseData["data"];
            ParseSchedule(data);
            ParseBeginnerMission(data);
            ParseFriendMission(data);
            return ret;
        }

        private void ParseSchedule(JsonData data)
        {
            JsonData schedule = data["schedule"];
            Id = schedule["id"].ToInt();
            DateTime beginTime;
            // If begin_time fails to parse, TryParse leaves DateTime.MinValue in the out variable,
            // so BeginTime becomes that value instead of throwing.
            DateTime.TryParse(schedule["begin_time"].ToString(), out beginTime);
            BeginTime = beginTime;
            DateTime endTime;
            DateTime.TryParse(schedule["end_time"].ToString(), out endTime);
            EndTime = endTime;
        }

        private void ParseBeginnerMission(JsonData data)
        {
            // Without beginner_mission_info, BeginnerMissionInfo keeps its previous value, which
            // is null on a fresh task.
            if (!data.Keys.Contains("beginner_mission_info"))
            {
                return;
            }

            BeginnerMissionInfo = new BeginnerMissionData(data["beginner_mission_info"]);
        }

        private void ParseFriendMission(JsonData data)
        {
            // Unlike the beginner block, this one is read without a key check.
            FriendMissionInfo = new BeginnerMissionData(data["friend_mission_info"]);
        }
    }
}
