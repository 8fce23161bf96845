/*
 * Displays one convention as a button. Initialize chooses the sprite and whether the deck-entry
 * deadline shows from the convention's status, and a click plays a sound and passes the stored
 * ConventionInfo to OnSelect.
 */
using Cute;
using UnityEngine;
using Wizard;

public class ConventionListPlate : MonoBehaviour
{
    private const string DECK_ENTRY_SPRITE = "btn_decklogin";
    private const string GAME_START_SPRITE = "btn_competition";
    
    [SerializeField]
    private UIButton _button;

    [SerializeField]
    private UILabel _conventionName;

    [SerializeField]
    private UILabel _deckSetTimeLimit;
    
    private ConventionInfo _conventionInfo;

    public System.Action<ConventionInfo> OnSelect { get; set; }
    
    private void Start()
    {
        // The stored info is read at click time, so Initialize has to run before a click for
        // OnSelect to receive a value.
        _button.onClick.Add(new EventDelegate(() =>
        {
            OnClickConvention();
        }));
    }

    public void Initialize(ConventionInfo convention)
    {
        _conventionInfo = convention;
        _conventionName.text = convention.Name;

        // GameStart plates hide the deadline label and use the competition sprite. Every other
        // status shows the deadline built from DeckEntryLimitText and uses the deck-entry sprite.
        if (convention.Status == ConventionInfo.ConventionStatus.GameStart)
        {
            _deckSetTimeLimit.gameObject.SetActive(false);
            _button.normalSprite = GAME_START_SPRITE;
        }
        else
        {
            _deckSetTimeLimit.gameObject.SetActive(true);
            _deckSetTimeLimit.text = Wizard.Data.SystemText.Get("Arena_0126", convention.DeckEntryLimitText);
            _button.normalSprite = DECK_ENTRY_SPRITE;
        }
    }

    //大会受付終了用
    public void FadeOutHide()
    {
        // Fades the button object out and deactivates it, and also disables the UIButton
        // component.
        FadeUtility.FadeOutObjectAndNonActive(_button.gameObject);
        _button.enabled = false;
    }

    private void OnClickConvention()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
        Cute.EventExtension.Call(OnSelect, _conventionInfo);
    }
}
