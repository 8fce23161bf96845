using UnityEngine;

/// <summary>
/// The root of the battle's UI: the menu and turn end buttons, the battery display, the mark
/// where the enemy's choice brave button sits. The battle menu can be turned off while the player
/// is in the middle of an operation and on again after it.
/// </summary>
public class BattleUIContainer : MonoBehaviour
{
    public BattleButtonControl ButtonControl;

    public GameObject Battery;

    /// <summary>Where the enemy's choice brave button is shown.</summary>
    public Transform EnemyChoiceBraveBtn;

    private bool _isEnableMenu = true;

    public bool IsEnableMenu()
    {
        return _isEnableMenu;
    }

    public void EnableMenu()
    {
        _isEnableMenu = true;
        if (ButtonControl != null)
            ButtonControl._isBattleMenuOptionsButtonPressable = true;
    }

    /// <summary>Turns the menu off; an open menu is closed unless told otherwise.</summary>
    public void DisableMenu(bool isCloseOpenMenu = true)
    {
        _isEnableMenu = false;
        if (ButtonControl == null)
            return;
        ButtonControl._isBattleMenuOptionsButtonPressable = false;
        if (isCloseOpenMenu && ButtonControl.IsBattleMenuOpen)
            ButtonControl.HideBattleMenu(true);
    }
}
