/*
 * Holds one card's entry for the skin-selection dialogs, read from a JSON object. The class is
 * supplied by the caller, and all properties are set only in the constructor.
 */
using LitJson;
using System.Collections.Generic;
using Wizard.Scripts.Network.Data.TaskData.Arena;

namespace Wizard
{
	using Wizard.Scripts.Network.Data.TaskData.Arena;
    public class SelectSkinCardInfo
    {
        public int CardId { get; private set; }
        public CardBasePrm.ClanType Class { get; private set; }
        public int SkinId { get; private set; }
        public bool HasSkin { get; private set; }
        public List<Reward> RewardList { get; private set; }

        public SelectSkinCardInfo(JsonData data, CardBasePrm.ClanType classType)
        {
            CardId = data["card_id"].ToInt();
            Class = classType;
            SkinId = data["leader_skin_id"].ToInt();
            HasSkin = data["has_leader_skin"].ToBoolean();
            // RewardList is never null. It stays empty when "reward_list" is absent.
            RewardList = new List<Reward>();
            JsonData rewardListJson;
            if (data.TryGetValue("reward_list", out rewardListJson))
            {
                // Each element of "reward_list" becomes a Reward, in order.
                foreach (JsonData rewardData in rewardListJson)
                {
                    RewardList.Add(new Reward(rewardData));
                }
            }
        }
    }
}
