/*
 * Log entry for summary text; its CommandIndex is fixed at int.MinValue, so the dialog keeps only
 * one.
 */
namespace Wizard.Scenario2.Player
{
    public class SummaryLogData : IMessageLogData
    {
        public int CommandIndex => int.MinValue;
        public string SummaryText { get; }

        public SummaryLogData(string summaryText)
        {
            SummaryText = summaryText;
        }
    }
}
