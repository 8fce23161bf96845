/*
 * Input panel for an email address and its confirmation. Start reads the texts from the manager's
 * TranslateInfo, and both fields re-validate on every change to show a tip. UpLoadEmail stores the
 * address and runs the callback only when validation passes. Otherwise it opens an error dialog
 * and the callback is not run.
 */
using System;
using System.Text.RegularExpressions;
using Cute;
using UnityEngine;

public class NtDataTranslateInput : MonoBehaviour
{
    public UIInput InputEmail1;
    public UIInput InputEmail2;
    public UILabel TxtEmailTitle1;
    public UILabel TxtEmailTitle2;
    public UILabel TxtEmailTip;
    public string EmailAddress;

    private NtDataTranslateInfo info;

    void Start()
    {
        initUI();
        initEventListener();
    }

    private void initUI()
    {
        info = NtDataTranslateManager.GetInstance().TranslateInfo;
        TxtEmailTitle1.text = info.emailAddress1;
        TxtEmailTitle2.text = info.emailAddress2;
        TxtEmailTip.text = string.Empty;
    }

    private void initEventListener()
    {
        EventDelegate.Add(InputEmail1.onChange, onValueChange);
        EventDelegate.Add(InputEmail2.onChange, onValueChange);
    }

    private void onValueChange()
    {
        // A mismatch tip is held back while the confirmation field is still empty, so typing the
        // first address alone shows no mismatch.
        if (checkInput().Equals(info.emailAddressTip1))
        {
            if (!string.IsNullOrEmpty(InputEmail2.value))
            {
                TxtEmailTip.text = checkInput();
            }
            else
            {
                TxtEmailTip.text = "";
            }

        }
        else
        {
            TxtEmailTip.text = checkInput();
        }
    }

    private string checkInput()
    {
        var tip = string.Empty;
        var email1 = InputEmail1.value;
        var email2 = InputEmail2.value;

        if (string.IsNullOrEmpty(email1))
        {
            tip = info.emailAddressTip2;
        }
        else if (!Regex.IsMatch(email1, @"(?i)^([a-z0-9\+_\-]+)(\.[a-z0-9\+_\-]+)*@([a-z0-9\-]+\.)+[a-z]{2,6}$"))
        {
            tip = info.emailAddressTip2;
        }
        else if (!email2.Equals(email1))
        {
            tip = info.emailAddressTip1;
        }

        return tip;
    }

    public void UpLoadEmail(Action callback)
    {
        var check = checkInput();

        if (string.IsNullOrEmpty(check))
        {
            EmailAddress = InputEmail1.value;
            callback.Call();
        }
        else
        {
            var dialog = UIManager.GetInstance().CreateDialogClose(false, false);
            dialog.SetTitleLabel(info.ERROR_TITLE);
            dialog.SetText(check, false);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.DecisionBtn);
            dialog.SetPanelDepth(6000, false);
        }
    }
}
