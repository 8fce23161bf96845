namespace Wizard
{
    /// <summary>
    /// Enters the player's room of a tournament gathering: the server makes it (the player owns
    /// it) or lets the player into the one the opponent made; result_reason 12 asks to try again.
    /// </summary>
    public class GatheringRoomEnterTournamentRoomTask : BaseRoomBattleEnterRoomTask
    {
        private readonly GatheringInfo _gatheringInfo;

        public GatheringAutoJoinTaskInfo GatheringAutoJoinTaskInfo { get; private set; }

        public GatheringRoomEnterTournamentRoomTask(GatheringInfo gatheringInfo)
        {
            type = ApiType.Type.GatheringRoomEnterRoomForTournament;
            _gatheringInfo = gatheringInfo;
            var param = new GatheringRoomEnterTournamentRoomTaskParam();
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

        public class GatheringRoomEnterTournamentRoomTaskParam : BaseParam
        {
            public string gathering_id;
        }
    }
}
