namespace Wizard.UI.LoginBonus
{
    using System;
    using System.Collections.Generic;
    using Wizard.Scripts.Network.Data.TaskData.Arena;
    using LitJson;

    /// <summary>
    /// 初期ログインボーナスのデータクラス.
    /// </summary>
    public class NormalData : IBaseData
    {
        #region 定数

        /// <summary>背景テクスチャ名</summary>
        private const string BG_IMAGE_NAME = "bg_shop";

        #endregion

        #region プロパティ

        public string BgImageName
        {
            get
            {
                return BG_IMAGE_NAME;
            }
        }

        public string Title { get; private set; }

        public List<Reward> RewardList { get; private set; }

        public int ThisTimeRewardIndex { get; private set; }

        public int ReceiveRewardCount
        {
            get
            {
                return 1;
            }
        }

        public bool IsExistNextTimeReward { get; private set; }

        /// <summary>
        /// 別周が存在するかどうか
        /// </summary>
        public bool IsExistNextLap
        {
            // Always true here, so after the last reward the board wraps to a new lap.
            get
            {
                return true;
            }
        }

        public bool IsAllGet
        {
            get
            {
                // 初期ログインボーナスの場合、存在しない
                return false;
            }
        }

        public DateTime StartDate
        {
            get
            {
                // 初期ログインボーナスの場合、存在しない
                return DateTime.MinValue;
            }
        }

        public DateTime EndDate
        {
            get
            {
                // 初期ログインボーナスの場合、存在しない
                return DateTime.MaxValue;
            }
        }

        #endregion

        #region フィールド

        /// <summary>Jsonデータ</summary>
        JsonData _jsonData;

        #endregion

        #region メソッド

        /// <summary>コンストラクタ</summary>
        public NormalData(JsonData jsonData)
        {
            _jsonData = jsonData;
        }

        /// <summary>
        /// JsonDataを変換する.
        /// </summary>
        public void ConvertJsonData()
        {
            Title = _jsonData["name"].ToString();
            // now_count is 1-based on the server; subtracting 1 gives the index into RewardList,
            // e.g. day 3 gives index 2.
            ThisTimeRewardIndex = _jsonData["now_count"].ToInt() - 1;
            IsExistNextTimeReward = _jsonData["is_next_reward"].ToBoolean();

            RewardList = new List<Reward>();
            int size = _jsonData["reward"].Count;
            for (int i = 0; i < size; i++)
            {
                RewardList.Add(new Reward(_jsonData["reward"][i]));
            }
        }

        #endregion
    }
}
