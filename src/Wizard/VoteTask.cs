/*
 * Submits one vote: SetParameter stores the vote id and the chosen target id as Params, and only
 * the base parsing handles the answer.
 */
using System;
using Cute;

namespace Wizard
{
    //投票クラス
    public class VoteTask : BaseTask
    {
        //コンストラクタ
        public VoteTask()
        {
            type = ApiType.Type.Vote;
        }

        public void SetParameter(int voteId, int targetId)
        {
            VoteTaskParam param = new VoteTaskParam();
            param.vote_id = voteId;
            param.target_id = targetId;

            Params = param;
        }

        public class VoteTaskParam : BaseParam
        {
            public int vote_id;
            public int target_id;
        }

    }

}
