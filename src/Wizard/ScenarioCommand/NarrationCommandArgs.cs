/*
 * Parses narration arguments by key: 0 text id, 1 voice id, 2 speed. There are no delay setters,
 * and a missing key leaves its property null.
 */
using System.Collections.Generic;
using System;

namespace Wizard.ScenarioCommand
{
    public class NarrationCommandArgs : CommandArgsBase
    {
        public string TextId { get; private set; }
        public string VoiceId { get; private set; }
        public int? Speed { get; private set; }

        public NarrationCommandArgs(Dictionary<int, string> argDatas)
        {
            Action<string>[] setFuncs = {
                (value) => { TextId             = value; },
                (value) => { VoiceId            = value; },
                (value) => { Speed              = int.Parse(value); }
            };

            SetArgs(setFuncs, argDatas);
        }
    }
}
