// Stand-in for NGUI's UIButtonColor, UIButton and UIToggle: a button keeps its enabled state, colours and sprites and runs its onClick delegates when NGUI's OnClick message reaches it; a toggle keeps its value and runs onChange.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    [System.NonSerialized] public GameObject tweenTarget;
    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
    public Color disabledColor = Color.grey;
    public float duration = 0.2f;

    [System.NonSerialized] protected Color mStartingColor;
    [System.NonSerialized] protected Color mDefaultColor;
    [System.NonSerialized] protected bool mInitDone = false;
    [System.NonSerialized] protected UIWidget mWidget;
    [System.NonSerialized] protected State mState = State.Normal;

    public State state { get { return mState; } set { SetState(value, false); } }

    public Color defaultColor
    {
        get
        {
            if (!mInitDone) OnInit();
            return mDefaultColor;
        }
        set
        {
            if (!mInitDone) OnInit();
            mDefaultColor = value;
            State st = mState;
            mState = State.Disabled;
            SetState(st, false);
        }
    }

    public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

    protected virtual void OnInit()
    {
        mInitDone = true;
        if (tweenTarget == null) tweenTarget = gameObject;
        mWidget = tweenTarget.GetComponent<UIWidget>();
        mDefaultColor = mWidget != null ? mWidget.color : Color.white;
        mStartingColor = mDefaultColor;
    }

    protected virtual void OnEnable()
    {
        if (mInitDone) OnHover(false);
    }

    protected virtual void OnDisable()
    {
        if (mInitDone && mState != State.Normal) SetState(State.Normal, true);
    }

    protected virtual void OnHover(bool isOver)
    {
        if (isEnabled)
        {
            if (!mInitDone) OnInit();
            if (tweenTarget != null) SetState(isOver ? State.Hover : State.Normal, false);
        }
    }

    protected virtual void OnPress(bool isPressed)
    {
        if (isEnabled)
        {
            if (!mInitDone) OnInit();
            if (tweenTarget != null) SetState(isPressed ? State.Pressed : State.Normal, false);
        }
    }

    public virtual void SetState(State state, bool instant)
    {
        if (!mInitDone)
        {
            mInitDone = true;
            OnInit();
        }
        if (mState != state)
        {
            mState = state;
            UpdateColor(instant);
        }
    }

    // Applies the colour of the current state to the target widget (at once: no colour tween).
    public void UpdateColor(bool instant)
    {
        if (!mInitDone) OnInit();
        if (mWidget == null) return;
        Color c;
        switch (mState)
        {
            case State.Hover: c = hover; break;
            case State.Pressed: c = pressed; break;
            case State.Disabled: c = disabledColor; break;
            default: c = mDefaultColor; break;
        }
        mWidget.color = c;
    }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;

    public bool dragHighlight = false;
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;
    public Sprite hoverSprite2D;
    public Sprite pressedSprite2D;
    public Sprite disabledSprite2D;
    public bool pixelSnap = false;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    // A button made for a field (_btnProfile) is wired as its prefab wired it: to the holder's public OnBtnProfile().
    internal override void OnFilled(Component holder, string field)
    {
        var m = holder.GetType().GetMethod("On" + field.TrimStart('_'), System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase, null, System.Type.EmptyTypes, null);
        // ... else the one such method whose name begins so (_btnContact: OnBtnContactSupport()).
        var ms = m != null ? null : holder.GetType().GetMethods(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).Where(x => x.GetParameters().Length == 0 && x.Name.StartsWith("On" + field.TrimStart('_'), System.StringComparison.OrdinalIgnoreCase)).ToArray();
        if (ms != null && ms.Length == 1) m = ms[0];
        // ... else the one whose words hold the field's in order, from the first, a word in either number (_btnItemsHistory: OnBtnItemHistory(), _btnTicketCount: OnBtnUserTicketCount()).
        if (m == null)
        {
            ms = holder.GetType().GetMethods(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).Where(x => x.GetParameters().Length == 0 && x.Name.StartsWith("On") && WordsHold(Words(x.Name.Substring(2)), Words(field.TrimStart('_')))).ToArray();
            if (ms.Length == 1) m = ms[0];
        }
        if (m != null && holder is MonoBehaviour mb) onClick.Add(new EventDelegate(mb, m.Name));
        // A button made for a list's blank row (one carrying a UIDragScrollView: ReplayMoveTurnItem's Button) passes its drags to the list too, as a row prefab's colliders do.
        if (holder.gameObject.m_blank && holder.GetComponents<UIDragScrollView>().Length > 0) gameObject.AddComponent<UIDragScrollView>();
    }

    static string[] Words(string name) => System.Text.RegularExpressions.Regex.Matches(name, "[A-Z]?[a-z0-9]+|[A-Z]+(?![a-z])").Select(x => x.Value.ToLowerInvariant()).ToArray();

    static bool Same(string a, string b) => a == b || a + "s" == b || a == b + "s";

    static bool WordsHold(string[] words, string[] wanted)
    {
        if (words.Length == 0 || wanted.Length == 0 || !Same(words[0], wanted[0])) return false;
        int i = 1;
        foreach (string w in words.Skip(1)) if (i < wanted.Length && Same(w, wanted[i])) i++;
        return i == wanted.Length;
    }

    [System.NonSerialized] UISprite mSprite;
    [System.NonSerialized] string mNormalSprite;

    // Enabled when the component is enabled and its collider (if any) is.
    public override bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider col = GetComponent<Collider>();
            if (col != null && !col.enabled) return false;
            return true;
        }
        set
        {
            if (isEnabled != value)
            {
                Collider col = GetComponent<Collider>();
                if (col != null) col.enabled = value;
                else enabled = value;
                SetState(value ? State.Normal : State.Disabled, false);
            }
        }
    }

    public string normalSprite
    {
        get
        {
            if (!mInitDone) OnInit();
            return mNormalSprite;
        }
        set
        {
            if (!mInitDone) OnInit();
            if (mSprite != null && !string.IsNullOrEmpty(mNormalSprite) && mNormalSprite == mSprite.spriteName)
            {
                mNormalSprite = value;
                SetSprite(value);
            }
            else
            {
                mNormalSprite = value;
                if (mState == State.Normal) SetSprite(value);
            }
        }
    }

    protected override void OnInit()
    {
        base.OnInit();
        mSprite = mWidget as UISprite;
        // A blank placeholder's button stands for the prefab's sprite button: its sprite name is blank, not missing.
        mNormalSprite = mSprite != null ? mSprite.spriteName : "";
    }

    protected override void OnEnable()
    {
        if (isEnabled)
        {
            if (mInitDone) OnHover(false);
        }
        else SetState(State.Disabled, true);
    }

    protected override void OnPress(bool isPressed)
    {
        if (isEnabled) base.OnPress(isPressed);
    }

    // NGUI sends OnClick to the clicked object; an enabled button runs its onClick list with
    // itself as UIButton.current.
    protected virtual void OnClick()
    {
        if (current == null && isEnabled)
        {
            current = this;
            try
            {
                EventDelegate.Execute(onClick);
            }
            finally
            {
                current = null;
            }
        }
    }

    public override void SetState(State state, bool immediate)
    {
        base.SetState(state, immediate);
        switch (state)
        {
            case State.Normal: SetSprite(mNormalSprite); break;
            case State.Hover: SetSprite(string.IsNullOrEmpty(hoverSprite) ? mNormalSprite : hoverSprite); break;
            case State.Pressed: SetSprite(string.IsNullOrEmpty(pressedSprite) ? mNormalSprite : pressedSprite); break;
            case State.Disabled: SetSprite(string.IsNullOrEmpty(disabledSprite) ? mNormalSprite : disabledSprite); break;
        }
    }

    protected void SetSprite(string sp)
    {
        if (mSprite != null && !string.IsNullOrEmpty(sp) && mSprite.spriteName != sp)
        {
            mSprite.spriteName = sp;
            if (pixelSnap) mSprite.MakePixelPerfect();
        }
    }
}

