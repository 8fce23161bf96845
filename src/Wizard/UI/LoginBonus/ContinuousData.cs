namespace Wizard.UI.LoginBonus
{
    using System.Collections.Generic;
    using Wizard.Scripts.Network.Data.TaskData.Arena;
    using LitJson;

    /// <summary>
    /// 連続タイプのデータクラス.
    /// </summary>
    public class ContinuousData
    {
        public List<Reward> RewardList { get; private set; }
        JsonData _jsonData;

        /// <summary>コンストラクタ</summary>
        public ContinuousData(JsonData jsonData)
        {
            _jsonData = jsonData;
        }

        /// <summary>
        /// JsonDataを変換する.
        /// </summary>
        public void ConvertJsonData()
        {
            // Each call rebuilds the list from the reward array.
            RewardList = new List<Reward>();
            int size = _jsonData["reward"].Count;
            for (int i = 0; i < size; i++)
            {
                RewardList.Add(new Reward(_jsonData["reward"][i]));
            }
        }
    }
}
