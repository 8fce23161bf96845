namespace Wizard
{
    /// <summary>
    /// The footer tabs as the solo and arena screens name them; the values are Footer's button indices.
    /// </summary>
    public static class UIFooterMenu
    {
        public enum FooterTab
        {
            HOME = (int)Footer.Category.Home,
            SOLO = (int)Footer.Category.Story,
            BATTLE = (int)Footer.Category.Battle,
            ARENA = (int)Footer.Category.Arena,
            CARD = (int)Footer.Category.Deck,
            SHOP = (int)Footer.Category.Shop,
            OTHER = (int)Footer.Category.Other,
        }
    }
}
