/*
 * Adds the buttons of the title screen's menu panel: the cache-clear confirmation, the notice web
 * view, the support dialog, quitting the app and a two-step user-data deletion confirmation. Each
 * handler plays the common button sound first. The cache-clear and final deletion dialogs pass
 * ParentObject and the names "ClearCache" or "DeleteUserData" to SetReturnMsg, and
 * TitleUI.ShowMenu sets ParentObject to its own game object, which has public methods with those
 * names.
 */
using Wizard;
using UnityEngine;


public class TitleMenu : MonoBehaviour
{
    [SerializeField]
    protected UIButton BtnCacheClear = null;

	[SerializeField]
	protected UIButton BtnNewInfo =null;

	[SerializeField]
	protected UIButton BtnCs = null;

    [SerializeField]
    protected UIButton _quitBtn = null;

    [SerializeField]
    protected UIButton _deleteUserDataButton = null;

    // Use this for initialization
    private void Start()
    {
        // The lambdas are registered with NGUI's EventDelegate lists, so they are added to any
        // handlers the buttons already have.
        EventDelegate.Add(this.BtnCacheClear.onClick, () => ShowCacheClearInfo());
		EventDelegate.Add(this.BtnNewInfo.onClick, () => ShowWebViewInfo());
		EventDelegate.Add(this.BtnCs.onClick, () => ShowFAQInfo());
        // The quit button is always shown. The user-data deletion button is hidden here.
        _quitBtn.gameObject.SetActive(true);
        EventDelegate.Add(_quitBtn.onClick, () => Application.Quit());
        _deleteUserDataButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Must be set before a dialog button is pressed. TitleUI.ShowMenu sets it right after it
    /// instantiates the menu, which is before Start runs.
    /// </summary>
    public GameObject ParentObject;

    /// <summary>
    /// Only the cache-clear dialog is kept in this field. The deletion dialogs use locals.
    /// </summary>
    private DialogBase dia;

    /// <summary>
    /// お知らせを表示する
    /// </summary>
    public void ShowWebViewInfo()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

		UIManager.GetInstance().WebViewHelper.OpenWebView(WebViewHelper.WebViewType.INFO, null, null);
    }

	/// <summary>
	/// サポートを表示する
	/// </summary>
	private void ShowFAQInfo()
	{
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

        DialogSupport.Create();
	}

    /// <summary>
    /// キャッシュクリア確認ダイアログを開く
    /// </summary>
    private void ShowCacheClearInfo()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

        SystemText _text = Data.SystemText;

        dia = UIManager.GetInstance().CreateDialogClose();
        dia.SetSize(DialogBase.Size.M);
        dia.SetTitleLabel(_text.Get("Title_0007"));

        string textStr = _text.Get("Title_0008");
        dia.SetText(textStr);
        dia.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
        dia.SetButtonText(_text.Get("Dia_Title_001_Button"));
        // The empty strings fill the remaining SetReturnMsg arguments, which are left unused for
        // this dialog.
        dia.SetReturnMsg(ParentObject, "ClearCache", "", "", "");
        // 3000 is well above the depth of 1 that TitleUI.ShowMenu gives the menu dialog holding
        // this panel.
        dia.SetPanelDepth(3000);
    }

    /// <summary>
    /// ユーザーデータ削除の確認ダイアログを表示する
    /// </summary>
    private void OnClickDeleteUserDataButton()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

        DialogBase dia = UIManager.GetInstance().CreateDialogClose();
        dia.SetSize(DialogBase.Size.M);
        dia.SetTitleLabel(Data.SystemText.Get("Title_0046"));
        dia.SetText(Data.SystemText.Get("Title_0047"));
        dia.SetButtonLayout(DialogBase.ButtonLayout.RedBtn_CancelBtn);
        dia.SetButtonText(Data.SystemText.Get("Title_0048"));
        // The red button of this first dialog only opens the final confirmation. Nothing is
        // deleted at this step.
        dia.onPushButton1 = () => { OpenDeleteUserDataConfirmDialog(); };
        dia.SetPanelDepth(3000);
    }

    /// <summary>
    /// ユーザーデータ削除の最終確認ダイアログを発行する
    /// </summary>
    private void OpenDeleteUserDataConfirmDialog()
    {
        DialogBase dia = UIManager.GetInstance().CreateDialogClose();
        dia.SetSize(DialogBase.Size.M);
        dia.SetTitleLabel(Data.SystemText.Get("Title_0051"));
        dia.SetText(Data.SystemText.Get("Title_0049"));
        dia.SetButtonLayout(DialogBase.ButtonLayout.RedBtn_CancelBtn);
        dia.SetButtonText(Data.SystemText.Get("Title_0048"));
        // Only this second dialog names "DeleteUserData", so user data is deleted only after two
        // confirmations.
        dia.SetReturnMsg(ParentObject, "DeleteUserData", "", "", "");
        dia.SetPanelDepth(3000);
    }
}
