/*
 * Sends the tutorial step with a skip flag, given as 0 or 1. On success it replaces the user
 * tutorial object with a new one and updates the loaded tutorial data from the answer's data
 * block.
 */
using System;
using Cute;

namespace Wizard
{
    public class TutorialUpdateTask : BaseTask
    {
        public TutorialUpdateTask()
        {
            type = ApiType.Type.TutorialUpdate;
        }

        public void SetParameter(int tutorial_step, bool isSkip)
        {
            TutorialUpdateTaskParam param = new TutorialUpdateTaskParam();
            param.tutorial_step = tutorial_step;
            param.is_skip = isSkip ? 1 : 0;
            Params = param;
        }

        protected override int Parse()
        {
            int ret = base.Parse();
            // A failed answer returns before either tutorial store is touched.
            if (ret != ReturnCodeDef.Success)
            {
                return ret;
            }
            // チュートリアルデータのクリア
            Data.UserTutorial = new UserTutorial();
            Data.Load.data._userTutorial.Update(ResponseData["data"]);
            return ret;
        }

        public class TutorialUpdateTaskParam : BaseParam
        {
            public int tutorial_step;
            public int is_skip;
        }
    }
}
