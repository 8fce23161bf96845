/*
 * Each setter builds one request parameter through Fill, which sets the fields every variant
 * shares; the starter variant adds a class id and the skin-card variant adds a target card id. The
 * constructor picks the tutorial or the normal API and keeps the PackConfig, whose sleeve goes on
 * every drawn card when the config is not null. After a successful answer, Parse updates the
 * tutorial step and turns pack_list into CardPack entries while raising the two flags. It gathers
 * pack_reward_list and achieved_info into a new PackOpenDetail, stores that in Data.PackOpen.data,
 * and applies reward_list to the goods counts.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
    /// <summary>
    /// Opens card packs bought with crystals, rupies or tickets: the cards drawn go to
    /// Data.PackOpen, and the goods counts (the currency spent, the cards got) are updated from the
    /// reply.
    /// </summary>
    public class PackOpenTask : BaseTask
    {
        public class PackOpenTaskParam : BaseParam
        {
            public int pack_id;
            public int gacha_id;
            public int gacha_type;
            public int pack_num;
            public int[] exclude_card_ids;
        }

        /// <summary>
        /// Each variant extends PackOpenTaskParam, so Fill sets the shared fields and the setter
        /// then adds the variant's own field.
        /// </summary>
        public class StarterPackOpenTaskParam : PackOpenTaskParam
        {
            public int class_id;
        }

        public class AcquireSkinCardPackOpenTaskParam : PackOpenTaskParam
        {
            public int target_card_id;
        }

        public PackConfig PackConfig { get; private set; }

        /// <summary>A drawn card asks for the special opening effect.</summary>
        public bool IsSpecialEffect { get; private set; }

        /// <summary>A drawn card came with a free leader skin.</summary>
        public bool IsExistFreePackLeaderSkin { get; private set; }

        /// <param name="isTutorial">The tutorial's pack opening, before the tutorial is done.</param>
        public PackOpenTask(bool isTutorial, PackConfig packConfig)
        {
            type = isTutorial ? ApiType.Type.PackOpenTutorial : ApiType.Type.PackOpen;
            PackConfig = packConfig;
        }

        public void SetParameter(int packId, int gachaId, int gachaType, int packNum, int[] excludeCardIds)
        {
            Params = Fill(new PackOpenTaskParam(), packId, gachaId, gachaType, packNum, excludeCardIds);
        }

        public void SetStarterPackParameter(int packId, int gachaId, int gachaType, int packNum, int[] excludeCardIds, int classId)
        {
            // The cast holds because Fill returns the very object it was given, here a
            // StarterPackOpenTaskParam.
            var param = (StarterPackOpenTaskParam)Fill(new StarterPackOpenTaskParam(), packId, gachaId, gachaType, packNum, excludeCardIds);
            param.class_id = classId;
            Params = param;
        }

        public void SetAcquireSkinCardPackParameter(int packId, int gachaId, int gachaType, int packNum, int targetCardId)
        {
            // This variant always sends an empty exclusion list.
            var param = (AcquireSkinCardPackOpenTaskParam)Fill(new AcquireSkinCardPackOpenTaskParam(), packId, gachaId, gachaType, packNum, new int[0]);
            param.target_card_id = targetCardId;
            Params = param;
        }

        private static PackOpenTaskParam Fill(PackOpenTaskParam param, int packId, int gachaId, int gachaType, int packNum, int[] excludeCardIds)
        {
            param.pack_id = packId;
            param.gacha_id = gachaId;
            param.gacha_type = gachaType;
            param.pack_num = packNum;
            // A null list is sent as an empty array, so exclude_card_ids is never null after Fill.
            param.exclude_card_ids = excludeCardIds ?? new int[0];
            return param;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != ReturnCodeDef.Success)
            {
                return result;
            }
            JsonData data = ResponseData["data"];
            // The tutorial's pack finishes the tutorial (its answer's step).
            Data.Load.data._userTutorial.Update(data);
            var detail = new PackOpenDetail();
            JsonData packList;
            if (data.TryGetValue("pack_list", out packList) && packList.IsArray)
            {
                for (int i = 0; i < packList.Count; i++)
                {
                    JsonData cardJson = packList[i];
                    // Optional fields fall back to defaults: e.g. {"card_id":5} gives base_card_id
                    // 5, rarity 0 and both flags false; card_id itself has no fallback.
                    var card = new CardPack
                    {
                        card_id = cardJson["card_id"].ToInt(),
                        base_card_id = cardJson.ContainsKey("base_card_id") ? cardJson["base_card_id"].ToInt() : cardJson["card_id"].ToInt(),
                        rarity = cardJson.ContainsKey("rarity") ? cardJson["rarity"].ToInt() : 0,
                        IsSpecialCard = cardJson.ContainsKey("is_special") && cardJson["is_special"].ToBoolean(),
                        IsFreePackLeaderSkin = cardJson.ContainsKey("is_free_pack_leader_skin") && cardJson["is_free_pack_leader_skin"].ToBoolean(),
                    };
                    if (PackConfig != null)
                    {
                        card.SleeveId = PackConfig.SleeveId;
                    }
                    // Or-ing keeps each flag true once any card has it, e.g. is_special false,
                    // true, false gives IsSpecialEffect true.
                    IsSpecialEffect |= card.IsSpecialCard;
                    IsExistFreePackLeaderSkin |= card.IsFreePackLeaderSkin;
                    detail.pack_list.Add(card);
                }
            }
            JsonData rewards;
            if (data.TryGetValue("pack_reward_list", out rewards) && rewards.IsArray)
            {
                for (int i = 0; i < rewards.Count; i++)
                {
                    detail.reward_list.Add(new Scripts.Network.Data.TaskData.Arena.Reward(rewards[i]));
                }
            }
            JsonData achieved;
            if (data.TryGetValue("achieved_info", out achieved))
            {
                detail.AchievedInfo = new AchievedInfo(achieved);
            }
            // Replaces the detail of the last opening, even with empty lists when pack_list is
            // missing or not an array.
            Data.PackOpen.data = detail;
            // The top-level reward_list, not pack_reward_list, is what updates the player's goods
            // counts.
            if (data.ContainsKey("reward_list"))
            {
                PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(data["reward_list"]);
            }
            return result;
        }
    }

    /// <summary>The answer of the last pack opening.</summary>
    public class PackOpen : HeaderData
    {
        public PackOpenDetail data = new PackOpenDetail();
    }
}

/// <summary>
/// What one pack opening gave: the cards in the order drawn, the bonus rewards, and the
/// achievements and notices it set off.
/// </summary>
public class PackOpenDetail
{
    public List<CardPack> pack_list = new List<CardPack>();
    public List<Wizard.Scripts.Network.Data.TaskData.Arena.Reward> reward_list = new List<Wizard.Scripts.Network.Data.TaskData.Arena.Reward>();
    public Wizard.AchievedInfo AchievedInfo;
    public List<Wizard.NotificatonAnimation.Param> NotificatonAnimationParams;
}
