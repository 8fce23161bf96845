/*
 * Lazily created singleton that holds the transfer texts in TranslateInfo, plus the isTranslate
 * and curBindEmail state, and drives a chain of dialogs. HongKongMacaoUserConfirm leads to
 * ConfirmAgreement, then TraditionalChineseOnlyAgreement, ShowStatement and ShowAddress, and
 * ShowRebind also leads to ShowAddress. Each step opens the next only from its first button.
 * ShowAddress sends the entered address and then shows ShowSuccess. Several methods dereference
 * NtDataTranslate.Instance, so that component's Start must have run before they are called.
 */
using System;
using Cute;
using UnityEngine;
using Wizard;

public class NtDataTranslateManager
{
    /// <summary>
    /// Save-data key where any non-empty value means the main notice has been shown; ShowMainNotice
    /// writes "1".
    /// </summary>
    public const string FIRST_LOOK = "FIRST_LOOK";

    private static NtDataTranslateManager instance;

    public NtDataTranslateInfo TranslateInfo;

    /// <summary>
    /// On a translate click, chooses between the rebind dialog (true) and the notice chain (false).
    /// </summary>
    public bool isTranslate = false;

    /// <summary>
    /// Substituted by string.Format into containRebind and containTip.
    /// </summary>
    public string curBindEmail = "";

    public const int RC_ZENVALOR_DATA_TRANSACTION_SAME_EMAIL = 99401;
    public const int RC_ZENVALOR_DATA_TRANSACTION_RESPONE_ERROR = 99402;
    public const int RC_ZENVALOR_DATA_TRANSACTION_MAIL_ERROR = 99403;
    public const int RC_ZENVALOR_DATA_TRANSACTION_FREQUENTCY = 99404;
    public const int RC_ZENVALOR_DATA_TRANSACTION_DAILY_MAX = 99405;
    public const int RC_ZENVALOR_DATA_TRANSACTION_SYS_ERROR = 99406;
    public const int RC_ZENVALOR_DATA_TRANSACTION_CURL_ERROR = 99407;
    public const int RC_ZENVALOR_DATA_TRANSACTION_UNKNOWN_ERROR = 99408;

    /// <summary>
    /// Private, so GetInstance is the only way to obtain an instance.
    /// </summary>
    private NtDataTranslateManager()
    {
        TranslateInfo = NtDataTranslateInfo.Init();
    }

    public static NtDataTranslateManager GetInstance()
    {
        if (instance == null)
        {
            instance = new NtDataTranslateManager();
        }
        return instance;
    }

    public string GetTranslateInfoUrl()
    {
        // Nothing is inserted between serverUrl and the path, so serverUrl must end with a
        // separator.
        return string.Format("{0}{1}", TranslateInfo.serverUrl, "zenvalor_data_transaction/get_email_address");
    }

    public string GetSetTranslateInfoUrl()
    {
        return string.Format("{0}{1}", TranslateInfo.serverUrl, "zenvalor_data_transaction/set_email_address");
    }

    /// <summary>
    /// Returns false in every case, so the translate button is hidden and ShowDortedorStatement
    /// runs its callback at once.
    /// </summary>
    public bool CheckViewCanShow()
    {
        return false;
    }

    public void GetTranslateInfo(Action callBack = null)
    {
        // Rebuilds TranslateInfo, replacing what the constructor created, before its texts are
        // read.
        TranslateInfo = NtDataTranslateInfo.Init();
        NtDataTranslate.Instance.TxtTranslate.text = TranslateInfo.buttonTitle;

        // GetInstance() returns this same object, since it is the singleton.
        if (GetInstance().CheckViewCanShow())
            NtDataTranslate.Instance.BtnTranslate.SetActive(true);
        else
            NtDataTranslate.Instance.BtnTranslate.SetActive(false);

        callBack.Call();
    }

    public void ShowStatement()
    {
        var statementDialog = UIManager.GetInstance().CreateDialogClose(false, false);
        statementDialog.SetTitleLabel(TranslateInfo.titleStatement);
        statementDialog.SetText(TranslateInfo.containStatement, false);
        statementDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
        statementDialog.SetSize(DialogBase.Size.XL);
        statementDialog.SetButtonText(TranslateInfo.button_id1, TranslateInfo.button_id2);
        // Only the first button continues the flow; no handler is set for the second.
        statementDialog.onPushButton1 = () =>
        {
            ShowAddress();
        };
    }

    /// <summary>
    /// First dialog of the chain; its texts come from system text keys rather than TranslateInfo.
    /// </summary>
    public void HongKongMacaoUserConfirm()
    {
        var systemText = Data.SystemText;

        var checkDialog = UIManager.GetInstance().CreateDialogClose(false, false);
        checkDialog.SetTitleLabel(systemText.Get("Account_0142"));
        checkDialog.SetText(systemText.Get("Account_0143"), false);
        checkDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
        checkDialog.SetSize(DialogBase.Size.M);
        checkDialog.SetButtonText(systemText.Get("Common_0001"), systemText.Get("Common_0002"));
        checkDialog.onPushButton1 = () =>
        {
            ConfirmAgreement();
        };
    }

    public void ConfirmAgreement()
    {
        var systemText = Data.SystemText;

        var checkDialog = UIManager.GetInstance().CreateDialogClose(false, false);
        checkDialog.SetTitleLabel(systemText.Get("Account_0138"));
        checkDialog.SetText(systemText.Get("Account_0139"), false);
        checkDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
        checkDialog.SetSize(DialogBase.Size.M);
        checkDialog.SetButtonText(systemText.Get("Common_0001"), systemText.Get("Common_0002"));
        checkDialog.onPushButton1 = () =>
        {
            TraditionalChineseOnlyAgreement();
        };
    }

