/*
 * Holds the replay turn-move buttons assigned in the inspector and, on Awake, gives the back, menu
 * and forward buttons a click handler that plays the decide sound.
 */
using UnityEngine;

/** リプレイ巻き戻しボタン */
public class ReplayMoveTurnButton : MonoBehaviour
{
    [SerializeField]
    public UIButton BackButton;

    [SerializeField]
    public UIButton MenuButton;

    [SerializeField]
    public UIButton ForwardButton;

    [SerializeField]
    public UIButton StopReplayButton;

    [SerializeField]
    public UIButton ForwardReplayButton;

    /// <summary>
    /// 起動処理
    /// </summary>
    void Awake()
    {
        //ボタンコールバック登録
        EventDelegate.Set(BackButton.onClick,           OnClickButton);
        // EventDelegate.Set replaces any click handlers already on the button rather than adding
        // to them.
        EventDelegate.Set(MenuButton.onClick,           OnClickButton);
        EventDelegate.Set(ForwardButton.onClick,        OnClickButton);
    }

    /// <summary>
    /// ボタン押下通知処理
    /// </summary>
    private void OnClickButton()
    {
        // Plays the sound only; any turn-move action is handled elsewhere.
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
    }
}
