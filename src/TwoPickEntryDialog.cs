/*
 * Supplies the 2pick settings to the shared arena entry dialog: the text IDs, the ticket icon, the
 * challenge-ticket count and the 2pick entry data. After the base entry step, it records the mode
 * and chosen pay type in TwoPickUI's static fields and switches to the 2pick scene.
 */
using UnityEngine;

/// <summary>
/// 2pick参加選択ダイアログ
/// </summary>
public class TwoPickEntryDialog : ArenaEntryDialogBase
{
    /// <summary>
    /// ダイアログの初期化
    /// </summary>
    override protected void Init()
    {
        _mainTextId = "Arena_0035";
        _ticketSpriteName = "icon_2pick_s";
        _arenaNameTextId = "Arena_0042";
    }

    /// <summary>
    /// チケットの数の取得
    /// </summary>
    /// <returns>チケットの数</returns>
    override protected int GetTicketNum()
    {
        // The ticket count shown in the dialog is the user's challenge-ticket count.
        return Wizard.PlayerStaticData.UserChallengeTicketNum;
    }

    /// <summary>
    /// エントリーデータの取得
    /// </summary>
    /// <returns>エントリーデータ</returns>
    override protected ArenaEntryDataBase GetEntryData()
    {
        return Wizard.Data.ArenaData.TwoPickData;
    }

    /// <summary>
    /// Entry
    /// </summary>
    override protected void Entry()
    {
        // The base step runs first, and the static fields are set before the scene change is
        // requested.
        base.Entry();

        TwoPickUI.mode = TwoPickUI.eARENA_MODE.TWOPICK;
        TwoPickUI.payType = this._payType;

        // 2pick画面に飛ぶ
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.TwoPick);
    }
}
