/*
 * Sends the chosen card ids to the neutral vote execute API as a ranked list. On success it reads
 * "mission_result" into AchievedInfo when that key is present and updates the player's goods
 * counts from "reward_list".
 */
using Cute;
using LitJson;

namespace Wizard.PopularityVote.Neutral
{
    public class VoteTask : BaseTask
    {
        public VoteTask(int[] cardIds)
        {
            type = ApiType.Type.NeutralPopularityVoteExecute;
            Params = new PostParam(cardIds);
        }

        public AchievedInfo AchievedInfo { get; private set; }

        protected override int Parse()
        {
            var ret = base.Parse();
            if (ret != ReturnCodeDef.Success) return ret;

            // When the response has no "mission_result", AchievedInfo stays null.
            if (ResponseData["data"].TryGetValue("mission_result", out var missionResult))
                AchievedInfo = new AchievedInfo(missionResult);

            PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(ResponseData["data"]["reward_list"]);
            
            return ret;
        }

        private class PostParam : BaseParam
        {
            public PackData[] card_vote_list;

            public PostParam(int[] cardIds)
            {
                // One entry per id in array order, so the order of the ids sets the ranks.
                card_vote_list = new PackData[cardIds.Length];
                for (var i = 0; i < cardIds.Length; ++i)
                {
                    card_vote_list[i] = new PackData(i, cardIds[i]);
                }
            }

            public class PackData
            {
                public int rank;
                public int card_id;

                public PackData(int rankIndex, int cardId)
                {
                    // Ranks start at 1 from the array position: ids {501, 702} are posted as rank
                    // 1 and rank 2.
                    rank = rankIndex + 1;
                    card_id = cardId;
                }
            }
        }
    }
}
