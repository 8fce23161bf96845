namespace Wizard.AutoTest
{
    /// <summary>
    /// The automated battle test's manager: how it names the cards of a battle step.
    /// </summary>
    public class AutoTestBattleMgr
    {
        /// <summary>
        /// A card as a test step names it: its text (name or id) and where it is; -1 as the index
        /// stands for any card of that text, 0 for a number that is not asked.
        /// </summary>
        public class CardInfo
        {
            public string CardText { get; private set; }
            public int Place { get; private set; }
            public int Index { get; private set; }
            public int Cost { get; private set; }
            public int Attack { get; private set; }
            public int Life { get; private set; }

            public CardInfo(string cardText, int place, int index, int cost, int attack, int life)
            {
                CardText = cardText;
                Place = place;
                Index = index;
                Cost = cost;
                Attack = attack;
                Life = life;
            }
        }
    }
}
