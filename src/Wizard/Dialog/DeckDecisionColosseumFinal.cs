/*
 * Fills a colosseum deck-confirmation panel's three labels from system text, putting the chosen
 * deck's name in the middle one, and binds a toggle to a saved boolean preference. Init sets the
 * labels, then calls SettingToggle, which titles the toggle, loads its state from
 * PlayerPrefsWrapper and registers a callback that stores each change. SetToggleActive shows or
 * hides the toggle separately.
 */
using Wizard;
using static Wizard.Data;
// using Wizard.Window.Factory.UI; (no such namespace; nothing here used it)
// using Wizard.Window.UI; (no such namespace; nothing here used it)
using Wizard.Dialog.Setting;
using UnityEngine;
namespace Wizard.Dialog
{
public class DeckDecisionColosseumFinal : MonoBehaviour
{
#region SerializeField
    [SerializeField]
    private UILabel _descTextLabel;
    [SerializeField]
    private UILabel _deckNameTextLabel;
    [SerializeField]
    private UILabel _descText2Label;
    [SerializeField]
    private ItemToggle _toggle;
#endregion
    public void Init(DeckData inDeck)
    {
        _descTextLabel.text = Wizard.Data.SystemText.Get("Card_0006");
        _deckNameTextLabel.text = Wizard.Data.SystemText.Get("Card_0299",inDeck.GetDeckName());
        _descText2Label.text = Wizard.Data.SystemText.Get("Colosseum_0081");
        // The returned toggle is discarded here; the call is made only for its setup of _toggle.
        SettingToggle();
    }
    protected ItemToggle SettingToggle(){
        var systemText = Wizard.Data.SystemText;
        var item = _toggle;
        item.SetTitleLabel( systemText.Get("Colosseum_0085"));
        item.SetValue( Wizard.PlayerPrefsWrapper.GetBool(Wizard.PlayerPrefsWrapper.COLOSSEUM_PUBLISHED_SETTING), true);
        // The value is read inside the callback, so the stored preference always matches the
        // toggle's latest state.
        item.AddChangeCallback(()=>{
            var result = item.GetValue();
            Wizard.PlayerPrefsWrapper.SetBool(Wizard.PlayerPrefsWrapper.COLOSSEUM_PUBLISHED_SETTING,result);
        });
        item.SetActive_SeparatorLine(true);
        return item;
    }
    /// <summary>
    /// 表示・非表示
    /// </summary>
    /// <param name="isActive"></param>
    public void SetToggleActive(bool isActive)
    {
        _toggle.gameObject.SetActive(isActive);
    }

}
}
