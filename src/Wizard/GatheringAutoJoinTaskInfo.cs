/*
 * Reads a room-entry response into properties for an automatic gathering join. Everything comes
 * from the "data" object. NeedsRetry is true only when result_reason equals 12, and the owner,
 * room ID, display ID and entry fields are read only when data is an object containing is_owner.
 * Missing keys leave the defaults, false or null.
 */
using LitJson;

namespace Wizard
{
    public class GatheringAutoJoinTaskInfo
    {
        /// <summary>
        /// Unlike the other properties, this one has a public setter, so the task reference can be
        /// replaced after construction.
        /// </summary>
        public BaseRoomBattleEnterRoomTask BaseRoomBattleEnterRoomTask { get; set; }

        /// <summary>
        /// ルームID
        /// </summary>
        public string RoomId { get; private set; }
        /// <summary>
        /// 表示用ルームID
        /// </summary>
        public string DisplayRoomId { get; private set; }
        /// <summary>
        /// オーナーかどうか
        /// </summary>
        public bool IsOwner { get; private set; }
        /// <summary>
        /// リトライするか
        /// </summary>
        public bool NeedsRetry { get; private set; }
        /// <summary>
        /// 集会情報
        /// </summary>
        public GatheringInfo GatheringInfo { get; private set; }
        /// <summary>
        /// 本イベント中に入室したか
        /// </summary>
        public bool IsEntryRoom { get; private set; }

        public GatheringAutoJoinTaskInfo(JsonData ResponseData, BaseRoomBattleEnterRoomTask baseRoomBattleEnterRoomTask, GatheringInfo gatheringInfo)
        {
            this.GatheringInfo = gatheringInfo;
            this.BaseRoomBattleEnterRoomTask = baseRoomBattleEnterRoomTask;

            JsonData data;

            if (ResponseData.TryGetValue("data", out data))
            {
                JsonData resultReason;
                if (data.TryGetValue("result_reason", out resultReason))
                {
                    // Any other reason value, or a missing key, leaves NeedsRetry false.
                    NeedsRetry = (resultReason.ToInt() == 12);
                }
                JsonData isOwner;
                // result_reason is read before this IsObject check, so only the owner and room
                // fields depend on it.
                if (data.IsObject && data.TryGetValue("is_owner", out isOwner))
                {
                    // Any nonzero is_owner counts as owner.
                    IsOwner = isOwner.ToInt() != 0;

                    JsonData roomId;
                    if (data.TryGetValue("room_id", out roomId))
                    {
                        RoomId = roomId.ToString();
                    }
                    JsonData displayRoomId;
                    if (data.TryGetValue("display_room_id", out displayRoomId))
                    {
                        DisplayRoomId = displayRoomId.ToString();
                    }
                    JsonData isEntryRoom;
                    if (data.TryGetValue("oppo_info", out isEntryRoom))
                    {
                        // Set from whether the value found under oppo_info is non-null; if the key
                        // is absent, it stays false.
                        IsEntryRoom = isEntryRoom != null;
                    }
                }
            }
        }
    }
}
