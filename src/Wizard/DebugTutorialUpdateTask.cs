/*
 * Sends a tutorial step to the debug tutorial-update API. On success it throws away the locally
 * held tutorial state.
 */
namespace Wizard
{
    /// <summary>
    /// チュートリアル情報更新(デバッグメニュー操作用)API
    /// </summary>
    public class DebugTutorialUpdateTask : BaseTask
    {
        public class DebugTutorialUpdateTaskParam : BaseParam
        {
            public int tutorial_step;
        }

        public void SetParameter(int tutorial_step)
        {
            DebugTutorialUpdateTaskParam param = new DebugTutorialUpdateTaskParam();

            param.tutorial_step = tutorial_step;

            Params = param;
        }
        
        public DebugTutorialUpdateTask()
        {
            type = ApiType.Type.DebugTutorialUpdate;
        }

        protected override int Parse()
        {
            int ret = base.Parse();

            if (ret != ReturnCodeDef.Success)
            {
                return ret;
            }

            // Replaces Data.UserTutorial with a fresh default UserTutorial instead of reading
            // tutorial data from the response. A failed call returns before this line and keeps
            // the old object.
            Data.UserTutorial = new UserTutorial();
            
            return ret;
        }
    }
}
