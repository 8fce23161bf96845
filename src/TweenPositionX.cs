/*
 * NGUI tween component that animates only the X coordinate of its object between from and to.
 * UITweener drives OnUpdate with a factor, which becomes a linear blend written through Xvalue.
 * Xvalue reads and writes world or local X as worldSpace selects. For an anchored UIRect in local
 * space, it moves the rect by a delta through NGUIMath.MoveRect instead. Awake caches the UIRect
 * that the setter checks, and the context-menu methods copy between the current X and from or to.
 */
using UnityEngine;

/// <summary>
/// 位置を徐々に変化させます。
/// </summary>
[AddComponentMenu("NGUI/Tween/Tween Position X")]
public class TweenPositionX : UITweener
{
    public float from;
    public float to;

    /// <summary>
    /// Hidden from the inspector; selects position rather than localPosition in Xvalue.
    /// </summary>
    [HideInInspector]
    public bool worldSpace = false;


    /// <summary>
    /// Filled lazily by cachedTransform on first access.
    /// </summary>
    Transform mTrans;
    /// <summary>
    /// Set in Awake; when the object has no UIRect this stays null, and Xvalue then writes the
    /// transform directly.
    /// </summary>
    UIRect mRect;

    /// <summary>
    /// Cached transform.
    /// </summary>

    public Transform cachedTransform
    {
        get
        {
            if (mTrans == null) mTrans = transform;
            return mTrans;
        }
    }

    /// <summary>
    /// Position.
    /// </summary>

    [System.Obsolete("Use 'value' instead")]
    public float positionX
    {
        // Old accessor that forwards to Xvalue.
        get { return Xvalue; }
        set { Xvalue = value; }
    }

    public float Xvalue
    {
        get
        {
            return worldSpace ? cachedTransform.position.x : cachedTransform.localPosition.x;
        }
        set
        {
            if (mRect == null || !mRect.isAnchored || worldSpace)
            {
                if (worldSpace)
                {
                    cachedTransform.position = new Vector3(value, cachedTransform.position.y, cachedTransform.position.z);
                }
                else
                {
                    cachedTransform.localPosition = new Vector3(value, cachedTransform.localPosition.y, cachedTransform.localPosition.z);
                }
            }
            else
            {
                // MoveRect takes an offset, so the target becomes a delta: a local X of 10 and a
                // target of 25 move the rect by 15.
                value -= cachedTransform.localPosition.x;
                NGUIMath.MoveRect(mRect, value, 0f);
            }
        }
    }

    void Awake()
    {
        mRect = GetComponent<UIRect>();
    }

    /// <summary>
    /// Tween the value.
    /// </summary>

    protected override void OnUpdate(float factor, bool isFinished) { Xvalue = from * (1f - factor) + to * factor; }

    /// <summary>
    /// Start the tweening operation.
    /// </summary>

    static public TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = UITweener.Begin<TweenPosition>(go, duration);
        comp.from = comp.value;
        comp.to = pos;

        // A non-positive duration applies the end value at once and disables the component so it
        // does not keep running.
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }

    static public TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
    {
        TweenPosition comp = UITweener.Begin<TweenPosition>(go, duration);
        comp.worldSpace = worldSpace;
        comp.from = comp.value;
        comp.to = pos;

        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }

    /// <summary>
    /// Set the 'from' value to the current one.
    /// </summary>

    [ContextMenu("Set 'From' to current value")]
    public override void SetStartToCurrentValue() { from = Xvalue; }

    /// <summary>
    /// Set the 'to' value to the current one.
    /// </summary>

    [ContextMenu("Set 'To' to current value")]
    public override void SetEndToCurrentValue() { to = Xvalue; }

    /// <summary>
    /// Assume the values of 'from' and 'to'.
    /// </summary>

    [ContextMenu("Assume value of 'From'")]
    void SetCurrentValueToStart() { Xvalue = from; }

    /// <summary>
    /// Assume the values of 'from' and 'to'.
    /// </summary>

    [ContextMenu("Assume value of 'To'")]
    void SetCurrentValueToEnd() { Xvalue = to; }
}
