namespace Wizard
{
    /// <summary>
    /// The footer buttons as the my-page items name them; the values index Footer._underButtons.
    /// </summary>
    public static class MyPageMenuFooter
    {
        public enum FOOTER_BUTTON_IDX
        {
            HOME = (int)Footer.Button.HOME,
            SOLO = (int)Footer.Button.SINGLE_PLAY,
            BATTLE = (int)Footer.Button.BATTLE,
            ARENA = (int)Footer.Button.ARENA,
            CARD = (int)Footer.Button.CARD,
            SHOP = (int)Footer.Button.SHOP,
            OTHER = (int)Footer.Button.OTHER,
        }
    }
}
