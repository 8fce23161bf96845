namespace Wizard
{
    /// <summary>
    /// The footer tabs by the view they open; the values are Footer's button indices.
    /// </summary>
    public static class FooterMenu
    {
        public enum ViewIndex
        {
            Home = (int)Footer.Category.Home,
            Story = (int)Footer.Category.Story,
            Battle = (int)Footer.Category.Battle,
            Competition = (int)Footer.Category.Arena,
            Deck = (int)Footer.Category.Deck,
            Shop = (int)Footer.Category.Shop,
            Other = (int)Footer.Category.Other,
        }
    }
}
