/*
 * Parses the server's scene JSON into read-only values: campaign id and period, optional announce
 * id, per-slot vote points, candidate cards and the cards already voted for. The voted list is
 * built from the candidate objects, so it holds the same CardInfo instances the views use.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LitJson;

namespace Wizard.PopularityVote.Neutral
{
    /// <summary>
    /// 人気投票の中立購入のシーン情報をパースするクラス
    /// </summary>
    public class SceneInfo
    {
        public int CampaignId { get; }
        public DateTime BeginTime { get; }
        public DateTime EndTime { get; }
        public int? AnnounceId { get; }
        public int[] VotePoints { get; }
        /// <summary>
        /// One slot per entry in vote_pt_list. For example, a list of three points gives
        /// VoteCardNum 3.
        /// </summary>
        public int VoteCardNum => VotePoints.Length;
        public IReadOnlyList<CardInfo> CandidateCardInfos { get; }
        public IReadOnlyList<CardInfo> VotedCardInfos { get; }

        /// <summary>
        /// GetVotedCardInfos returns null for an empty voted_card_list, so an empty list means the
        /// user has not voted yet.
        /// </summary>
        public bool IsCompleteVote => VotedCardInfos != null;

        public SceneInfo(JsonData data)
        {
            CampaignId = data["campaign_id"].ToInt();
            // The times are parsed with DateTime.Parse using the invariant culture, with no
            // explicit format.
            BeginTime = DateTime.Parse(data["begin_time"].ToString(), CultureInfo.InvariantCulture);
            EndTime = DateTime.Parse(data["end_time"].ToString(), CultureInfo.InvariantCulture);
            AnnounceId = GetAnnounceId(data["announce_id"]);
            VotePoints = GetVotePoints(data["vote_pt_list"]);
            CandidateCardInfos = GetCandidateCardInfos(data["candidate_card_list"]);
            // Candidates must be parsed first, because voted cards are looked up among them.
            VotedCardInfos = GetVotedCardInfos(data["voted_card_list"], CandidateCardInfos);
        }

        private static int? GetAnnounceId(JsonData data)
        {
            var id = data.ToInt();
            // The server uses -1 for no announcement. Any other value, including 0, is kept.
            return id != -1 ? (int?) id : null;
        }

        private static int[] GetVotePoints(JsonData data)
        {
            var count = data.Count;
            var votePoints = new int[count];
            for (var i = 0; i < count; i++)
            {
                votePoints[i] = data[i].ToInt();
            }

            return votePoints;
        }

        private static CardInfo[] GetCandidateCardInfos(JsonData data)
        {
            var count = data.Count;
            var candidateCardInfos = new CardInfo[count];
            for (var i = 0; i < count; i++)
            {
                candidateCardInfos[i] = new CardInfo(data[i]);
            }

            return candidateCardInfos;
        }

        private static CardInfo[] GetVotedCardInfos(JsonData data, IEnumerable<CardInfo> allCardInfos)
        {
            var count = data.Count;
            if (count == 0)
            {
                return null;
            }

            var votedCardInfos = new CardInfo[count];
            for (var i = 0; i < count; i++)
            {
                var cardId = data[i]["card_id"].ToInt();
                // Single throws unless exactly one candidate has this card_id, so every voted card
                // must appear exactly once among the candidates.
                votedCardInfos[i] = allCardInfos.Single(x => x.CardId == cardId);
            }

            return votedCardInfos;
        }
    }
}
