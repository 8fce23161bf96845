/*
 * Parses the server's vote scene JSON into a read-only snapshot: campaign, period, optional
 * announce id, premium display flags, candidate cards grouped by class, and the cards already
 * voted for. Candidates are parsed first because voted entries carry only a card id, which is
 * resolved against the candidate table to recover the card info and its class. A vote counts as
 * complete only when the voted list is non-null, and RootView uses that to choose between views.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LitJson;

namespace Wizard.PopularityVote.Leader
{
    public class SceneInfo
    {
        public int CampaignId { get; }
        public DateTime BeginTime { get; }
        public DateTime EndTime { get; }
        public int? AnnounceId { get; }
        public bool IsDisplayPremiumCard { get; }
        public bool IsDisplayPremiumCardTweetImage { get; }

        public IReadOnlyList<CardInfosWithClassId> CandidateCardInfosPerClass { get; }
        public IReadOnlyList<CardInfoWithClassId> VotedCardInfos { get; }
        
        // 投票済みかどうか
        public bool IsCompleteVote => VotedCardInfos != null;

        public SceneInfo(JsonData data)
        {
            CampaignId = data["campaign_id"].ToInt();
            // DateTime.Parse uses the invariant culture, so the server string must be in a format
            // that culture accepts.
            BeginTime = DateTime.Parse(data["begin_time"].ToString(), CultureInfo.InvariantCulture);
            EndTime = DateTime.Parse(data["end_time"].ToString(), CultureInfo.InvariantCulture);
            AnnounceId = GetAnnounceId(data["announce_id"]);
            IsDisplayPremiumCard = data["is_premium_card_vote"].ToInt() == 1;
            IsDisplayPremiumCardTweetImage = data["is_premium_card_tweet"].ToInt() == 1;
            CandidateCardInfosPerClass = GetCandidateCardInfosPerClass(data["candidate_leader_skin_list"]);
            VotedCardInfos = GetVotedCardInfos(data["voted_leader_skin_list"], CandidateCardInfosPerClass);
        }

        /// <summary>
        /// The server uses -1 for no announcement; any other value, including 0, becomes an id.
        /// </summary>
        private static int? GetAnnounceId(JsonData data)
        {
            var value = data.ToInt();
            return value == -1 ? null : (int?)value;
        }

        private static CardInfosWithClassId[] GetCandidateCardInfosPerClass(JsonData data)
        {
            var cardInfosPerClass = new List<CardInfosWithClassId>();
            foreach (string key in data.Keys)
            {
                // Each object key is parsed as a ClanType; the TryParse result is not checked, so
                // a key that fails to parse leaves classId at the enum's default value.
                CardBasePrm.ClanType.TryParse(key, out CardBasePrm.ClanType classId);
                var cardInfos = GetCandidateCardInfos(data[key]);
                cardInfosPerClass.Add(new CardInfosWithClassId(classId, cardInfos));
            }
            // Groups are ordered by ClanType value, not by the key order in the JSON.
            cardInfosPerClass = cardInfosPerClass.OrderBy(x => x.ClassId).ToList();

            return cardInfosPerClass.ToArray();
        }

        private static CardInfo[] GetCandidateCardInfos(JsonData data)
        {
            var count = data.Count;
            var cardInfos = new CardInfo[count];
            for (var i = 0; i < count; i++)
            {
                cardInfos[i] = new CardInfo(data[i]);
            }
            return cardInfos;
        }

        private static CardInfoWithClassId[] GetVotedCardInfos(JsonData data, IEnumerable<CardInfosWithClassId> cardInfosTable)
        {
            var count = data.Count;
            // An empty voted list becomes null rather than an empty array, which is what makes
            // IsCompleteVote false.
            if (count == 0)
            {
                return null;
            }

            var votedCardInfos = new List<CardInfoWithClassId>();
            for (var i = 0; i < count; i++)
            {
                var cardId = data[i]["card_id"].ToInt();
                // An id found in no candidate group yields a null card info with class NONE; the
                // results are then sorted by class, like the candidates.
                var cardInfo = FindCardInfo(cardInfosTable, cardId, out CardBasePrm.ClanType classId);
                votedCardInfos.Add(new CardInfoWithClassId(classId, cardInfo));
            }
            votedCardInfos = votedCardInfos.OrderBy(x => x.ClassId).ToList();
            return votedCardInfos.ToArray();
        }

        private static CardInfo FindCardInfo(IEnumerable<CardInfosWithClassId> cardInfosTable, int cardId, out CardBasePrm.ClanType classId)
        {
            foreach (var data in cardInfosTable)
            {
                // SingleOrDefault throws if the same card id appears twice within one class group.
                var result =
                    data.CardInfos.SingleOrDefault(x => x.CardId == cardId);
                if (result != null)
                {
                    classId = data.ClassId;
                    return result;
                }
            }
            classId = CardBasePrm.ClanType.NONE;
            return null;
        }
    }
}