public class UIToggle : MonoBehaviour
{
    public static List<UIToggle> list = new List<UIToggle>();
    public static UIToggle current;

    public int group = 0;
    // The check mark a prefab's toggle shows: a sprite of its own (its callers read it as one).
    public UISprite activeSprite;
    public bool invertSpriteState = false;
    public bool startsActive = false;
    public bool optionCanBeNone = false;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    public delegate bool Validate(bool choice);
    public Validate validator;

    [SerializeField] bool mIsActive = true;
    [System.NonSerialized] bool mStarted = false;

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted) startsActive = value;
            else if (group == 0 || value || optionCanBeNone || !mStarted) Set(value);
        }
    }

    public bool isColliderEnabled
    {
        get
        {
            Collider c = GetComponent<Collider>();
            return c == null || c.enabled;
        }
    }

    void OnEnable() { if (!list.Contains(this)) list.Add(this); }
    void OnDisable() { list.Remove(this); }

    public void Start()
    {
        if (mStarted) return;
        // As NGUI: the start value is set as a change, so onChange fires once when the toggle starts.
        mIsActive = !startsActive;
        mStarted = true;
        Set(startsActive);
    }

    // A click flips the toggle (a grouped toggle only turns on).
    void OnClick()
    {
        if (enabled && isColliderEnabled && UICamera.currentTouchID != -2) value = !value;
    }

    public void Set(bool state) { Set(state, true); }

    // Changes the value, turns the rest of the group off and runs onChange with this as current.
    public void Set(bool state, bool notify)
    {
        if (validator != null && !validator(state)) return;
        if (!mStarted)
        {
            mIsActive = state;
            startsActive = state;
            if (activeSprite != null) activeSprite.alpha = invertSpriteState ? (state ? 0f : 1f) : (state ? 1f : 0f);
        }
        else if (mIsActive != state)
        {
            if (group != 0 && state)
            {
                for (int i = 0, imax = list.Count; i < imax;)
                {
                    UIToggle cb = list[i];
                    if (cb != this && cb.group == group) cb.Set(false);
                    if (list.Count != imax)
                    {
                        imax = list.Count;
                        i = 0;
                    }
                    else ++i;
                }
            }
            mIsActive = state;
            if (activeSprite != null) activeSprite.alpha = invertSpriteState ? (state ? 0f : 1f) : (state ? 1f : 0f);
            if (notify && current == null)
            {
                UIToggle tog = current;
                current = this;
                try
                {
                    EventDelegate.Execute(onChange);
                }
                finally
                {
                    current = tog;
                }
            }
        }
    }
}
