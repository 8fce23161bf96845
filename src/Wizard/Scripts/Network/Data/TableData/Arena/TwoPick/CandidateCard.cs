using LitJson;

namespace Wizard.Scripts.Network.Data.TableData.Arena.TwoPick
{
    /// <summary>
    /// One of the two card pairs offered at a two-pick turn. The fields keep the server's names, as
    /// the room sends the list on to the other seat and the watchers unchanged.
    /// </summary>
    public class CandidateCard
    {
        public int turn;
        public int cardId1;
        public int cardId2;

        public CandidateCard()
        {
        }

        public CandidateCard(JsonData data)
        {
            turn = int.Parse(data["turn"].ToString());
            cardId1 = int.Parse(data["cardId1"].ToString());
            cardId2 = int.Parse(data["cardId2"].ToString());
        }
    }
}
