using LitJson;

namespace Wizard.Scripts.Network.Data.TableData.Arena.TwoPick
{
	/// <summary>
	/// One side of a pick: a pair of cards offered at a turn (from 1); picking it sends its id.
	/// Field names are also the keys a room sends it under.
	/// </summary>
	public class CandidateCard
	{
		public int id;
		public int turn;
		public int cardId1;
		public int cardId2;

		public CandidateCard()
		{
		}

		/// <summary>
		/// From a candidate_card_list entry: {id, turn, card_id_1, card_id_2}.
		/// </summary>
		public CandidateCard(JsonData data)
		{
			id = data.GetValueOrDefault("id", 0);
			turn = data.GetValueOrDefault("turn", 0);
			cardId1 = data.GetValueOrDefault("card_id_1", 0);
			cardId2 = data.GetValueOrDefault("card_id_2", 0);
		}
	}
}
