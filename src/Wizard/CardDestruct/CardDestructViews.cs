namespace Wizard.CardDestruct
{
    /// <summary>
    /// The card details as the card destruction screen shows them: the shared card detail view,
    /// under the screen's own prefab.
    /// </summary>
    public class CardDetailUI : global::CardDetailUI
    {
    }

    /// <summary>
    /// The confirmation of destroying the picked cards, as the card destruction screen shows it.
    /// </summary>
    public class DestructCardConfirmView : global::Wizard.DestructCardConfirmView
    {
    }
}
