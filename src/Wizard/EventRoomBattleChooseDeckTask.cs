/*
 * Submits the decks chosen for an event room as a JSON map from deck id to a 1-based group number.
 */
using System.Collections.Generic;
using Wizard;
using LitJson;

namespace Wizard
{
    public class EventRoomBattleChooseDeckTask : BaseTask
    {
        public int result_reason;

        private bool _isEventMode;

        public EventRoomBattleChooseDeckTask()
        {
            type = ApiType.Type.EventRoomMultiDeckSet;
        }

        public void SetParameter(string room_id, List<DeckData> deckList)
        {
            var param = new EventRoomBattleChooseDeckTaskParam();
            param.room_id = room_id;

            var fixedDeckList = new Dictionary<string, string>();
            // Each deck gets the 1-based position of the first list entry with its id, so ids [5,
            // 8] become {"5":"1","8":"2"}. Ids must be distinct because a repeated id makes
            // Dictionary.Add throw.
            for (int i = 0; i < deckList.Count; i++)
            {
                var deckId = deckList[i].GetDeckID();
                var groupNo = 0;
                for (int j = 0; j < deckList.Count; j++)
                {
                    var deck = deckList[j];
                    if (deck.GetDeckID() == deckId)
                    {
                        groupNo = j + 1;
                        break;
                    }
                }
                fixedDeckList.Add(deckId.ToString(), groupNo.ToString());
            }

            // The map is serialized to a JSON string and sent in a single string field.
            param.deck_no_list = JsonMapper.ToJson(fixedDeckList);
            Params = param;
        }

        public class EventRoomBattleChooseDeckTaskParam : BaseParam
        {
            public string room_id;
            public string deck_no_list;
        }
    }
}
