/*
 * Fetches one vote's details. On success it replaces Data.VoteInfo with a new object built from
 * the answer: the voted flag, an optional vote name, the display and share texts, and a map from
 * target id to name. Because a fresh object is built each time, no field from an earlier answer
 * survives.
 */
using System;
using System.Collections.Generic;
using Cute;

namespace Wizard
{
    //投票情報取得タスク
    public class VoteDataTask : BaseTask
    {
        //コンストラクタ
        public VoteDataTask()
        {
            type = ApiType.Type.VoteData;
        }

        public void SetParameter(int vote_id)
        {
            VoteDataTaskParam param = new VoteDataTaskParam();
            param.vote_id = vote_id;
            Params = param;
        }

        //レスポンスを解析
        protected override int Parse()
        {
            int ret = base.Parse();
            if (ret != ReturnCodeDef.Success)
            {
                return ret;
            }

            Data.VoteInfo = new VoteData();
            Data.VoteInfo.is_vote = ResponseData["data"]["is_vote"].ToBoolean();
            // vote_name may be absent, in which case it stays unset on the new object. The other
            // keys here are read without a check.
            if (ResponseData["data"].Keys.Contains("vote_name"))
            {
                Data.VoteInfo.vote_name = ResponseData["data"]["vote_name"].ToString();
            }

            LitJson.JsonData voteInfo = ResponseData["data"]["vote_info"];
            Data.VoteInfo.title_text = voteInfo["title_text"].ToString();
            // Each literal "/n" becomes a real line break, so "A/nB" turns into two lines. The
            // share texts below are kept as sent.
            Data.VoteInfo.before_content_text = voteInfo["before_content_text"].ToString().Replace("/n", "\n");
            Data.VoteInfo.after_content_text = voteInfo["after_content_text"].ToString().Replace("/n", "\n");
            Data.VoteInfo.tweet_text = voteInfo["tweet_text"].ToString();
            Data.VoteInfo.tweet_tag = voteInfo["tweet_tag"].ToString();
            Data.VoteInfo.tweet_url = voteInfo["tweet_url"].ToString();
            Data.VoteInfo.tweet_image = voteInfo["tweet_image"].ToString();

            LitJson.JsonData voteList = ResponseData["data"]["vote_list"];
            // Example: targets 1 "X" and 2 "Y" give {1: "X", 2: "Y"}. An empty vote_list leaves
            // the map empty.
            Data.VoteInfo.vote_target_list = new Dictionary<int, string>();
            for (int i = 0; i < voteList.Count; i++)
            {
                // リスト重複(同一IDが来た)の場合は、最後のIDを最終的にリストに登録
                Data.VoteInfo.vote_target_list[voteList[i]["target_id"].ToInt()] = voteList[i]["vote_name"].ToString();
            }

            return ret;
        }

        //パラメータクラス
        public class VoteDataTaskParam : BaseParam
        {
            public int vote_id;         //投票ID
        }
    }
}
