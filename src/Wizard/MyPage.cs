/*
 * Holds cached home-screen data. MyPage wraps a MyPageDetail, and the smaller classes hold
 * campaign rewards, a tag-match card campaign window, quest open state and guild notifications
 * read from server JSON. MyPageDetail estimates the current server time from a server Unix time
 * plus the real time elapsed since SinceTime. It uses that estimate to decide whether the card
 * campaign is running and how many seconds remain. ServerUnixTime and SinceTime must therefore be
 * set together when a server time arrives.
 */
using LitJson;
using System;
using System.Collections.Generic;
using Wizard.Lottery;
// using DataNotification;  (no such namespace; nothing here used it)
using Cute;

namespace Wizard
{
	/// <summary>
	/// マイページで使用する情報をキャッシュで保持する
	/// </summary>
	public class MyPage : HeaderData
	{
        /// <summary>
        /// ホーム画面の表示情報データ。
        /// </summary>
        public MyPageDetail data;

		/// <summary>
		/// カードプールの全所持枚数が更新されたか
		/// </summary>
		public bool CardUpdateFlag { get; set; }
	}
	
	/// <summary>
	/// キャンペーン報酬情報
	/// </summary>
	public class CampaignRewardInfo
	{
        /// <summary>
		/// 種類
		/// </summary>
		public UserGoods.Type Type
        {
            get;
            private set;
        }	
		/// <summary>
		/// Id
		/// </summary>
		public long GoodsId
        {
            get;
            private set;
        }
		/// <summary>
		/// 枚数
		/// </summary>
		public int GoodsCount
        {
            get;
            private set;
        }
		/// <summary>
		/// 受取済か
		/// </summary>
		public bool IsReceived
        {
            get;
            private set;
        }

		
		/// <summary>
		/// Json
		/// </summary>
		public CampaignRewardInfo(JsonData json)
		{
            // All four keys are read directly, and the reward_type integer is cast to
            // UserGoods.Type without a check. The setters are private, so these values are fixed
            // after construction.
            Type = (UserGoods.Type)json["reward_type"].ToInt();
            GoodsId = json["reward_detail_id"].ToLong();
            GoodsCount = json["reward_num"].ToInt();
            IsReceived = json["is_received"].ToBoolean();
		}
	}

	/// <summary>
	/// タグマッチ未所持カードキャンペーン情報
	/// </summary>
	public class RoomNonPossessionCardCampaign
	{
        /// <summary>
        /// Unix seconds. Both bounds start at 0 until set.
        /// </summary>
        public double StartUnixTime { get; set; } = 0;
       
        public double EndUnixTime { get; set; } = 0;

        public string EndLocalTimeString
        {
            get
            {
                // EndUnixTime is truncated to int before it is converted to local time and
                // formatted in the long time-date form.
                return ConvertTime.ToLocal(ConvertTime.UnixTimeToDateTime((int)EndUnixTime), ConvertTime.FORMAT.TIME_DATE_LONG).ToString();
            }
        }
	}

    public class MyPageDetail
    {
        public enum BGType
        {
            Deck = 0,
            /// <summary>
            /// DefaultBG is an alias with the same value as Deck (0), so CustomBG is 1 and RandomBG
            /// is 2.
            /// </summary>
            DefaultBG = Deck,
            CustomBG,
            RandomBG,
        }

        /// <summary>
        /// ホーム画面表示確認。
        /// </summary>
        public MyPageHomeDialogData MyPageHomeDialogData { get; set; } = new MyPageHomeDialogData();

        /// <summary>
        /// リソースをデッキからロードするか否か
        /// </summary>
        public MyPageBGInfo BGInfo { get; set; } = new MyPageBGInfo();

		public int unread_mail_count;
		public int last_announce_id;
        public DateTime last_announce_time;
		
        public int unreceived_mission_reward_count;
        
        public List<MyPageBannerBase.BannerInfo> _bannerList;
        public List<MyPageBannerBase.BannerInfo> _subBannerInfoList;
        public bool _isJoinConvention;
        public bool _isAdminWatcher;
        public string _conventionBattleStartTime;
        public LotteryLoadTaskData _lotteryData = new LotteryLoadTaskData();
		
		/// <summary>
		/// バトル
		/// </summary>
		public bool IsExistUnfinishedBattle { get; set; }
		/// <summary>
		/// 完了報告
		/// </summary>
		public bool IsExistUnfinishedRoom { get; set; }
		public int BattleFinishWaitTime { get; set; } = 0;


        // ゲーム起動からの現在時刻
        public float SinceTime { get; set; } = 0f;

        // サーバーからの現在時間
        // SinceTimeからの相対時刻を求める際に使用する
        public double ServerUnixTime { get; set; } = 0f;
        
