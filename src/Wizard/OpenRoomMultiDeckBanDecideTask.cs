/*
 * Sends the chosen deck for the multi-deck ban decision in an open room, using the deck's id as
 * entry_num; the reply is handled only by BaseTask.
 */
namespace Wizard
{
    public class OpenRoomMultiDeckBanDecideTask : BaseTask
    {
        public OpenRoomMultiDeckBanDecideTask()
        {
            type = ApiType.Type.OpenRoomMultiDeckBanDecideBan;
        }

        public void SetParameter(DeckData deck)
        {
            OpenRoomMultiDeckBanDecideTaskParam p = new OpenRoomMultiDeckBanDecideTaskParam();

            p.entry_num = deck.GetDeckID();
            this.Params = p;
        }

        public class OpenRoomMultiDeckBanDecideTaskParam : BaseParam
        {
            public int entry_num;
        }
    }
}
