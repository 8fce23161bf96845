/*
 * Builds the contact dialog, where checkbox rows let the player choose which details to attach and
 * OK opens a support URL that carries them as query parameters. Create sets up the dialog and
 * hooks OK, Start labels the rows and wires their toggles, and GetUrl reads each row's check state
 * when OK is pressed.
 */
using UnityEngine;
using Wizard;
using Cute;

// お問い合わせ情報を送信ダイアログ
public class DialogSupport : MonoBehaviour
{
    [SerializeField]
    private UITable _table;
    /// <summary>
    /// Table rows in child order; row i matches Info value i, so the child order decides which
    /// detail each checkbox controls.
    /// </summary>
    private GameObject[] _items;
    const string CHECK_ON = "btn_check_on";
    const string CHECK_OFF = "btn_check_off";
    const string USERID = "&userid=";
    const string APPVERSION = "&appver=";
    const string OSVERSION = "&osver=";
    const string DEVICE = "&device=";
    const string ERRORCODE = "&errorcode=";
    const string COUNTRY = "&country=";
    const string CITY = "&city=";
    public string ErrorCode { get; set; }
    /// <summary>
    /// The ordinal values index _items, so this order must match the table rows and the sysids
    /// labels in Start.
    /// </summary>
    private enum Info
    {
        UserId,
        AppVersion,
        OsVersion,
        Device,
    }

    public static DialogBase Create(string errorCode = null)
    {
        // ダイアログ作成
        DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
        dialog.SetSize(DialogBase.Size.XL);
        SystemText SysText = Data.SystemText;
        dialog.SetTitleLabel(SysText.Get("Contact_Dialog_001_Header"));
        dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        dialog.SetButtonText(SysText.Get("Contact_Dialog_001_Button"));
        GameObject dialogObj = Instantiate(UIManager.GetInstance().SupportDialogPrefab);
        dialog.SetObj(dialogObj);
        var ds = dialogObj.GetComponent<DialogSupport>();
        ds.ErrorCode = errorCode;
        // The URL is built when OK is pressed, so it reflects the checkboxes at that moment. It
        // opens only after the web view preparation and the trace log upload have both called
        // back.
        dialog.onPushButton1 = () =>
        {
            string url = ds.GetUrl();
            UIManager.GetInstance().WebViewHelper.PrepareOpenUrl(() => {
                LocalLog.SendAllClientTraceLog(()=>{
                    Application.OpenURL(url);
                });
            });
        };

        return dialog;
    }

    public void Start()
    {
        string[] sysids = new string[]{
            "Contact_Dialog_002",
            "Contact_Dialog_003",
            "Contact_Dialog_004",
            "Contact_Dialog_001_dmm",
        };

        int child = _table.transform.childCount;
        _items = new GameObject[child];
        for (int i = 0; i < child; ++i)
        {
            _items[i] = _table.transform.GetChild(i).gameObject;
            var bt = _items[i].GetComponentInChildren<UIButton>();
            var sp = _items[i].GetComponentInChildren<UISprite>();
            _items[i].GetComponentInChildren<UILabel>().text =
                Data.SystemText.Get(sysids[i]);
            // A row counts as checked when its button's normalSprite is CHECK_ON; a click reads
            // the visible sprite name and swaps the normal and pressed sprites to flip that state.
            bt.onClick.Add(new EventDelegate(()=>{
                if(sp.spriteName == CHECK_OFF) {
                    bt.normalSprite = CHECK_ON;
                    bt.pressedSprite = CHECK_OFF;
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
                } else {
                    bt.normalSprite = CHECK_OFF;
                    bt.pressedSprite = CHECK_ON;
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_OFF);
                }
            }));
        }
    }

    private bool IsChecked(Info info)
    {
        // Details with no matching row count as unchecked, so a table with fewer rows leaves them
        // out.
        if(info >= (Info)_items.Length) {
            return false;
        }
        return _items[(int)info].GetComponentInChildren<UIButton>().normalSprite == CHECK_ON;
    }

    public string GetUrl()
    {
        const string SYSID = "URL_0013_steam";
        string result = Data.SystemText.Get(SYSID);

        // The user ID is added only when its box is checked and the viewer ID is not zero.
        if(IsChecked(Info.UserId) &&
           PlayerStaticData.UserViewerID != 0) {
            result += USERID + PlayerStaticData.UserViewerID;
        }

        if(IsChecked(Info.AppVersion)) {
            result += APPVERSION + Toolbox.DeviceManager.GetAppVersionName();
        }

        if(IsChecked(Info.OsVersion)) {
            string os = Toolbox.DeviceManager.GetOsVersion();
            result += OSVERSION + UnityEngine.Networking.UnityWebRequest.EscapeURL(os);
        }

        // The device name and the graphics device name are escaped separately, and the second is
        // prefixed with a slash.
        if(IsChecked(Info.Device)) {
            result += DEVICE + UnityEngine.Networking.UnityWebRequest.EscapeURL(Toolbox.DeviceManager.GetDeviceName());
            result += UnityEngine.Networking.UnityWebRequest.EscapeURL("/" + Toolbox.DeviceManager.GetGraphicsDeviceName(false));
        }

        if(ErrorCode != null) {
            result +=  ERRORCODE + ErrorCode;
        }

        return result;
    }
}
