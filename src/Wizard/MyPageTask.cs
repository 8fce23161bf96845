using LitJson;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Cute.Network.Parse.Option.JsonData;
using static Cute.Toolbox;
using Wizard.Lottery;

namespace Wizard
{
    /// <summary>
    /// マイページ通信クラス
    /// </summary>
    public partial class MyPageTask : BaseTask
    {
        private const string MAINTENANCE_TIME_KEY = "maintenance_time";

        public class MyPageTaskParam : BaseParam
	    {
            public string carrier = "";

            public MyPageTaskParam() { }
	    }

        public MyPageTask()
        {
            type = ApiType.Type.Mypage;
        }

        public void SetParameter()
        {
            MyPageTaskParam param = new MyPageTaskParam();
            param.carrier = DeviceManager.GetCarrier();
            Params = param;
        }

        /// <summary>
        /// パース用関数
        /// </summary>
        protected override int Parse()
        {
            int ret = base.Parse();
            if (ret != eErrorCode.NORMAL)
                return ret;

			// パースして必要なデータを抜き取る
			JsonData data = ResponseData["data"];

			Data.MyPage.data = new MyPageDetail ();
            
			//既読メール件数(仮)
            Data.MyPage.data.unread_mail_count = 0;

			//ユーザー名(仮)
			Data.Load.data._userInfo.name = data["user_info"]["name"].ToString();

			Data.MyPage.data.unreceived_mission_reward_count = data["unreceived_mission_reward_count"].ToInt();

			Data.MyPageNotifications.data.ReceiveFriendApplyCount = data["receive_friend_apply_count"].ToInt();
			UIManager.GetInstance()._Footer.UpdateOtherBadgeIcon();
            Data.MyPageNotifications.data.GuildNotification.SetGuildNotification(data["guild_notification"]);
			Data.MyPage.data.unread_mail_count = data["unread_present_count"].ToInt();

			Data.MyPage.data.last_announce_id = data["last_announce_id"].ToInt();
			try {
				Data.MyPage.data.last_announce_time = DateTime.Parse(data["last_announce_update_time"].ToString());
			} catch {
				
			}

			Data.ParseMaintenance(data["feature_maintenance_list"]);

            //封印データを削除
            SealedController.RemoveDataAndAsset();
            Data.ArenaData = new ArenaData(data["arena_info"]) ;
            Data.MyPage.data.IsChallangeMissionEnable = data["is_arena_challenge_period"].ToBoolean();
            
            Data.ArenaData.SetSealedMyPageResponseData(data);

			Data.MyPage.data._isJoinConvention = data["convention"]["is_join_tournament"].ToBoolean();

			if(data["convention"]["recent_start_date"] != null)
			{
                Data.MyPage.data._conventionBattleStartTime = ConvertTime.ToLocal(DateTime.Parse(data["convention"]["recent_start_date"].ToString()), ConvertTime.FORMAT.TIME_DATE_LONG) + "";
			}
            Data.MyPage.data._isAdminWatcher = data["convention"]["is_admin_watch_user"].ToBoolean();

            Data.MyPage.data.IsExistUnfinishedBattle = data.GetValueOrDefault("unfinished_battle_exists", false);
            if(Data.MyPage.data.IsExistUnfinishedBattle)
            {
                Data.MyPage.data.BattleFinishWaitTime = data["battle_finish_wait_time"].ToInt();
            }

            Data.MyPage.data.IsExistUnfinishedRoom = data.GetValueOrDefault("is_joined_room", false);
            
            Data.MyPage.data.CanGiveDailyLoginBonus = data.GetValueOrDefault("can_give_daily_login_bonus", false);
			#if !USE_MYPAGE_LOGIN_BONUS_SELECT
			if(Data.MyPage.data.CanGiveDailyLoginBonus)
			{
				SystemText systemText = Data.SystemText;
				DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
				dialog.SetTitleLabel(systemText.Get("Dia_LoginBonus_001_Title"));
				dialog.SetText(systemText.Get("Dia_LoginBonus_001_Body"), false);
				dialog.SetButtonLayout(DialogBase.ButtonLayout.BackToTitleBtn);
				dialog.SetPanelDepth(10, false);
                dialog.SetFadeButtonEnabled(false);
			}
			#endif

			Data.Load.data._userConfig.Parse(data["user_config"]);

			Data.Load.data._receiveInviteCount = data["friend_battle_invite_count"].ToInt();

            Data.MyPageNotifications.data.QuestOpenInfo.SetOpenInfo(data["quest"], data);

			Data.MyPage.data._bannerList = new List<MyPageBannerBase.BannerInfo>();
            if (data.TryGetValue("banner", out JsonData bannerList))
            {
                for (int i = 0; i < bannerList.Count; ++i)
                {
					MyPageBannerBase.BannerInfo info = new MyPageBannerBase.BannerInfo();
					info.Parse(bannerList[i]);
				    Data.MyPage.data._bannerList.Add(info);
				}
			}

            if (data.TryGetValue("sub_banner_list", out JsonData subBannerList))
            {
                Data.MyPage.data._subBannerInfoList = new List<MyPageBannerBase.BannerInfo>();
                for (int i = 0; i < subBannerList.Count; ++i)
                {
                    MyPageBannerBase.BannerInfo info = new MyPageBannerBase.BannerInfo();
                    info.Parse(subBannerList[i]);
                    Data.MyPage.data._subBannerInfoList.Add(info);
                }
            }

            Data.MyPage.data.MyPageHomeDialogData = new MyPageHomeDialogData(data, "home_dialog_list");

		    ShowNotification(data);

            ColosseumEntryInfoTask.SetColosseumInfo(this.ResponseData);
            Data.ArenaData.ColosseumData.IsFreeEntry = data["is_available_colosseum_free_entry"].ToBoolean();

            Data.ArenaData.CompetitionData = new ArenaCompetition(this.ResponseData);
			if (Data.Load.data._masterResetNextTime == DateTime.MinValue) {
				JsonData masterTime = data["master_point_ranking_period"];
				Data.Load.data._masterResetNextTime = DateTime.Parse (masterTime ["end_time"].ToString());
			}

		    if (data.TryGetValue("treasure_info", out JsonData treasureInfo))
		    {
		        CampaignBattleWin campaignBattleWin = Data.MyPageNotifications.data.CampaignBattleWin;
		        if (treasureInfo != null)
		        {
                    campaignBattleWin.Parse(treasureInfo);
                }
                else
                {
                    campaignBattleWin.Clear();
                }
            }

            if(data.TryGetValue("upgrade_treasure_box_info", out JsonData upgradeTreasureBoxInfo)) {
                Data.TreasureBoxCp.Parse(upgradeTreasureBoxInfo, ResponseData["data_headers"]);
            }

			// ガチャ情報パース
			Data.MyPage.data._lotteryData = LotteryLoadTaskData.Parse (ResponseData);

            Data.Load.data._userCrystalCount.ParseSpecialCrystal(this.ResponseData);

            Data.MyPageNotifications.data.ShopNotification.SetShopNotification(this.ResponseData);
            UIManager.GetInstance()._Footer.UpdateShopBadgeIcon();

            Data.MyPageNotifications.data.StoryNotification.SetStoryNotification(this.ResponseData);
            Prerelease.Status = (Prerelease.eStatus)data["pre_release_status"].ToInt();

            Data.MyPageNotifications.data.RoomRule = new RoomRuleInfo(this.ResponseData["data"]);
            if(data.TryGetValue("gathering_info",out JsonData gatheringResult))
            {
                Data.MyPageNotifications.data.GatheringMyPageInfo = new GatheringMyPageInfo(gatheringResult, this.ResponseData["data_headers"]["servertime"].ToDouble());
                Data.MyPageNotifications.data.IsInviteGathering = gatheringResult.GetValueOrDefault("has_invite", 0) != 0;
            }
            else
            {
                Data.MyPageNotifications.data.GatheringMyPageInfo = new GatheringMyPageInfo();
            }

            if (data.TryGetValue("all_card_enabled_period", out JsonData unlockPeriodJson) == true
                && unlockPeriodJson != null) {
                var setting = new RoomNonPossessionCardCampaign();
                setting.StartUnixTime = ConvertTime.DateTimeToUnixTime(DateTime.Parse(unlockPeriodJson["begin_time"].ToString()));
                setting.EndUnixTime = ConvertTime.DateTimeToUnixTime(DateTime.Parse(unlockPeriodJson["end_time"].ToString()));;
                Data.MyPage.data.RoomNonPossessionCardCampaign = setting;
            }

			//アイテム情報、そのうちuserinfoと同じようなパース処理になる
			if(data.Keys.Contains("user_item_list"))
			{
				Data.Load.data._userItemDict.Clear();

				JsonData userItem = data["user_item_list"];
				for (int j = 0; j < userItem.Count; ++j)
				{
					PlayerStaticData.InitializeItemNum(userItem[j]["item_id"].ToInt(), userItem[j]["number"].ToInt());
				}
			}

            //シーズンパス
            Data.ParseIsBattlePassPeriod(data);

			//基準となる時間の取得
			Data.MyPage.data.ServerUnixTime = ResponseData["data_headers"]["servertime"].ToInt();
			Data.MyPage.data.SinceTime = Time.realtimeSinceStartup;

			#if !USE_OFFLINE_IF
			//dmm再チェック
            if (data.TryGetValue("dmm_crystal_recheck_result", out JsonData dmmRecheckResult) 
                && dmmRecheckResult != null) {
                string dmmPayId = dmmRecheckResult.ToString();
                PaymentPC.GetInstance().paymentUI.PurchaseFinished(dmmPayId, 0, 0, false);

            }
			#endif

			Data.MyPage.data.BGInfo = new MyPageBGInfo(data["user_mypage_info"]["user_mypage_setting"]);
            Data.MyPageNotifications.data.IsPracticePuzzleBadgeEnable = data["basic_puzzle"]["is_display_badge"].ToBoolean();

            if (data.TryGetValue("speed_challenge_info", out JsonData speedChallengeInfoResult))
            {
                Data.MyPage.data.SpeedChallengeInfo = new SpeedChallengeInfo(speedChallengeInfoResult);
            }
            
            UIManager.GetInstance()._Footer.UpdateSoloPlayBadgeIcon();
            UIManager.GetInstance()._Footer.UpdateArenaBadgeIcon();
            return ret;
        }

