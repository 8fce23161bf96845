/*
 * NGUI tween component that moves only the Y coordinate of its object. UITweener calls OnUpdate
 * with a factor that becomes from*(1-factor)+to*factor; for example, from 0 and to 100 at factor
 * 0.25 gives 25, and the result is written through Yvalue. Yvalue uses world or local Y as
 * worldSpace selects. In local space with an anchored UIRect, it shifts the rect by the difference
 * through NGUIMath.MoveRect instead. Awake fetches the UIRect that this check relies on.
 */
using UnityEngine;

/// <summary>
/// 位置を徐々に変化させます。
/// </summary>
[AddComponentMenu("NGUI/Tween/Tween Position Y")]
public class TweenPositionY : UITweener
{
    public float from;
    public float to;

    /// <summary>
    /// Hidden from the inspector; decides whether Yvalue uses position or localPosition.
    /// </summary>
    [HideInInspector]
    public bool worldSpace = false;


    /// <summary>
    /// Cached on first use of cachedTransform.
    /// </summary>
    Transform mTrans;
	/// <summary>
	/// 対象Transformをキャッシュ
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
    /// Filled in Awake; if the object has no UIRect it stays null, and every write goes straight to
    /// the transform.
    /// </summary>
    UIRect mRect;


	/// <summary>
	/// Y座標（旧名）
	/// </summary>
    [System.Obsolete("Use 'value' instead")]
    public float positionY
    {
        // Old accessor kept as a pass-through to Yvalue.
        get { return Yvalue; }
        set { Yvalue = value; }
    }


    /// <summary>
    /// 現在のY座標を取得
    /// </summary>
    public float Yvalue
    {
        get
        {
            return worldSpace ? cachedTransform.position.y : cachedTransform.localPosition.y;
        }
        set
        {
            if (mRect == null || !mRect.isAnchored || worldSpace)
            {
                if (worldSpace)
                {
                    cachedTransform.position = new Vector3(cachedTransform.position.x, value, cachedTransform.position.z);
                }
                else
                {
                    cachedTransform.localPosition = new Vector3(cachedTransform.localPosition.x, value, cachedTransform.localPosition.z);
                }
            }
            else
            {
                // The target Y is turned into an offset for MoveRect: a local Y of 40 and a target
                // of 10 move the rect by -30.
                value -= cachedTransform.localPosition.y;
                NGUIMath.MoveRect(mRect, 0f, value);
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

    protected override void OnUpdate(float factor, bool isFinished) { Yvalue = from * (1f - factor) + to * factor; }

    /// <summary>
    /// Start the tweening operation.
    /// </summary>

    static public TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = UITweener.Begin<TweenPosition>(go, duration);
        comp.from = comp.value;
        comp.to = pos;

        // A non-positive duration samples the end state immediately and disables the component, so
        // no further updates run.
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
    public override void SetStartToCurrentValue() { from = Yvalue; }

    /// <summary>
    /// Set the 'to' value to the current one.
    /// </summary>

    [ContextMenu("Set 'To' to current value")]
    public override void SetEndToCurrentValue() { to = Yvalue; }

    /// <summary>
    /// Assume the values of 'from' and 'to'.
    /// </summary>

    [ContextMenu("Assume value of 'From'")]
    void SetCurrentValueToStart() { Yvalue = from; }

    /// <summary>
    /// Assume the values of 'from' and 'to'.
    /// </summary>

    [ContextMenu("Assume value of 'To'")]
    void SetCurrentValueToEnd() { Yvalue = to; }
}
