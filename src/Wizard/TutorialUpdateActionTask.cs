/*
 * Sends the current tutorial step together with an action number. The constructor turns off every
 * network check for this task, and with no Parse override, only the base parsing handles the
 * answer.
 */
using System;
using Cute;

namespace Wizard
{
    public class TutorialUpdateActionTask : BaseTask
    {
        public TutorialUpdateActionTask()
        {
            type = ApiType.Type.TutorialUpdateAction;
            SkipAllNetworkChecks();
        }

        public void SetParameter(int tutorial_step, int tutorial_action_number)
        {
            TutorialUpdateActionTaskParam param = new TutorialUpdateActionTaskParam();
            param.tutorial_step = tutorial_step;
            param.tutorial_action_number = tutorial_action_number;
            Params = param;
        }

        private class TutorialUpdateActionTaskParam : BaseParam
        {
            public int tutorial_step;
            public int tutorial_action_number;
        }
    }
}
