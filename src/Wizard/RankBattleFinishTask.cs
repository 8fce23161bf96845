// using Wizard.View; (no such namespace in the project)
// using Wizard.Scripts.User; (no such namespace in the project)
using System.Collections.Generic;
using System;
// using Wizard.Scripts.BasicInfo; (no such namespace in the project)
// using Wizard.Scripts.Network.Data.Message.StaticData; (no such namespace in the project)

namespace Wizard
{
    /// <summary>
    /// Sends a rank-match result and turns the response into Data.RankMatchFinish.data. The
    /// constructor picks an AI endpoint when the game manager reports an AI network (Rotation, or
    /// else MyRotation) and otherwise one of three format endpoints. Parse resets per-battle state,
    /// lets BattleFinishResponsProcessing fill the shared fields and reads rank, point and bonus
    /// figures with 0 defaults. It then reloads rank textures on a rank change and updates the
    /// class character's battle and win counts. CreateBattleFinishParam adds one preference-backed
    /// value to the base parameters.
    /// </summary>
    public class RankBattleFinishTask : FinishTaskBase
    {
        public RankBattleFinishTask()
        {
            if (GameMgr.GetIns().IsAINetwork)
            {
                type = (Data.CurrentFormat == Format.Rotation) ? ApiType.Type.RankMatchFinishAIRotation : ApiType.Type.RankMatchFinishAIMyRotation;
            }
            else
            {
                var format = Data.CurrentFormat;
                switch (format)
                {
                    case Format.Rotation: type = ApiType.Type.RankMatchFinishRotation; break;
                    case Format.Unlimited: type = ApiType.Type.RankMatchFinishUnlimited; break;
                    case Format.Crossover: type = ApiType.Type.RankMatchFinishCrossover; break;
                    // Unknown formats are only logged, leaving type unset by this constructor.
                    default: Debug.LogError("UnknownFormat:" + format); break;
                }
            }
            // Created up front so readers see an empty detail, not the previous battle's, while
            // the request is pending.
            Data.RankMatchFinish.data = new RankMatchFinishDetail();
        }

        protected override int Parse()
        {
            var result = base.Parse();
            if (IsEffectiveErrorCode(result)) { return result; }

            // Recreated on every result that passes the error check, so the detail made by the
            // constructor is not reused.
            Data.RankMatchFinish.data = new RankMatchFinishDetail();
            if(!IsResponseDataExist(ResponseData)) { return result; }

            RankMatchFinishDetail detail = Data.RankMatchFinish.data;
            detail.class_chara_experience = 0; //勝利時に更新されるため初期化しておく
            detail.class_chara_level = 0;  //勝利時に更新されるため初期化しておく
            // The current format's promotion match is replaced with an empty one before the
            // response is applied, discarding the previous battle's promotion state.
            Data.Load.data._userRank[(int)Data.CurrentFormat].user_promotion_match = new UserPromotionMatch();
            new BattleFinishResponsProcessing().Processing(ResponseData, Data.RankMatchFinish.data);

            var currencyData = ResponseData[data_str];
            // Every figure defaults to 0 when missing; a missing rank therefore makes UserRank 0.
            detail.UserRank = currencyData.GetValueOrDefault("rank", 0);
            detail.AfterBattlePoint = currencyData.GetValueOrDefault("after_battle_point", 0);
            detail.AfterMasterPoint = currencyData.GetValueOrDefault("after_master_point", 0);
            detail.BasicBattlePoint_and_SuperiorBonus = currencyData.GetValueOrDefault("battle_point", 0);
            detail.BasicMasterPoint_and_SuperiorBonus = currencyData.GetValueOrDefault("master_point", 0);
            detail.SuccessiveWinNumber = currencyData.GetValueOrDefault("successive_win_number", 0);
            detail.SuccessiveWinBonus = currencyData.GetValueOrDefault("successive_win_bonus", 0);

            if (currencyData.Keys.Contains("upgrade_treasure_box_info"))
            {
                detail.TreasureBoxCpResultInfo.Parse(currencyData["upgrade_treasure_box_info"]);
            }

            LitJson.JsonData speedChallengeSchedule, announce_time;
            if (currencyData.TryGetValue("speed_challenge_schedule", out speedChallengeSchedule)
                && speedChallengeSchedule.TryGetValue("announce_time", out announce_time))
            {
                // DateTime.Parse throws if announce_time is not a parsable date string.
                detail.SpeedChallengeAnnounceTime = DateTime.Parse( announce_time.ToString());
            }

            // Compares the rank held before this result with the new one; a change from 6 to 7
            // reloads textures with "06" and "07", two digits each.
            int serverValue = PlayerStaticData.UserRankCurrentFormat();
            if (serverValue != detail.UserRank)
            {
                PlayerStaticData.ReLoadUserRankTexture(serverValue.ToString("00"), detail.UserRank.ToString("00"), Data.CurrentFormat);
            }

            int classId = GameMgr.GetIns().GetDataMgr().GetPlayerClassId();
            ClassCharaPrm classCharaPrm = GameMgr.GetIns().GetDataMgr().GetClassPrm(classId);
            // The battle count rises on every parsed result, the win count only when battleResult
            // is WIN.
            classCharaPrm.AddClassCharaBattleCount();
            if (detail.battleResult == BattleManagerBase.BATTLE_RESULT_TYPE.WIN)
            {
                classCharaPrm.AddClassCharaWin();
            }
            return result;
        }
        protected override BattleFinishParam CreateBattleFinishParam(int class_id, int total_turn, int evolve_count, int enemy_evolve_count, int battle_result, int is_retire)
        {
            BattleFinishParam param = base.CreateBattleFinishParam(class_id, total_turn, evolve_count, enemy_evolve_count, battle_result, is_retire);
            //現状このタスクは送る場面がないのでRankBattleFinishParamを作らない。
            param.SDTRB = (int)PlayerPrefsWrapper.GetValue( PlayerPrefsWrapper.SELF_DISCONNECT_OPEN_STATUS_TO_REPLACE_LOG);
            return param;
        }

        public class RankBattleFinishParam : BattleFinishParam
        {
        }
    }
}
