namespace Wizard.UI.LoginBonus
{
    /// <summary>
    /// The free card pack campaign's prize. Its rank is the "prize" of FreeCardPackBoxData: 1 is the
    /// winning gold ticket (the campaign's open effect), then the lower ranks.
    /// </summary>
    public class FreeCardPackItem
    {
        public enum PrizeTypeValue
        {
            Gold = 1,
            Silver,
            Bronze,
            SilverBox,
            Gold24H,
        }
    }
}
