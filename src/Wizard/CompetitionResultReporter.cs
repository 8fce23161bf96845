/*
 * Serves competition battle results to the result flow. Every value is read live on each access
 * from the static Data.CompetitionBattleFinish.DetailData rather than cached. Victory rewards,
 * lottery data and home dialog data are reported as null or empty, and Report and Destroy do
 * nothing.
 */
using LitJson;
using System.Collections.Generic;
// using Player; (no such namespace; nothing here used it)
using Wizard.Lottery;


namespace Wizard
{
    /// <summary>
    /// バトル謎解き競争用リザルトレポーター
    /// </summary>
    public class CompetitionResultReporter : IBattleResultReporter
    {

        /// <summary>
        /// 受け取りデータが終わったかどうか
        /// </summary>
        public bool IsEnd
        {
            // Becomes true as soon as DetailData is assigned. Every getter below dereferences
            // DetailData, so callers need this to be true before reading them.
            get { return Data.CompetitionBattleFinish.DetailData != null; }
        }

		/// <summary>
		/// 職業経験値
		/// </summary>
		public int ClassExp { get { return GetClassExp(); } }

		/// <summary>
		/// 達成したスタンプの種別
		/// </summary>
		public List<UserAchievement> UserAchievement { get { return GetUserAchievementList(); } }
		/// <summary>
		/// 達成したミッション
		/// </summary>
		public List<UserMission> UserMission { get { return GetUserMissionList(); } }
        /// <summary>
        /// ミッション中に得ることが出来た報酬
        /// </summary>
        public List<ReceivedReward> MissionRewards { get { return Data.CompetitionBattleFinish.DetailData._missionRewards; } }
        /// <summary>
        /// バトル報酬
        /// </summary>
        public List<ReceivedReward> VictoryRewards { get { return null; } }
        
        /// <summary>
        /// A new empty lottery record is built on every access.
        /// </summary>
        public Wizard.Lottery.LotteryApplyData LotteryData { get { return Wizard.Lottery.LotteryApplyData.EmptyData(); } }

        /// <summary>
        /// Stricter than IsEnd: the data must also be marked IsProcessed.
        /// </summary>
        public bool IsDataExist { get { return Data.CompetitionBattleFinish.DetailData != null 
				&& Data.CompetitionBattleFinish.DetailData.IsProcessed; } }

		/// <summary>
		/// 利用しません
		/// </summary>
		public MyPageHomeDialogData HomeDialogData { get { return null; } }

		// ---------------------------------------------------
		// public methods


		public void Report( bool isWin ) {}

        public void Destroy()
        {

        }

        /// <summary>
        /// Returns the raw JSON kept on DetailData rather than rebuilding it from the parsed
        /// fields.
        /// </summary>
        public JsonData GetFinishResponseData()
        {
            return Data.CompetitionBattleFinish.DetailData._responseData;
        }

        /// <summary>
        /// 項目取得
        /// </summary>
        public List<UserAchievement> GetUserAchievementList()
        {
            // Returns the list held by DetailData itself, so changes to it are seen by any other
            // reader of the same record.
            return Data.CompetitionBattleFinish.DetailData.achieved_achievement_list;
        }

        /// <summary>
        /// 項目取得
        /// </summary>
        public List<UserMission> GetUserMissionList()
        {
            return Data.CompetitionBattleFinish.DetailData.achieved_mission_list;
        }

        /// <summary>
        /// Backs the ClassExp property.
        /// </summary>
        public int GetClassExp()
        {
            return Data.CompetitionBattleFinish.DetailData.get_class_chara_experience;
        }
    }
}
