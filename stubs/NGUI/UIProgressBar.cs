// Stand-in for NGUI's UIProgressBar, UISlider and UIScrollBar: they keep a 0..1 value (stepped by numberOfSteps), show it on the foreground widget and run onChange.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Setting value clamps it to 0..1. Only when the stepped value read back changes does it redraw
/// the foreground and run onChange, with current set to the bar, which blocks nested notifications.
/// Filled sprites show the value through fillAmount and other widgets through drawRegion.
/// UIScrollBar instead draws a thumb of barSize placed by value, and UISlider reports a finished
/// drag on release.
/// </summary>
public class UIProgressBar : MonoBehaviour
{
    public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

    public delegate void OnDragFinished();

    public static UIProgressBar current;

    public OnDragFinished onDragFinished;
    public int numberOfSteps = 0;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    // Serialized as NGUI does (a prefab's bar holds its background and foreground widgets).
    [SerializeField] protected UIWidget mBG;
    [SerializeField] protected UIWidget mFG;
    [SerializeField] protected float mValue = 1f;
    [SerializeField] protected FillDirection mFill = FillDirection.LeftToRight;

    public UIWidget foregroundWidget { get { return mFG; } set { mFG = value; ForceUpdate(); } }
    public UIWidget backgroundWidget { get { return mBG; } set { mBG = value; } }

    public float value
    {
        get
        {
            if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
            return mValue;
        }
        set { Set(value, true); }
    }

    public float alpha
    {
        get
        {
            if (mFG != null) return mFG.alpha;
            if (mBG != null) return mBG.alpha;
            return 1f;
        }
        set
        {
            if (mFG != null) mFG.alpha = value;
            if (mBG != null) mBG.alpha = value;
        }
    }

    protected bool isHorizontal { get { return mFill == FillDirection.LeftToRight || mFill == FillDirection.RightToLeft; } }
    protected bool isInverted { get { return mFill == FillDirection.RightToLeft || mFill == FillDirection.TopToBottom; } }

    // Changes the value; when it changes, updates the foreground and runs onChange with this as current.
    protected void Set(float val, bool notify)
    {
        val = Mathf.Clamp01(val);
        if (mValue == val) return;
        float before = value;
        mValue = val;
        if (before == value) return;
        ForceUpdate();
        if (notify && current == null && EventDelegate.IsValid(onChange))
        {
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = null; }
        }
    }

    // Shows the value: the foreground's fill amount (sprites) or its size along the fill direction.
    public virtual void ForceUpdate()
    {
        if (mFG == null) return;
        UIBasicSprite sprite = mFG as UIBasicSprite;
        if (sprite != null && sprite.type == UIBasicSprite.Type.Filled)
        {
            sprite.fillAmount = value;
            sprite.invert = isInverted;
        }
        else
        {
            float v = value;
            mFG.drawRegion = isHorizontal
                ? (isInverted ? new Vector4(1f - v, 0f, 1f, 1f) : new Vector4(0f, 0f, v, 1f))
                : (isInverted ? new Vector4(0f, 1f - v, 1f, 1f) : new Vector4(0f, 0f, 1f, v));
        }
    }

    protected virtual void Start() { ForceUpdate(); }

    protected void NotifyDragFinished()
    {
        if (current == null && onDragFinished != null)
        {
            current = this;
            try { onDragFinished(); }
            finally { current = null; }
        }
    }
}

public class UISlider : UIProgressBar
{
    // Releasing the slider ends a drag.
    protected void OnPress(bool isPressed)
    {
        if (!isPressed && isColliderEnabled) NotifyDragFinished();
    }

    public bool isColliderEnabled
    {
        get
        {
            Collider c = GetComponent<Collider>();
            return c == null || c.enabled;
        }
    }
}

public class UIScrollBar : UISlider
{
    [SerializeField] protected float mSize = 1f;

    public float barSize
    {
        get { return mSize; }
        set
        {
            float val = Mathf.Clamp01(value);
            if (mSize != val)
            {
                mSize = val;
                ForceUpdate();
                if (current == null && EventDelegate.IsValid(onChange))
                {
                    current = this;
                    try { EventDelegate.Execute(onChange); }
                    finally { current = null; }
                }
            }
        }
    }

    public override void ForceUpdate()
    {
        // The thumb covers barSize of the track, placed by value.
        if (mFG == null) return;
        float start = (1f - mSize) * value;
        float end = start + mSize;
        mFG.drawRegion = isHorizontal
            ? (isInverted ? new Vector4(1f - end, 0f, 1f - start, 1f) : new Vector4(start, 0f, end, 1f))
            : (isInverted ? new Vector4(0f, start, 1f, end) : new Vector4(0f, 1f - end, 1f, 1f - start));
    }
}
