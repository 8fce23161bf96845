/*
 * Turns a JSON array into a list of CandidateCard objects, in the same order.
 */
using System.Collections.Generic;
using LitJson;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;

namespace Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick
{
    public class CandidateCardInfo
    {
        public List<CandidateCard> candidateCards;

        /// <summary>
        /// Leaves candidateCards null; only the JSON constructor creates the list.
        /// </summary>
        public CandidateCardInfo()
        {
        }

        public CandidateCardInfo(JsonData data)
        {
            // An empty array gives an empty list, not null.
            candidateCards = new List<CandidateCard>();
            for (int i = 0; i < data.Count; i++)
            {
                var candidateCard = new CandidateCard(data[i]);
                candidateCards.Add(candidateCard);
            }
        }
    }
}
