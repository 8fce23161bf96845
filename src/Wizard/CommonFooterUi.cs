namespace Wizard
{
    /// <summary>
    /// The footer tabs as the two pick screens name them; the values are Footer's button indices.
    /// </summary>
    public static class CommonFooterUi
    {
        public enum INDEX_ENUM
        {
            HOME = (int)Footer.Category.Home,
            SOLO = (int)Footer.Category.Story,
            BATTLE = (int)Footer.Category.Battle,
            CHALLENGE = (int)Footer.Category.Arena,
            CARD = (int)Footer.Category.Deck,
            SHOP = (int)Footer.Category.Shop,
            OTHER = (int)Footer.Category.Other,
        }
    }
}