        /// <summary>
        /// 実績
        /// </summary>
        public bool IsChallangeMissionEnable { get; set; }

        /// <summary>
        /// タグマッチの未所持カードキャンペーン情報
        /// </summary>
        public RoomNonPossessionCardCampaign RoomNonPossessionCardCampaign { get; set; }

        /// <summary>
        /// お題挑戦未クリアかどうか
        /// </summary>
        public bool IsPracticePuzzleBadgeEnable { get; set; }
        
        /// <summary>
        /// デイリーログインボーナスを受け取可能か
        /// </summary>
        public bool CanGiveDailyLoginBonus { get; set; }

        /// <summary>
        /// スピードチャレンジの情報
        /// </summary>
        public SpeedChallengeInfo SpeedChallengeInfo { get; set; }
        
        /// <summary>
        /// Returns false when no campaign is set. The active window is half-open: with start 1000
        /// and end 2000, an estimated now of 1999.5 is active and 2000 is not.
        /// </summary>
        public bool IsRoomNonPossessionCardCampaign()
        {
            if (RoomNonPossessionCardCampaign == null)
            {
                return false;
            }

            double nowUnixTime = GetNowUnixTime();
            if (nowUnixTime < RoomNonPossessionCardCampaign.StartUnixTime || nowUnixTime >= RoomNonPossessionCardCampaign.EndUnixTime)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// There is no null check, so RoomNonPossessionCardCampaign must be set. Both values are
        /// truncated to int before subtracting, and the result turns negative once the end has
        /// passed.
        /// </summary>
        public int GetRoomNonPossessionCardCampaignRemainTimeSec()
        {
            return (int)RoomNonPossessionCardCampaign.EndUnixTime - (int)GetNowUnixTime();
        }
        
        private double GetNowUnixTime()
        {
            // For example, ServerUnixTime 1,000,000 recorded when SinceTime was 50, read when
            // realtimeSinceStartup is 80, gives 1,000,030.
            return this.ServerUnixTime + UnityEngine.Time.realtimeSinceStartup - this.SinceTime;
        }
    }


    public class QuestOpenInfo
    {
        public bool IsOpen { get; private set; }

        public bool IsDisplayBadge { get; private set; }

        public string QuestPanelBandText { get; private set; }
        /// <summary>
        /// 終了時間
        /// </summary>
        public DateTime EndTime { get; private set; }

        /// <summary>
        /// jsonData describes the quest and responseData carries the overall hidden-boss flag. The
        /// badge shows if either flag is true, and both are evaluated because | does not
        /// short-circuit.
        /// </summary>
        public void SetOpenInfo(JsonData jsonData,JsonData responseData)
        {
            bool hiddenBossAppeared = responseData["is_hidden_boss_appeared"].ToBoolean();

            IsOpen = jsonData["is_open"].ToBoolean();
            QuestPanelBandText = jsonData["name"].ToString();
            IsDisplayBadge = jsonData["is_display_badge"].ToBoolean() | hiddenBossAppeared;
            
            // EndTime is assigned only when end_time is a non-empty string, so otherwise it keeps
            // its previous value. DateTime.Parse throws on text it cannot parse.
            if(!string.IsNullOrEmpty(jsonData["end_time"].ToString()))
            {
                this.EndTime = DateTime.Parse(jsonData["end_time"].ToString());
            }
        }

        /// <summary>
        /// Overwrites the badge with the quest flag alone, dropping any hidden-boss contribution
        /// from SetOpenInfo.
        /// </summary>
        public void SetIsDisplayBadge(JsonData jsonData)
        {
            IsDisplayBadge = jsonData["is_display_badge"].ToBoolean();
        }
    }
    /// <summary>
    /// 通知データクラス(酒場系)
    /// </summary>
    public class GuildNotification
    {
        /// <summary>
        /// 酒場ID
        /// </summary>
        public int? GuildId { get; private set; }
        /// <summary>
        /// 酒場の部屋のID
        /// </summary>
        public int? GuildRoomMessageId { get; private set; }
        /// <summary>
        /// 加入申請フラグ
        /// </summary>
        public bool IsJoinRequest { get; private set; }
        /// <summary>
        /// 招待受信フラグ
        /// </summary>
        public bool IsInvited { get; private set; }

        /// <summary>
        /// 通知情報を設定
        /// </summary>
        public void SetGuildNotification(JsonData json)
        {
            // The null-conditional leaves the id null instead of calling ToInt when the entry is a
            // null JsonData.
            GuildId = json["guild_id"]?.ToInt();
            GuildRoomMessageId = json["guild_room_message_id"]?.ToInt();
            // The two flags have no null guard, unlike the ids above.
            IsJoinRequest = json["is_join_request"].ToBoolean();
            IsInvited = json["is_invited"].ToBoolean();
        }
    }
}
