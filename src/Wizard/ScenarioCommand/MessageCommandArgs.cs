/*
 * Parses message arguments by key: 0 message id, 1 text id, 2 speed. There are no delay setters,
 * so the base delay stays 0, and a missing key 2 leaves Speed null.
 */
using System.Collections.Generic;
using System;

namespace Wizard.ScenarioCommand
{
    public class MessageCommandArgs : CommandArgsBase
    {
        public string ID { get; private set; }
        public string TextId { get; private set; }
        public int? Speed { get; private set; }

        public MessageCommandArgs(Dictionary<int, string> argDatas)
        {
            Action<string>[] setFuncs = {
                (value) => { ID                 = value; },
                (value) => { TextId             = value; },
                (value) => { Speed              = int.Parse(value); }
            };

            SetArgs(setFuncs, argDatas);
        }
    }
}
