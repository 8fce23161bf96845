/*
 * Holds one lottery reward parsed from JSON: its state, grade, lottery id, display texts and the
 * list of goods received. Any raw reward_list is kept until UpdateHaveUserGoodsByNormalRwardList
 * applies it to the player's goods once and then drops it. MissionData isn't read from the JSON;
 * LotteryInfoData assigns it when it links mission rewards to their missions.
 */
using Cute;
using LitJson;
using System.Collections.Generic;

namespace Wizard.Lottery
{
    /// <summary>
    /// 抽選キャンペーンで当たった報酬を保持しておくクラス
    /// </summary>
    public class LotteryRewardData
    {
        /// <summary>
        /// The status integer is cast straight to this enum, so these numbers must match the server
        /// values; an unlisted number gives an unnamed enum value.
        /// </summary>
        public enum eLotteryRewardState
        {
            None = 0,                                           // 無効
            Unapplied = 1,                                      // 未応募
            Applied = 2,                                        // 応募済み
            WaitResult = 3,                                     // 抽選結果待ち
            NotReceived = 4,                                    // 報酬未受取
            Received = 5,                                       // 報酬受取済み
            NotAchieved = 6,                                    // 抽選失敗
        }

        public int MissionId { get; private set; }              // 抽選ミッションID
        /// <summary>
        /// A public field, unlike the other members, so code outside this class can change the
        /// state.
        /// </summary>
        public eLotteryRewardState state;                       // 抽選の状態
        public int GradeId { get; private set; }                // 当確した等級
        public bool IsCurrent { get; private set; }             // 当選の速報枠フラグ
        public int LotteryId { get; private set; }              // 当確した抽選項目ID
        public string LotteryUrl { get; private set; }          // 当確した抽選品の画像/urlデータ
        public string DialogMessage { get; private set; }       // 抽選応募時のダイアログ文章
        public string Description { get; private set; }        // 当確した当たった報酬の表示文章
        public string PrizeMessage { get; private set; }        // 当確した当たった報酬の名前
        public List<NormalGotRewardData> NormalGotRewardList { get; private set; }  // 当確した当たった報酬
        /// <summary>
        /// Null when the JSON has no reward_list, and set back to null once it has been applied.
        /// </summary>
        private JsonData NormalRewardList;                      // 抽選において当たった報酬の一時保管用データ
        public LotteryMissionData MissionData { get; set; }     // ミッション報酬ならnullじゃない

        /// <summary>
        /// For example, LotteryId 3 is special, while 0 or -1 is a normal lottery.
        /// </summary>
        public bool IsSpecial => LotteryId > 0;                 // 特賞抽選かどうか（LotteryIdが0以下なら通常抽選)

        /// <summary>
        /// 実際にユーザがアプリケーション上で獲得する通常のアイテム
        /// </summary>
        public class NormalGotRewardData
        {
            public UserGoods.Type RewardType { get; private set; }  // 当確した当たった報酬のタイプ
            public long RewardId { get; private set; }              // 当確した当たった報酬のID
            public int RewardGotNum { get; private set; }           // 当確した当たった報酬の獲得数

            /// <summary>
            /// Looked up once and cached. If the lookup returns an empty string, it runs again on
            /// each read.
            /// </summary>
            public string TextureName
            {
                get
                {
                    if(_textureName == string.Empty)
                    {
                        _textureName = UserGoods.GetUserGoodsImageName(RewardType, RewardId);
                    }
                    return _textureName;
                }
            }
            private string _textureName = string.Empty;

            public NormalGotRewardData(UserGoods.Type reward_type, long reward_id, int reward_got_num)
            {
                RewardType = reward_type;
                RewardId = reward_id;
                RewardGotNum = reward_got_num;
            }
        }

        public LotteryRewardData(JsonData lotteryRewardData)
        {
            MissionId = lotteryRewardData["mission_id"].ToInt();
            state = (eLotteryRewardState)lotteryRewardData["status"].ToInt();
            GradeId = lotteryRewardData["grade_id"].ToInt();
            // Only 1 gives true; any other value gives false.
            IsCurrent = lotteryRewardData["is_current"].ToInt() == 1 ? true : false;
            LotteryId = lotteryRewardData["lottery_id"].ToInt();
            LotteryUrl = lotteryRewardData["lottery_url"].ToString();
            DialogMessage = lotteryRewardData["dialog_message"].ToString();
            NormalGotRewardList = ParseGotRewardList(lotteryRewardData["got_reward_list"]);
            // prize_message is optional and falls back to an empty string, while the other fields
            // here are read directly.
            PrizeMessage = lotteryRewardData.GetValueOrDefault("prize_message", string.Empty);

            // reward_list is optional, so without it NormalRewardList stays null and the update
            // method below does nothing.
            if (lotteryRewardData.TryGetValue("reward_list", out var reward))
            {
                // この中身の処理は、報酬テーブルをキャッシュに書き込むので、Result画面を見ている間にやっておけば良い
                NormalRewardList = lotteryRewardData["reward_list"];
            }

            // description_message is required, and a literal backslash-n in it becomes a line
            // break.
            Description = lotteryRewardData["description_message"].ToString().Replace("\\n", "\n");
        }

        // 当たった報酬の情報から、ユーザインベントリーデータの更新を行う処理
        public void UpdateHaveUserGoodsByNormalRwardList()
        {
            // Applies the stored list once. Clearing it afterwards makes any second call do
            // nothing, so the goods aren't added twice.
            if (NormalRewardList != null)
            {
                // ユーザデータの更新
                PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(NormalRewardList);
                NormalRewardList = null;
            }
        }

        // APIのなかのユーザの報酬の情報取得処理
        private List<NormalGotRewardData> ParseGotRewardList(JsonData data)
        {
            var ans = new List<NormalGotRewardData>();
            // got_reward_list is required; an empty array gives an empty list.
            for (int i = 0; i < data.Count; i++)
            {
                var got_data = data[i];
                var reward_type = (UserGoods.Type)got_data["reward_type"].ToInt();
                // reward_id is read as a long, while the type and count are read as int.
                var reward_id = got_data["reward_id"].ToLong();
                var reward_got_num = got_data["reward_got_num"].ToInt();
                ans.Add(new NormalGotRewardData(reward_type, reward_id, reward_got_num));
            }
            return ans;
        }

    }
}
