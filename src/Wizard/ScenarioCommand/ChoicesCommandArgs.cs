/*
 * Fills the choice command's arguments from key/value pairs, where each key is the position of its
 * setter: 0 text id, 1 tag, 2 result, 3 unlock chapter id.
 */
using System.Collections.Generic;
using System;

namespace Wizard.ScenarioCommand
{
    public class ChoicesCommandArgs : CommandArgsBase
    {
        public string TextId { get; private set; }
        public string Tag { get; private set; }
        public ScenarioResultType? Result { get; private set; }
        public string UnlockChapterId { get; private set; }

        public ChoicesCommandArgs(Dictionary<int, string> argDatas)
        {
            // There are no delay setters here, so DelayTimeSec stays 0 and IsCancelDelayExec stays
            // false. A missing key 2 leaves Result null.
            Action<string>[] setFuncs = {
                (value) => { TextId             = value; },
                (value) => { Tag                = value; },
                (value) => { Result             = (ScenarioResultType)int.Parse(value); },
                (value) => { UnlockChapterId    = value; }
            };

            SetArgs(setFuncs, argDatas);
        }
    }
}
