/*
 * Message-log entry for a choice point, holding the command index it came from, the texts of every
 * choice shown and which one was picked.
 */
#nullable enable
using System.Collections.Generic;

namespace Wizard.Scenario2.Player
{
    public class ChoiceLogData : IMessageLogData
    {
        public int CommandIndex { get; }
        public IReadOnlyList<string> ChoiceTexts { get; }
        /// <summary>
        /// Position of the picked text within ChoiceTexts.
        /// </summary>
        public int ChosenIndex { get; }

        public ChoiceLogData(int chosenCommandIndex, IReadOnlyList<string> choiceTexts, int chosenIndex)
        {
            CommandIndex = chosenCommandIndex;
            ChoiceTexts = choiceTexts;
            ChosenIndex = chosenIndex;
        }
    }
}
