/*
 * Wraps one replay turn-move entry's label and button; a click plays the decide sound.
 */
using UnityEngine;

/** リプレイ巻き戻し項目 */
public class ReplayMoveTurnItem : MonoBehaviour
{
    [SerializeField]
    public UILabel Label;

    [SerializeField]
    public UIButton Button;

    /// <summary>
    /// 起動処理
    /// </summary>
    void Awake()
    {
        //ボタンコールバック登録
        EventDelegate.Set(Button.onClick, OnClickButton);
    }

    /// <summary>
    /// ボタン押下通知処理
    /// </summary>
    private void OnClickButton()
    {
        // Plays the sound only, with no other action here.
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
    }
}