    public void TraditionalChineseOnlyAgreement()
    {
        var systemText = Data.SystemText;

        var checkDialog = UIManager.GetInstance().CreateDialogClose(false, false);
        checkDialog.SetTitleLabel(systemText.Get("Account_0140"));
        checkDialog.SetText(systemText.Get("Account_0141"), false);
        checkDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
        checkDialog.SetSize(DialogBase.Size.M);
        checkDialog.SetButtonText(systemText.Get("Common_0001"), systemText.Get("Common_0002"));
        checkDialog.onPushButton1 = () =>
        {
            ShowStatement();
        };
    }

    public void ShowAddress()
    {
        // A fresh copy of the InputObj template is made on each call and embedded in the dialog by
        // SetObj.
        var dataInput = UnityEngine.Object.Instantiate(NtDataTranslate.Instance.InputObj);
        var dialog = UIManager.GetInstance().CreateDialogClose(false, false);
        dialog.SetTitleLabel(TranslateInfo.titleEmail);
        dialog.SetText(string.Empty, false);
        dialog.SetButtonLayout(DialogBase.ButtonLayout.DecisionBtn);
        // Keeps the dialog open after the first button, so an invalid address shows an error while
        // the input stays editable. The dialog closes only in the network callback.
        dialog.isNotCloseWindowButton1 = true;
        dialog.SetSize(DialogBase.Size.XL);
        dialog.SetButtonText(TranslateInfo.button_id3);
        dialog.onPushButton1 = () =>
        {
            dataInput.UpLoadEmail(() =>
            {
                var task = new SetDataTranslateTask();

                // EmailAddress was set by UpLoadEmail just before it invoked this callback.
                task.SetParameter(dataInput.EmailAddress);

                Toolbox.NetworkManager.StartCoroutine(Toolbox.NetworkManager.Connect(task, delegate (NetworkTask.ResultCode resultCode)
                {
                    // Runs after the request finishes and shows success before closing the address
                    // dialog.
                    ShowSuccess();

                    dialog.Close();
                }));
            });
        };
        dialog.SetObj(dataInput.gameObject);
    }

    public void ShowSuccess()
    {
        var successDialog = UIManager.GetInstance().CreateDialogClose(false, false);
        successDialog.SetTitleLabel(TranslateInfo.titleSuccess);
        successDialog.SetText(TranslateInfo.containSuccess, false);
        successDialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        successDialog.SetSize(DialogBase.Size.XL);
        successDialog.SetButtonText(TranslateInfo.button_id4);
    }

    public void ShowRebind()
    {
        var rebindDialog = UIManager.GetInstance().CreateDialogClose(false, false);
        rebindDialog.SetTitleLabel(TranslateInfo.titleRebind);
        rebindDialog.SetText(string.Format(TranslateInfo.containRebind, curBindEmail), false);
        rebindDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
        rebindDialog.SetSize(DialogBase.Size.XL);
        rebindDialog.SetButtonText(TranslateInfo.button_id5, TranslateInfo.button_id6);
        rebindDialog.onPushButton1 = () =>
        {
            ShowAddress();
        };
    }

    public void ShowRejectLogin(Action callback = null)
    {
        // The same 330 creates the error dialog and, as text, is passed to the contact button
        // setting.
        var dialog = Wizard.ErrorDialog.Dialog.Create(330);
        dialog.SetTitleLabel(TranslateInfo.titleTip);
        dialog.SetText(string.Format(TranslateInfo.containTip, curBindEmail), false);
        dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        dialog.SetSize(DialogBase.Size.XL);
        dialog.SetButtonText(TranslateInfo.button_id7);
        dialog.SetVisibleContactButton(false, 330.ToString());
        dialog.onPushButton1 = () =>
        {
            // The callback runs only when OK is pushed.
            callback.Call();
        };
    }
    
    /// <summary>
    /// Button visibility follows CheckViewCanShow, and when the button is hidden the callback runs
    /// at once. Otherwise the main notice appears only while FIRST_LOOK is empty, and if it is not
    /// empty the callback runs.
    /// </summary>
    public void ShowDortedorStatement(Action callback, bool fromTitle = false)
    {
        if (CheckViewCanShow())
            NtDataTranslate.Instance.BtnTranslate.SetActive(true);
        else
        {
            NtDataTranslate.Instance.BtnTranslate.SetActive(false);
            callback.Call();
            return;
        }

        if (string.IsNullOrEmpty(Toolbox.SavedataManager.GetString(FIRST_LOOK, "")))
            ShowMainNotice(callback, fromTitle);
        else
            callback.Call();
    }

    public void ShowMainNotice(Action callback, bool fromTitle = false)
    {
        if (fromTitle)
        {
            string currentLanguage = Toolbox.SavedataManager.GetString("LANG_SETTING", "");

            // Example: with language "Jpn", or with the tutorial not cleared, the callback runs
            // immediately and FIRST_LOOK is not written.
            if (!GameStartCheckTask.IsTutorialClear || (currentLanguage != "Eng" && currentLanguage != "Cht"))
            {
                callback.Call();
                return;
            }
        }

        var systemText = Data.SystemText;

        var dialog = UIManager.GetInstance().CreateDialogClose(false, false);
        dialog.SetTitleLabel(systemText.Get("Account_0111"));
        dialog.SetText(systemText.Get("Account_0112"), false);
        dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        dialog.SetSize(DialogBase.Size.XL);
        dialog.onPushButton1 = () =>
        {
            callback.Call();
        };
        dialog.SetOnClickUrl();

        // Written as soon as the dialog is created, before OK is pressed, so the notice counts as
        // seen even if the button is never pushed.
        Toolbox.SavedataManager.SetString(FIRST_LOOK, "1");
    }
}
