namespace Wizard
{
    public static partial class PracticeDeckSelectConfirmDialog
    {
        /// <summary>The confirmation for a first battle (not a rematch).</summary>
        public static void Create(DialogBase dialogDeckList, DeckData deck)
        {
            Create(dialogDeckList, deck, false);
        }
    }
}
