/*
 * Bundles the values that describe one choice the player can pick: the text shown, a jump tag, an
 * ending type, a chapter id, and whether it was picked before.
 */
#nullable enable
namespace Wizard.Scenario2.Player
{
    public class ChoiceData
    {
        public string Text { get; }
        public string JumpDestinationTag { get; private set; }
        public ScenarioEndingType EndingType { get; private set; }
        public string UnlockChapterId { get; private set; }
        /// <summary>
        /// ChoiceWindow passes this to ChoicePlate.Init, which greys the text and shows the
        /// past-chosen mark when it is true.
        /// </summary>
        public bool IsChosenPast { get; }
        
        public ChoiceData(string text, string jumpDestinationTag, ScenarioEndingType endingType, string unlockChapterId, bool isChosenPast)
        {
            Text = text;
            JumpDestinationTag = jumpDestinationTag;
            EndingType = endingType;
            UnlockChapterId = unlockChapterId;
            IsChosenPast = isChosenPast;
        }
    }
}
