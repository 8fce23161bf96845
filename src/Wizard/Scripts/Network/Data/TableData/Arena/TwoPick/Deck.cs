using LitJson;

namespace Wizard.Scripts.Network.Data.TableData.Arena.TwoPick
{
	/// <summary>
	/// A two-pick deck being drafted: its entry, class, leader skin, the cards picked so far and
	/// whether the last pick is done. Field names are also the keys a room sends it under.
	/// </summary>
	public class Deck
	{
		public const int DECK_CARD_NUM = 30;

		public int entryId;
		public int classId;
		public int skinId;
		public int[] cardIds = new int[0];
		public bool isSelectCompleted;

		public Deck()
		{
		}

		/// <summary>
		/// From a deck_info answer: {entry_id, class_id, skin_id, card_ids, is_select_completed}.
		/// Without is_select_completed the deck counts as complete once it holds 30 cards.
		/// </summary>
		public Deck(JsonData data)
		{
			if (data == null || !data.IsObject)
			{
				return;
			}
			entryId = data.GetValueOrDefault("entry_id", 0);
			classId = data.GetValueOrDefault("class_id", 0);
			skinId = data.GetValueOrDefault("skin_id", 0);
			JsonData ids;
			if (data.TryGetValue("card_ids", out ids) && ids != null && ids.IsArray)
			{
				cardIds = new int[ids.Count];
				for (int i = 0; i < ids.Count; i++)
				{
					cardIds[i] = ids[i].ToInt();
				}
			}
			isSelectCompleted = data.ContainsKey("is_select_completed")
				? data["is_select_completed"].ToBoolean()
				: cardIds.Length >= DECK_CARD_NUM;
		}
	}
}
