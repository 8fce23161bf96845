// Stand-in for NGUI's UIInput: keeps the typed value (limited to characterLimit), shows it on its label (for a field _inputX the holder's _labelX), runs onChange when it changes and onSubmit on Submit; selection runs the select/deselect events.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public enum InputType { Standard, AutoCorrect, Password }
    public enum Validation { None, Integer, Float, Alphanumeric, Username, Name, Filename }
    public enum KeyboardType { Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6, EmailAddress = 7 }

    public delegate char OnValidate(string text, int charIndex, char addedChar);

    public static UIInput current;
    public static UIInput selection;

    public UILabel label;
    public InputType inputType = InputType.Standard;
    public bool hideInput = false;
    public bool selectAllTextOnFocus = true;
    public Validation validation = Validation.None;
    public int characterLimit = 0;
    public string savedAs;
    public Color activeTextColor = Color.white;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public OnValidate onValidate;

    [SerializeField] protected string mValue;
    [System.NonSerialized] protected string mDefaultText = "";
    [System.NonSerialized] protected Color mDefaultColor = Color.white;
    [System.NonSerialized] protected bool mDoInit = true;

    public string text { get { return value; } set { this.value = value; } }

    public string value
    {
        get
        {
            if (mDoInit) Init();
            return mValue ?? "";
        }
        set { Set(value, true); }
    }

    public bool isSelected
    {
        get { return selection == this; }
        set
        {
            if (!value)
            {
                if (isSelected) UICamera.selectedObject = null;
            }
            else UICamera.selectedObject = gameObject;
        }
    }

    protected void Init()
    {
        if (mDoInit && label != null)
        {
            mDoInit = false;
            mDefaultText = label.text;
            mDefaultColor = label.color;
            if (mValue == null) mValue = "";
        }
        else if (mDoInit && mValue == null) mValue = "";
    }

    // Keeps the value (validated and cut at characterLimit), shows it and runs onChange.
    public void Set(string value, bool notify)
    {
        if (mDoInit) Init();
        if (value == null) value = "";
        value = Validate(value);
        if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
        if (mValue != value)
        {
            mValue = value;
            if (!string.IsNullOrEmpty(savedAs)) PlayerPrefs.SetString(savedAs, mValue);
            UpdateLabel();
            if (notify) ExecuteOnChange();
        }
        else UpdateLabel();
    }

    public string Validate(string val)
    {
        if (string.IsNullOrEmpty(val)) return "";
        if (validation == Validation.None && onValidate == null) return val;
        System.Text.StringBuilder sb = new System.Text.StringBuilder(val.Length);
        foreach (char ch in val)
        {
            char c = onValidate != null ? onValidate(sb.ToString(), sb.Length, ch) : Validate(sb.ToString(), sb.Length, ch);
            if (c != 0) sb.Append(c);
        }
        return sb.ToString();
    }

    protected char Validate(string text, int pos, char ch)
    {
        // Validation.Name has no case here, so it falls to default and keeps every character
        // unchanged, unlike NGUI's UIInput, which capitalizes a name and keeps only letters,
        // spaces and apostrophes.
        switch (validation)
        {
            case Validation.Integer:
                if (ch >= '0' && ch <= '9') return ch;
                if (ch == '-' && pos == 0 && !text.Contains("-")) return ch;
                return (char)0;
            case Validation.Float:
                if (ch >= '0' && ch <= '9') return ch;
                if (ch == '-' && pos == 0 && !text.Contains("-")) return ch;
                if (ch == '.' && !text.Contains(".")) return ch;
                return (char)0;
            case Validation.Alphanumeric:
                if ((ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9')) return ch;
                return (char)0;
            case Validation.Username:
                if (ch >= 'A' && ch <= 'Z') return (char)(ch - 'A' + 'a');
                if ((ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9')) return ch;
                return (char)0;
            case Validation.Filename:
                if (ch == ':' || ch == '/' || ch == '\\' || ch == '<' || ch == '>' || ch == '|' || ch == '^' || ch == '*' || ch == ';' || ch == '"' || ch == '`' || ch == '\t' || ch == '\n') return (char)0;
                return ch;
            default:
                return ch;
        }
    }

    protected void ExecuteOnChange()
    {
        if (EventDelegate.IsValid(onChange))
        {
            UIInput before = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = before; }
        }
    }

    // Runs onSubmit with this input as current.
    public void Submit()
    {
        if (NGUITools.GetActive(this))
        {
            UIInput before = current;
            current = this;
            try { EventDelegate.Execute(onSubmit); }
            finally { current = before; }
            if (!string.IsNullOrEmpty(savedAs)) PlayerPrefs.SetString(savedAs, mValue ?? "");
        }
    }

    // Shows the value on the label (the default text when empty and not selected; stars for a password).
    public void UpdateLabel() { UpdateLabel(isSelected, false); }

    public void UpdateLabel(bool selected, bool showCaret)
    {
        if (label == null) return;
        if (mDoInit) Init();
        string processed;
        if (string.IsNullOrEmpty(mValue) && !selected)
        {
            processed = mDefaultText;
            label.color = mDefaultColor;
        }
        else
        {
            processed = inputType == InputType.Password ? new string('*', mValue.Length) : mValue;
            // Here hideInput blanks the label while the input is not selected; in NGUI's UIInput
            // the flag only hides the mobile keyboard's own text box.
            if (hideInput && !selected) processed = "";
            label.color = selected ? activeTextColor : mDefaultColor;
        }
        label.text = processed ?? "";
    }

    public void RemoveFocus() { isSelected = false; }

    public void LoadValue()
    {
        if (!string.IsNullOrEmpty(savedAs) && PlayerPrefs.HasKey(savedAs)) value = PlayerPrefs.GetString(savedAs);
    }

    protected virtual void Start()
    {
        if (mDoInit) Init();
        if (!string.IsNullOrEmpty(savedAs)) LoadValue();
        else UpdateLabel();
    }

    // NGUI sends OnSelect when the input gains or loses focus.
    protected virtual void OnSelect(bool isSelected)
    {
        if (isSelected) OnSelectEvent();
        else OnDeselectEvent();
    }

    /// <summary>
    /// selectAllTextOnFocus and keyboardType take no effect in this stub; on focus, NGUI's UIInput
    /// selects the whole text when that flag is set and opens the touch keyboard on mobile.
    /// </summary>
    protected virtual void OnSelectEvent()
    {
        selection = this;
        if (mDoInit) Init();
        UpdateLabel(true, true);
    }

    protected virtual void OnDeselectEvent()
    {
        if (mDoInit) Init();
        if (selection == this) selection = null;
        UpdateLabel(false, false);
    }

    /// <summary>
    /// No typed keys are read here, so the value changes only through value, text or Set; this
    /// Update only catches a lost selection, unlike NGUI's UIInput, whose Update adds keyboard
    /// input to the value while it is selected.
    /// </summary>
    protected virtual void Update()
    {
        if (isSelected && UICamera.selectedObject != gameObject) OnDeselectEvent();
    }

    protected virtual void OnDisable()
    {
        if (isSelected) OnDeselectEvent();
    }

    // An input made for a field _inputX shows its text on the holder's label _labelX, as its prefab wired it.
    internal override void OnFilled(Component holder, string field)
    {
        var f = field.StartsWith("_input") ? holder.GetType().GetField("_label" + field.Substring(6), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic) : null;
        if (f != null && f.GetValue(holder) is UILabel l) label = l;
    }
}
