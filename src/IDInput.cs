/*
 * Runs an on-screen digit pad for entering an ID with a fixed number of digits. StartInputDialog
 * opens a dialog, adds this component and calls InitInputID, which shows the layout whose label
 * count equals the digit count. Digit presses, clear and paste then write into that layout's
 * labels, and InputID is rebuilt from them. The dialog's decision button stays disabled until
 * every digit is filled.
 */
using System;
using UnityEngine;
using Cute;
using Wizard;
using System.Text.RegularExpressions;

////========================================================================================================================================
//    IDInput.cs
//　　　　　　IDを入力するスクリプト
////****************************************************************************************************************************************

public class IDInput : MonoBehaviour
{
    [SerializeField]
    private UIButton[] m_InputBtns;
    [SerializeField]
    private UIButton m_InputClearBtn;
    private UIButton m_InputOKBtn;
    /// <summary>
    /// One display layout: _root is shown or hidden, and the number of _label entries is the number
    /// of digits it holds.
    /// </summary>
    [Serializable]
    public class LayoutSet
    {
        public GameObject _root;
        public UILabel[] _label;
    }
    [SerializeField]
    private LayoutSet[] _layoutSet;
    private LayoutSet _currentLayout;
    [SerializeField]
    private UIButton _pasteButton;

    //入力されたID
    [HideInInspector]
    public string InputID { get; set; }

    /// <summary>
    /// Index of the next label to fill, running from 0 up to the digit count.
    /// </summary>
    private int InputIndex;

    private int _maxIndex;

    public DialogBase CurrentDialogBase;

    private const string BrankText = "_";

    public static IDInput Create(GameObject parentObj)
    {
        return NGUITools.AddChild(parentObj, UIManager.GetInstance().IdInputPrefab).GetComponent<IDInput>();
    }

    public static void StartInputDialog(string dialogTitle, int number, Action<string> onDecide)
    {
        var dialog = UIManager.GetInstance().CreateDialogClose(false, false);
        dialog.SetSize(DialogBase.Size.XL);
        dialog.SetTitleLabel(dialogTitle);
        dialog.SetButtonLayout(DialogBase.ButtonLayout.DecisionBtn);

        var input = IDInput.Create(dialog.gameObject);
        input.CurrentDialogBase = dialog;
        input.InitInputID(number);

        //OKボタンが押下された時に結果を渡す
        dialog.onPushButton1 = () =>
        {
            // InputID is read when the button is pressed, so it holds whatever digits have been
            // entered by then.
            onDecide(input.InputID);
        };
    }

    /// <summary>
    /// IDの入力開始
    /// </summary>
    /// <param name="maxCount">入力を受け付ける桁数</param>
    public void InitInputID(int maxCount)
    {
        InputIndex = 0;
        InputID = global::System.String.Empty;

        _maxIndex = maxCount - 1;

        //ボタンイベント
        for (int i = 0; i < m_InputBtns.Length; i++)
        {
            UIEventListener.Get(m_InputBtns[i].gameObject).onClick += InputNum;
        }

        _pasteButton.onClick.Add(new EventDelegate(()=>{
            Paste();
        }));

        // 指定された桁数に対応するレイアウトを表示、それ以外を非表示にする
        // また、そのレイアウトへ参照をキャッシュ
        foreach(var layout in _layoutSet) {
            if(layout._label.Length == maxCount) {
                layout._root.SetActive(true);
                _currentLayout = layout;
            } else {
                layout._root.SetActive(false);
            }
        }
        if(_currentLayout == null) {
            Debug.LogError("未知の桁数です");
        }
        // レイアウトのキャッシュされたラベルすべて BrankText クリア
        for (int i = 0; i < _currentLayout._label.Length; i++)
        {
            _currentLayout._label[i].text = BrankText;
        }

        UIEventListener.Get(m_InputClearBtn.gameObject).onClick += ClearNum;

        // Invoke calls SetButtonEnabled by name 0.01 seconds later; despite its name, that method
        // disables the first dialog button.
        Invoke("SetButtonEnabled", 0.01f);
    }


    void SetButtonEnabled()
    {
        CurrentDialogBase.SetButtonDisable(true, false, false, false);
    }

    public void InputNum(GameObject g)
    {
        if (InputIndex <= _maxIndex)
        {
            // The pressed button's GameObject name becomes the digit text, so each pad button must
            // be named after its digit.
            var digit = g.name;
            _currentLayout._label[InputIndex].text = digit;
            JoinNums();
            InputIndex++;
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);

            // Example with four digits: _maxIndex is 3, so the fourth press moves InputIndex to 4
            // and enables the decision button.
            if (InputIndex > _maxIndex)
            {
                CurrentDialogBase.SetButtonDisable(false, false, false, false);
            }
        }
    }
    public void ClearNum(GameObject g)
    {
        if (InputIndex > 0)
        {
            // Blanks the last filled label and disables the decision button again, because the ID
            // is no longer complete.
            InputIndex--;
            _currentLayout._label[InputIndex].text = BrankText;
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_OFF);
            CurrentDialogBase.SetButtonDisable(true, false, false, false);
        }
    }

    /// <summary>
    /// Joins label texts up to the first blank; for example, labels 1, 2, _, _ give "12".
    /// </summary>
    private void JoinNums()
    {
        string tempStr = "";
        for (int i = 0; i < _currentLayout._label.Length; i++)
        {
            if (_currentLayout._label[i].text == BrankText)
            {
                break;
            }
            else
            {
                tempStr += _currentLayout._label[i].text;
            }
        }

        InputID = tempStr;
    }

    private void Paste()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
        var cb = ClipboardHelper.Clipboard;

        // 全角文字を半角に
        cb = Regex.Replace(cb,
            "[０-９]",
            m => ((char)(m.Value[0] - '０' + '0')).ToString());
        // Whitespace is removed after full-width digits are mapped to ASCII (for example '３'
        // becomes '3'), and the result is checked against the layout's digit count before anything
        // changes.
        cb = Regex.Replace(cb, @"\s", "");
        if(! UIUtil.IsValidIdDigits(cb, _currentLayout._label.Length)) {
            return;
        }

        // レイアウトのキャッシュされたラベルすべて Clear
        for (int i = 0; i < _currentLayout._label.Length; i++)
        {
            _currentLayout._label[i].text = BrankText;
        }

        // Each pasted character fills one label in order, and InputIndex then points just past the
        // last one.
        for(var i = 0; i < cb.Length; i++) {
            _currentLayout._label[i].text = cb[i].ToString();
            JoinNums();
        }
        InputIndex = cb.Length;

        CurrentDialogBase.SetButtonDisable(false, false, false, false);


    }
}
