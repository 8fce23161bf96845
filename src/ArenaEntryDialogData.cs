/*
 * Holds inspector references for an entry dialog, which ArenaEntryDialogBase reads in Start. The
 * ticket and rupy groups are optional, each switched on by its title label being assigned; the
 * crystal group and the three buttons are used without null checks.
 */
using UnityEngine;

public class ArenaEntryDialogData : MonoBehaviour
{
    /// <summary>
    /// Prefab instantiated inside each confirmation popup; it must carry an ArenaBuyDialog.
    /// </summary>
    public GameObject BuyDialogObject;
    
    public UILabel _mainText;

    public UISprite _ticketSprite;

    public UIButton _ticketButton;
    public UIButton _rupyButton;
    public UIButton _crystalButton;

    //TICKET部分

    public UILabel _ticketHaveTitle;
    public UILabel _ticketHaveNum;
    public UILabel _ticketHaveUnit;

    public UILabel _ticketButtonTitle;
    public UILabel _ticketButtonSubTitle;
    public UILabel _ticketButtonUseNum;

    //ルピー部分
    public UILabel _rupyHaveTitle;
    public UILabel _rupyHaveNum;
    public UILabel _rupyHaveUnit;

    public UILabel _rupyButtonTitle;
    public UILabel _rupyButtonSubTitle;
    public UILabel _rupyButtonUseNum;

    //クリスタル部分
    public UILabel _crystalHaveTitle;
    public UILabel _crystalHaveNum;
    public UILabel _crystalHaveUnit;

    public UILabel _crystalButtonTitle;
    public UILabel _crystalButtonSubTitle;
    public UILabel _crystalButtonUseNum;
}
