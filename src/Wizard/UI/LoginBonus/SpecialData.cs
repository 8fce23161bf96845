namespace Wizard.UI.LoginBonus
{
    using System;
    using System.Collections.Generic;
    using LitJson;
    using Wizard.Scripts.Network.Data.TaskData.Arena;

    /// <summary>
    /// スペシャルログインボーナスのデータクラス.
    /// </summary>
    public class SpecialData : IBaseData
    {
        #region プロパティ

        public string BgImageName { get; private set; }

        public string Title { get; private set; }

        public List<Reward> RewardList { get; private set; }

        public int ThisTimeRewardIndex { get; private set; }

        public int ReceiveRewardCount { get; private set; }

        public bool IsExistNextTimeReward { get; set; } = true;

        public bool IsExistNextLap
        {
            get
            {
                // スペシャルログインボーナスの場合、存在しない
                return false;
            }
        }

        public bool IsAllGet { get; private set; }

        public DateTime StartDate { get; private set; }

        public DateTime EndDate { get; private set; }

        #endregion

        #region フィールド

        /// <summary>Jsonデータ</summary>
        JsonData _jsonData;

        #endregion

        #region メソッド

        /// <summary>コンストラクタ</summary>
        public SpecialData(JsonData jsonData)
        {
            _jsonData = jsonData;
        }

        /// <summary>
        /// JsonDataを変換する.
        /// </summary>
        public void ConvertJsonData()
        {
            // 常に所持していなければならないプロパティ
            Title = _jsonData["name"].ToString();
            // now_count is 1-based; the result indexes RewardList.
            ThisTimeRewardIndex = _jsonData["now_count"].ToInt() - 1;
            // DateTime.Parse uses the current culture and throws if the string cannot be parsed.
            StartDate = DateTime.Parse(_jsonData["start_date"].ToString());
            EndDate = DateTime.Parse(_jsonData["end_date"].ToString());

            // スペシャル独自
            BgImageName = _jsonData["img"].ToString();

            // 報酬リスト
            RewardList = new List<Reward>();
            int size = _jsonData["reward"].Count;
            for (int i = 0; i < size; i++)
            {
                RewardList.Add(new Reward(_jsonData["reward"][i]));
            }

            // プロパティを初期化
            IsAllGet = _jsonData.GetValueOrDefault("is_one_day_multi_rewards", false);
            ReceiveRewardCount = IsAllGet ? size : 1;
            if (IsAllGet)
            {
                IsExistNextTimeReward = false;
            }
        }

        #endregion
    }
}
