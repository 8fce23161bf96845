using Wizard.Common;
using static Wizard.Data;
// using Wizard.Window.Factory.UI; (no such namespace; nothing here used it)
// using Wizard.Window.UI; (no such namespace; nothing here used it)
using UnityEngine;
namespace Wizard.Dialog
{
public class DeckDecisionColosseum : MonoBehaviour
{
#region SerializeField
    [SerializeField]
    private UILabel _descTextLabel;
    [SerializeField]
    private UILabel _deckNameTextLabel;
    [SerializeField]
    private UILabel _descText2Label;
#endregion
    /// <summary>
    /// Fills the three labels. inDeck must not be null, because its deck name is formatted into the
    /// Card_0299 text.
    /// </summary>
    public void Init(DeckData inDeck)
    {
        _descTextLabel.text = Wizard.Data.SystemText.Get("Card_0006");
        _deckNameTextLabel.text = Wizard.Data.SystemText.Get("Card_0299",inDeck.GetDeckName());
        _descText2Label.text = Wizard.Data.SystemText.Get("Colosseum_0081");
    }
}
}
