namespace Wizard.AutoTest
{
    /// <summary>
    /// The automated battle test's manager: how it names the cards of a battle step.
    /// </summary>
    public class AutoTestBattleMgr
    {
        /// <summary>
        /// A card as a test step names it: its text (name or id) and where it is; -1 as the index
        /// stands for any card of that text, 0 for a number that is not asked. Nothing in the
        /// program reads the step's values back, so none is kept.
        /// </summary>
        public class CardInfo
        {
            public CardInfo(string cardText, int place, int index, int cost, int attack, int life)
            {
            }
        }
    }
}
