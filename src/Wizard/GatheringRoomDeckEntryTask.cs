/*
 * Registers decks for a gathering room by sending their ids as an integer array.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
    public class GatheringRoomDeckEntryTask : BaseTask
    {
        public GatheringRoomDeckEntryTask()
        {
            type = ApiType.Type.GatheringRoomDeckEntry;
        }
        /// <summary>
        /// パラメータ設定
        /// </summary>
        public void SetParameter(List<DeckData> deckList)
        {
            var param = new GatheringRoomDeckEntryTaskParam();
            // Ids keep the list's order and any repeats; an empty list sends an empty array.
            param.deck_no_list = deckList.Select(deck => deck.GetDeckID()).ToArray();
            Params = param;
        }

        public class GatheringRoomDeckEntryTaskParam : BaseParam
        {
            public int[] deck_no_list;
        }
    }
}
