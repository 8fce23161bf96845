// using Wizard.View.Lobby; (no such namespace; nothing here used it)

namespace Wizard
{
    /// <summary>
    /// Fetches battle recovery state and spreads it over several shared Data stores. Parse always
    /// rebuilds Data.BattleRecoveryInfo. It then applies each optional section only when its key is
    /// present: two-pick info, arena info, colosseum round, room rule and colosseum strategy pick
    /// count. Badge info and sealed my-page data are parsed as well.
    /// </summary>
    public class RecoveryTask : BaseTask
    {
        public RecoveryTask()
        {
            type = ApiType.Type.BattleRecovery;
        }

        /// <summary>
        /// パラメータ設定
        /// </summary>
        public void SetParameter()
        {
            var param = new RecoveryTaskParam();
            Params = param;
        }

        /// <summary>
        /// レスポンスデータのパース
        /// </summary>
        protected override int Parse()
        {
            var ret = base.Parse();
            if (ret != eERRCODE_SUCCESS) { return ret; }

            LitJson.JsonData responseData = ResponseData["data"];
            Data.BattleRecoveryInfo = new BattleRecoveryInfo(responseData);
            if (responseData.Keys.Contains("twoPickInfo"))
            {
                // Two-pick info also needs the response's top-level data_headers, not just the
                // data object.
                Data.TwoPickInfo = new Wizard.Scripts.Network.Data.TaskData.Arena.TwoPickInfo(responseData["twoPickInfo"], ResponseData["data_headers"]);
            }


            if (responseData.Keys.Contains("arenaInfo"))
            {
                //お知らせ情報が毎回返却されるのでお知らせ情報から引き継ぐ
                bool isFreeEntry = false;
                // Without a previous ArenaData the carried flag is false.
                if (Data.ArenaData != null)
                {
                    isFreeEntry = Data.ArenaData.ColosseumData.IsFreeEntry;

                }
                Data.ArenaData = new ArenaData(responseData["arenaInfo"]);
                Data.ArenaData.ColosseumData.IsFreeEntry = isFreeEntry;
            }

            // round_id writes into Data.ArenaData, so it must exist already or be created by
            // arenaInfo above; an id sets the round and marks both colosseum and round periods
            // active.
            if (responseData.Keys.Contains("round_id"))
            {
                Data.ArenaData.ColosseumData.Round = (ArenaColosseum.eRound)responseData["round_id"].ToInt();
                Data.ArenaData.ColosseumData.IsColosseumPeriod = true;
                Data.ArenaData.ColosseumData.IsRoundPeriod = true;
            }

            LitJson.JsonData roomTypeInSession;
            if (responseData.TryGetValue("room_type_in_session", out roomTypeInSession))
            {
                Data.MyPageNotifications.data.RoomRule = new RoomRuleInfo(responseData);
            }

            // Badge info is read from the whole response rather than the data object.
            Data.MyPageNotifications.ParseBadgeInfos( this.ResponseData );

            // Called unconditionally, so Data.ArenaData must be non-null here too.
            Data.ArenaData.SetSealedMyPageResponseData(responseData);
            LitJson.JsonData colosseumInfo, strategy_pick_num;
            if (responseData.TryGetValue("colosseum_info", out colosseumInfo)
                && colosseumInfo.TryGetValue("strategy_pick_num", out strategy_pick_num))
            {
                // ChaosNum is stored first and then passed to both master-data loads.
                Data.ArenaData.ColosseumData.ChaosNum = strategy_pick_num.ToInt();
                Data.Master.LoadColosseumChaosBattleInfo(Data.ArenaData.ColosseumData.ChaosNum);
                Data.Master.SetColosseumClassInfomationOrder(Data.ArenaData.ColosseumData.ChaosNum);
            }

            return ret;
        }

        public class RecoveryTaskParam : BaseParam
        {
            public RecoveryTaskParam()
            {
            }
        }
    }
}
