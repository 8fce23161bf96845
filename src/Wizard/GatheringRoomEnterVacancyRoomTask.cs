namespace Wizard
{
    /// <summary>
    /// Enters a free room of a free-battle gathering: one with a seat left, or a new one the player
    /// owns; result_reason 12 asks to try again.
    /// </summary>
    public class GatheringRoomEnterVacancyRoomTask : BaseRoomBattleEnterRoomTask
    {
        private readonly GatheringInfo _gatheringInfo;

        public GatheringAutoJoinTaskInfo GatheringAutoJoinTaskInfo { get; private set; }

        public GatheringRoomEnterVacancyRoomTask(GatheringInfo gatheringInfo)
        {
            type = ApiType.Type.GatheringRoomEnterVacancyRoom;
            _gatheringInfo = gatheringInfo;
            var param = new GatheringRoomEnterVacancyRoomTaskParam();
            param.gathering_id = gatheringInfo.Id;
            Params = param;
        }

        protected override int Parse()
        {
            int ret = base.Parse();
            if (ret != eERRCODE_SUCCESS) { return ret; }

            GatheringAutoJoinTaskInfo = new GatheringAutoJoinTaskInfo(ResponseData, this, _gatheringInfo);
            return ret;
        }

        public class GatheringRoomEnterVacancyRoomTaskParam : BaseParam
        {
            public string gathering_id;
        }
    }
}
