using LitJson;

namespace Wizard.Scripts.Network.Data.TaskData.Arena
{
    /// <summary>
    /// One reward of a reply (arena, login bonus, exchanges...): which goods, which of them and
    /// how many.
    /// </summary>
    public class Reward
    {
        public int reward_type;
        public long reward_detail_id;
        public int num;
        public string _name;

        /// <summary>Which effect shows the reward when it is handed out (login bonus: 2 is the large one).</summary>
        public int _effectId;

        public UserGoods UserGoodsData { get; private set; }

        public Reward()
        {
        }

        /// <summary>
        /// From a reward object of a reply: reward_type, reward_detail_id and reward_number (or
        /// num); the name is the goods' own unless the reply names it.
        /// </summary>
        public Reward(JsonData json)
        {
            reward_type = json["reward_type"].ToInt();
            reward_detail_id = json["reward_detail_id"].ToLong();
            if (json.ContainsKey("reward_number"))
            {
                num = json["reward_number"].ToInt();
            }
            else if (json.ContainsKey("num"))
            {
                num = json["num"].ToInt();
            }
            UserGoodsData = new UserGoods((UserGoods.Type)reward_type, reward_detail_id);
            if (json.ContainsKey("effect_id"))
            {
                _effectId = json["effect_id"].ToInt();
            }
            _name = json.ContainsKey("name") ? json["name"].ToString() : UserGoodsData.Name;
        }
    }
}
