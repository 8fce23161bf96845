/*
 * Fills the dialog's three labels from system text entries, inserting the given deck's name into
 * the second, then sets up a toggle. Init needs the serialized labels and toggle assigned. The
 * toggle shows the stored competition-published preference and keeps it in sync.
 */
using UnityEngine;
using Wizard;
using Cute;


/// <summary>
/// コロシアム限定のデッキ決定用ダイアログ
/// </summary>
public class DeckDecisionCompetition : MonoBehaviour
{
	[SerializeField]
	private UILabel _descTextLabel;
	[SerializeField]
	private UILabel _deckNameTextLabel;
	[SerializeField]
	private UILabel _descText2Label;


    [SerializeField]
    private Wizard.Dialog.Setting.ItemToggle _toggle;
    
    public void Init( DeckData inDeck )
    {
        _descTextLabel.text = Wizard.Data.SystemText.Get("Card_0006");
        _deckNameTextLabel.text = Wizard.Data.SystemText.Get("Card_0299", inDeck.GetDeckName());
        _descText2Label.text = Wizard.Data.SystemText.Get("Colosseum_0081");
        
        SettingToggle();
    }

	protected Wizard.Dialog.Setting.ItemToggle SettingToggle()
	{
		var systemText = Wizard.Data.SystemText;
		var toggle = _toggle;
		toggle.SetTitleLabel( systemText.Get( "Colosseum_0085" ) );
		toggle.SetValue( Wizard.PlayerPrefsWrapper.GetBool( Wizard.PlayerPrefsWrapper.COMPETITION_PUBLISHED_SETTING ), true );
		// Every change reads the toggle's current value and writes it back to the same preference,
		// so the choice persists for later dialogs.
		toggle.AddChangeCallback( ()=>
			{
				bool isOn = toggle.GetValue();
				Wizard.PlayerPrefsWrapper.SetBool( Wizard.PlayerPrefsWrapper.COMPETITION_PUBLISHED_SETTING, isOn );
			} );
		toggle.SetActive_SeparatorLine( true );
		return toggle;
	}
}
