using System.Collections.Generic;
using LitJson;

namespace Wizard
{
    /// <summary>
    /// The beginner missions (or the friend missions) of the beginner mission screen: the
    /// explanation, the missions and, for missions done with a friend, that friend.
    /// </summary>
    public class BeginnerMissionData
    {
        /// <summary>A friend of a friend mission and where the friendship stands.</summary>
        public class FriendData
        {
            public enum State
            {
                NotFriend = 0,
                ApplyeFriend = 1,
                Friend = 2,
            }

            public State FriendState { get; private set; }
            public UserFriend UserFriendData { get; private set; }
            public int ApplyId { get; private set; }

            public FriendData(JsonData json)
            {
                FriendState = (State)json["state"].ToInt();
                UserFriendData = new UserFriend(json["user"]);
                ApplyId = json.ContainsKey("apply_id") ? json["apply_id"].ToInt() : 0;
            }
        }

        /// <summary>One mission, whether it is cleared, and its friend if it has one.</summary>
        public class MissionData
        {
            public UserMission UserMission { get; private set; }
            public bool IsClear { get; private set; }
            public FriendData FriendData { get; private set; }

            public MissionData(JsonData json)
            {
                JsonData mission = json.ContainsKey("user_mission") ? json["user_mission"] : json;
                UserMission = new UserMission(mission);
                IsClear = json.ContainsKey("is_clear") && json["is_clear"].ToBoolean();
                if (json.ContainsKey("friend") && json["friend"] != null && json["friend"].IsObject)
                {
                    FriendData = new FriendData(json["friend"]);
                }
            }
        }

        public string Description { get; private set; }
        public List<MissionData> MissionList { get; private set; } = new List<MissionData>();

        public int ClearedMissionNum
        {
            get { return MissionList.FindAll(m => m.IsClear).Count; }
        }

        public BeginnerMissionData(JsonData json)
        {
            Description = json.ContainsKey("description") ? json["description"].ToString() : string.Empty;
            if (json.ContainsKey("mission_list") && json["mission_list"].IsArray)
            {
                JsonData missionListJson = json["mission_list"];
                for (int i = 0; i < missionListJson.Count; i++)
                {
                    MissionList.Add(new MissionData(missionListJson[i]));
                }
            }
        }
    }
}
