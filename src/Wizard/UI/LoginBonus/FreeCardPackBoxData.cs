namespace Wizard.UI.LoginBonus
{
    using System;
    using System.Collections.Generic;
    using Wizard.Scripts.Network.Data.TaskData.Arena;
    using LitJson;

    /// <summary>
    /// 無料カードパックの箱ボーナスのデータクラス.
    /// </summary>
    public class FreeCardPackBoxData
    {
        // JsonData
        JsonData _jsonData;

        /// <summary>採用キャンペーンID</summary>
        public int CampaignId { get; private set; }

        /// <summary>当選順位</summary>
        public int PrizeRank { get; private set; }

        /// <summary>配布される数</summary>
        public int NumberOfBox { get; private set; }

        /// <summary>報酬のタイプ</summary>
        public UserGoods.Type SubRewardType { get; private set; }

        /// <summary>報酬の詳細ID</summary>
        public long SubRewardDetailId { get; private set; }

        /// <summary>報酬の数</summary>
        public int SubRewardNumber { get; private set; }

        /// <summary>報酬の名前</summary>
        public string SubRewardName { get; private set; }

        /// <summary>報酬のサムネイル</summary>
        public string SubRewardThumbnail { get; private set; }

        /// <summary>開封済みの箱ID</summary>
        public List<int> OpenedBoxList { get; private set; }

        /// <summary>受け取る報酬の数</summary>
        public int ReceiveRewardCount
        {
            get
            {
                return 1;
            }
        }

        /// <summary>報酬</summary>
        public UserGoods UserGoodsData { get; private set; }

        /// <summary>コンストラクタ</summary>
        public FreeCardPackBoxData(JsonData jsonData)
        {
            _jsonData = jsonData;
        }

        /// <summary>
        /// JsonDataを変換する.
        /// </summary>
        public void ConvertJsonData()
        {
            CampaignId = _jsonData["campaign_id"].ToInt();
            PrizeRank = _jsonData["prize"].ToInt();
            NumberOfBox = _jsonData["number_of_box"].ToInt();

            // リワードデータからカードパック情報を取る（送られてくる配列は１要素なので、先頭がLastRewardの情報）
            for (int i = 0; i < _jsonData["reward_list"].Count; i++)
            {
                var item = _jsonData["reward_list"][i];
                SubRewardDetailId = item["reward_detail_id"].ToInt();
                SubRewardNumber = item["reward_number"].ToInt();
                UserGoodsData = new UserGoods((UserGoods.Type)item["reward_type"].ToInt(), item["reward_detail_id"].ToLong());
                SubRewardName = UserGoodsData.Name;
                SubRewardThumbnail = UserGoodsData.Thumbnail;
                SubRewardType = UserGoodsData.GoodsType;
            }

            // 開封済みボックスリストを作る
            var openedBoxListData = _jsonData["opened_box_list"];
            var len = openedBoxListData.Count;
            OpenedBoxList = new List<int>(len);
            for (int i = 0; i < len; i++)
            {
                OpenedBoxList.Add(openedBoxListData[i].ToInt());
            }
        }
    }
}
