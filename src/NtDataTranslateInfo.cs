using Wizard;

/// <summary>
/// The texts and the server of the data transfer by e-mail: the dialogs' titles, bodies and
/// buttons, the address fields and their hints. They are read from the system texts each time
/// Init is called, so a language change shows in the next dialog.
/// </summary>
public class NtDataTranslateInfo
{
    public string serverUrl;
    public string buttonTitle;
    public string titleStatement;
    public string containStatement;
    public string titleEmail;
    public string titleSuccess;
    public string containSuccess;
    public string titleRebind;
    public string containRebind;
    public string titleTip;
    public string containTip;
    public string emailAddress1;
    public string emailAddress2;
    public string emailAddressTip1;
    public string emailAddressTip2;
    public string ERROR_TITLE;
    public string button_id1;
    public string button_id2;
    public string button_id3;
    public string button_id4;
    public string button_id5;
    public string button_id6;
    public string button_id7;

    private const string KEY = "DataTranslate_";

    public static NtDataTranslateInfo Init()
    {
        SystemText systemText = Data.SystemText;
        System.Func<string, string> get = name => systemText == null ? string.Empty : systemText.Get(KEY + name);
        var info = new NtDataTranslateInfo();
        info.serverUrl = Cute.CustomPreference.GetApplicationServerURL();
        info.buttonTitle = get("ButtonTitle");
        info.titleStatement = get("TitleStatement");
        info.containStatement = get("ContainStatement");
        info.titleEmail = get("TitleEmail");
        info.titleSuccess = get("TitleSuccess");
        info.containSuccess = get("ContainSuccess");
        info.titleRebind = get("TitleRebind");
        info.containRebind = get("ContainRebind");
        info.titleTip = get("TitleTip");
        info.containTip = get("ContainTip");
        info.emailAddress1 = get("EmailAddress1");
        info.emailAddress2 = get("EmailAddress2");
        info.emailAddressTip1 = get("EmailAddressTip1");
        info.emailAddressTip2 = get("EmailAddressTip2");
        info.ERROR_TITLE = get("ErrorTitle");
        info.button_id1 = get("Button1");
        info.button_id2 = get("Button2");
        info.button_id3 = get("Button3");
        info.button_id4 = get("Button4");
        info.button_id5 = get("Button5");
        info.button_id6 = get("Button6");
        info.button_id7 = get("Button7");
        return info;
    }
}
