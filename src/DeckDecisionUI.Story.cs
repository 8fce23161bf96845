using Wizard;

public partial class DeckDecisionUI
{
    /// <summary>
    /// A deck shown outside any competition (the story's deck confirmation): no convention deck
    /// list applies to it.
    /// </summary>
    public void SetDeckData(DeckData deck)
    {
        SetDeckData(deck, null);
    }
}
