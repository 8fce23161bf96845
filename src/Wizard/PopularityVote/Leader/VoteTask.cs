/*
 * Sends the chosen card ids as the vote, then reads the reply. Any mission result goes into
 * AchievedInfo, and the reward list updates the player's goods counts.
 */
using UnityEngine;
using LitJson;
using Cute;

namespace Wizard.PopularityVote.Leader
{
    public class VoteTask : BaseTask 
    {   
        class PostParam : BaseParam
		{
            public int[] leader_skin_vote_list;

            public PostParam(int[] cardIds)
            {
                leader_skin_vote_list = cardIds;
            }
		}

        public VoteTask(int[] voteList)
        {
            type = ApiType.Type.LeaderPopularityVoteExecute;
            // The array is stored as it is, in the order given.
            Params = new PostParam(voteList);
        }
        
        public AchievedInfo AchievedInfo { get; private set; }

        protected override int Parse()
        {
            var status = base.Parse();
            if (status != ReturnCodeDef.Success)
                return status;

            var data = ResponseData["data"];
            // mission_result is optional, so AchievedInfo stays null when it is missing;
            // reward_list is read without a check.
            if (data.TryGetValue("mission_result", out var missionResult))
            {
                AchievedInfo = new AchievedInfo(missionResult);
            }
            PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(data["reward_list"]);
            return status;
        }
    }
}
