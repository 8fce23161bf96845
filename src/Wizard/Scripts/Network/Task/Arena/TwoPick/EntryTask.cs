/*
 * Two-pick version of the arena entry request. It sends the consume item type and, after the base
 * Parse succeeds, replaces both Wizard.Data.TwoPickEntry and Wizard.Data.TwoPickInfo with new
 * objects built from the response.
 */
using LitJson;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;

namespace Wizard.Scripts.Network.Task.Arena.TwoPick
{
    // 2PickモードEntryタスク.
    public class EntryTask : ArenaEntryTaskBase
    {
        // 引数
        public class ArenaTwoPickPrepareTaskParam : BaseParam
        {
            public int consume_item_type;
        }

        
        public EntryTask()
            : base()
        {
            type = ApiType.Type.ArenaTwoPickEntry;
        }
        
        public override void SetParameter(int consumeItemType)
        {
            ArenaTwoPickPrepareTaskParam param = new ArenaTwoPickPrepareTaskParam();

            param.consume_item_type = consumeItemType;

            Params = param;
        }

        protected override void SetResponseParams(JsonData data, JsonData headerData)
        {
            // Both objects are rebuilt, so nothing from an earlier two-pick run survives an entry.
            Wizard.Data.TwoPickEntry = new Entry(data);
            Wizard.Data.TwoPickInfo = new Network.Data.TaskData.Arena.TwoPickInfo(data, headerData);
        }
    }
}