        private void ShowNotification(JsonData responseData)
        {
            List<NotificatonAnimation.Param> paramList = new List<NotificatonAnimation.Param>();

            //定期メンテナンス
            if (responseData.Keys.Contains(MAINTENANCE_TIME_KEY))
            {
                DateTime maintenanceTime = DateTime.Parse(responseData[MAINTENANCE_TIME_KEY].ToString());
                paramList.Add(new NotificatonAnimation.Param(NotificatonAnimation.Param.Type.MaintenanceOnHome,
                                                             Data.SystemText.Get("System_0044", new string[] { ConvertTime.ToLocal(maintenanceTime, ConvertTime.FORMAT.TIME_DATE_LONG) })));
            }
            
            //都市伝説ローテーション期間限定メンテナンス
            if (responseData.Keys.Contains("ts_rotation_period_limit_time"))
            {
                DateTime limitTime = DateTime.Parse(responseData["ts_rotation_period_limit_time"].ToString());
                paramList.Add(new NotificatonAnimation.Param(NotificatonAnimation.Param.Type.MaintenanceOnHome,
                                                             Data.SystemText.Get("System_0069", new string[]{ConvertTime.ToLocal(limitTime, ConvertTime.FORMAT.TIME_DATE_LONG) })));
            }

            if (responseData.Keys.Contains("gathering_info"))
            {
                string envokeMatchingMessage = responseData["gathering_info"].GetValueOrDefault("matching_established_message",string.Empty);
                if (!string.IsNullOrEmpty(envokeMatchingMessage))
                {
                    paramList.Add(new NotificatonAnimation.Param(NotificatonAnimation.Param.Type.GatheringMatching,envokeMatchingMessage));
                }
            }
            
            if (paramList.Count > 0)
            {
                MyPageMenu.Instance.ShowNotification(paramList);
            }
        }
        
    }
}
