/*
 * Abstract base for arena entry requests. GetTaskInstance maps a mode number to a concrete task:
 * mode 1 gives the two-pick EntryTask, and any other mode gives null. Parse runs the base parse
 * and stops on any result other than 1. It then updates the player's held goods from
 * data.reward_list and passes data and data_headers to the subclass through SetResponseParams.
 */
using LitJson;

namespace Wizard.Scripts.Network.Task.Arena
{
    public abstract class ArenaEntryTaskBase: BaseTask
    {
        public static ArenaEntryTaskBase GetTaskInstance(int mode)
        {
            ArenaEntryTaskBase instance = null;

            if (mode == 1)
            {
                instance = new TwoPick.EntryTask();
            }

            return instance;
        }
        
        public abstract void SetParameter(int consumeItemType);
        
        protected override int Parse()
        {
            int result = base.Parse();

            if (result != 1)
            {
                return result;
            }

            // 複数回戦モードレスポンスパラメータ格納.
            PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(ResponseData["data"]["reward_list"]);

            SetResponseParams(ResponseData["data"], ResponseData["data_headers"]);

            return result;
        }
        
        protected abstract void SetResponseParams(JsonData data, JsonData headerData);
    }
}
