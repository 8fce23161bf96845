/*
 * Fills three serialized labels from system text entries, inserting the given deck's name into the
 * second; unlike the competition dialog it sets up no toggle.
 */
using UnityEngine;
using Wizard;
using Cute;


/// <summary>
/// クエストでBOSS RUSH限定のデッキ決定用ダイアログ
/// </summary>
public class DeckDecisionQuestBossRush : MonoBehaviour
{
	[SerializeField]
	private UILabel _descTextLabel;
	[SerializeField]
	private UILabel _deckNameTextLabel;
	[SerializeField]
	private UILabel _descText2Label;
    
    public void Init( DeckData inDeck )
    {
        _descTextLabel.text = Wizard.Data.SystemText.Get("Card_0006");
        _deckNameTextLabel.text = Wizard.Data.SystemText.Get("Card_0299", inDeck.GetDeckName());
        _descText2Label.text = Wizard.Data.SystemText.Get("Colosseum_0081");
	}
}
