// Stand-in for NGUI's UIWidget: a rectangle with size, pivot, depth, colour and alpha; anchors place it from its targets.
using System;
using UnityEngine;

/// <summary>
/// Imitates NGUI's widget as a pivoted rectangle: size setters clamp to the minimum size, keep an
/// aspect ratio when one is chosen and raise a change flag, and anchoring recomputes its edges from
/// its targets.
/// </summary>
public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
    public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

    public delegate void OnDimensionsChanged();

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth = 0;

    public OnDimensionsChanged onChange;
    public UIDrawCall.OnRenderCallback onRender;
    public bool autoResizeBoxCollider = false;
    public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
    public float aspectRatio = 1f;
    public Vector4 drawRegion = new Vector4(0f, 0f, 1f, 1f);

    [NonSerialized] public UIPanel mPanelCache;
    protected Material mMat;
    protected bool mChanged = true;

    public virtual int minWidth { get { return 2; } }
    public virtual int minHeight { get { return 2; } }

    public UIPanel panel
    {
        get
        {
            if (mPanelCache == null) mPanelCache = NGUITools.FindInParents<UIPanel>(gameObject);
            return mPanelCache;
        }
        set { mPanelCache = value; }
    }

    public int width
    {
        get { return mWidth; }
        set
        {
            int w = Mathf.Max(value, minWidth);
            if (mWidth != w)
            {
                mWidth = w;
                if (keepAspectRatio == AspectRatioSource.BasedOnWidth) mHeight = Mathf.RoundToInt(mWidth / aspectRatio);
                OnDimensionsDidChange();
            }
        }
    }

    public int height
    {
        get { return mHeight; }
        set
        {
            int h = Mathf.Max(value, minHeight);
            if (mHeight != h)
            {
                mHeight = h;
                if (keepAspectRatio == AspectRatioSource.BasedOnHeight) mWidth = Mathf.RoundToInt(mHeight * aspectRatio);
                OnDimensionsDidChange();
            }
        }
    }

    void OnDimensionsDidChange()
    {
        MarkAsChanged();
        if (autoResizeBoxCollider) ResizeCollider();
        if (onChange != null) onChange();
    }

    public Color color
    {
        get { return mColor; }
        set
        {
            if (mColor != value)
            {
                mColor = value;
                MarkAsChanged();
            }
        }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set
        {
            if (mColor.a != value)
            {
                mColor.a = value;
                MarkAsChanged();
            }
        }
    }

    public Pivot rawPivot
    {
        get { return mPivot; }
        set
        {
            if (mPivot != value)
            {
                mPivot = value;
                MarkAsChanged();
            }
        }
    }

    // Changing the pivot keeps the rectangle where it is: the transform moves to the new pivot point.
    public Pivot pivot
    {
        get { return mPivot; }
        set
        {
            if (mPivot == value) return;
            Vector3 before = worldCorners[0];
            mPivot = value;
            Vector3 after = worldCorners[0];
            Transform t = cachedTransform;
            Vector3 pos = t.position;
            float z = t.localPosition.z;
            pos.x += (before.x - after.x);
            pos.y += (before.y - after.y);
            t.position = pos;
            pos = t.localPosition;
            pos.x = Mathf.Round(pos.x);
            pos.y = Mathf.Round(pos.y);
            pos.z = z;
            t.localPosition = pos;
            MarkAsChanged();
        }
    }

    public int depth
    {
        get { return mDepth; }
        set
        {
            if (mDepth != value)
            {
                mDepth = value;
                MarkAsChanged();
            }
        }
    }

    public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(pivot); } }

    public virtual Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

    public override Vector3[] localCorners
    {
        get
        {
            Vector2 offset = pivotOffset;
            float x0 = -offset.x * mWidth;
            float y0 = -offset.y * mHeight;
            float x1 = x0 + mWidth;
            float y1 = y0 + mHeight;
            return new Vector3[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
        }
    }

    public override Vector3[] worldCorners
    {
        get
        {
            Vector3[] c = localCorners;
            Transform t = cachedTransform;
            for (int i = 0; i < 4; i++) c[i] = t.TransformPoint(c[i]);
            return c;
        }
    }

    public virtual Material material
    {
        get { return mMat; }
        set { mMat = value; }
    }

    // A texture or shader set on a widget kind that draws from its material is kept here.
    [NonSerialized] Texture mOwnTexture;
    [NonSerialized] Shader mOwnShader;

    public virtual Texture mainTexture
    {
        get { return mOwnTexture != null ? mOwnTexture : (mMat != null ? mMat.mainTexture : null); }
        // NGUI's base widget throws when its mainTexture or shader is set. This stub keeps the
        // value instead.
        set { mOwnTexture = value; MarkAsChanged(); }
    }

    public virtual Shader shader
    {
        get { return mOwnShader != null ? mOwnShader : (mMat != null ? mMat.shader : null); }
        set { mOwnShader = value; MarkAsChanged(); }
    }

    public virtual Vector4 border { get { return Vector4.zero; } set { } }

    /// <summary>
    /// This stub only sets the flag. NGUI's version also marks the widget's panel dirty so that its
    /// draw calls are rebuilt.
    /// </summary>
    public override void MarkAsChanged() { mChanged = true; }

    public virtual void MakePixelPerfect()
    {
        Vector3 pos = cachedTransform.localPosition;
        pos.x = Mathf.Round(pos.x);
        pos.y = Mathf.Round(pos.y);
        pos.z = Mathf.Round(pos.z);
        cachedTransform.localPosition = pos;
        Vector3 ls = cachedTransform.localScale;
        cachedTransform.localScale = new Vector3(Mathf.Sign(ls.x), Mathf.Sign(ls.y), 1f);
    }

    public void SetDimensions(int w, int h)
    {
        if (mWidth != w || mHeight != h)
        {
            mWidth = Mathf.Max(w, minWidth);
            mHeight = Mathf.Max(h, minHeight);
            if (keepAspectRatio == AspectRatioSource.BasedOnWidth) mHeight = Mathf.RoundToInt(mWidth / aspectRatio);
            else if (keepAspectRatio == AspectRatioSource.BasedOnHeight) mWidth = Mathf.RoundToInt(mHeight * aspectRatio);
            OnDimensionsDidChange();
        }
    }

    public override void SetRect(float x, float y, float width, float height)
    {
        Vector2 po = pivotOffset;
        float fx = Mathf.Lerp(x, x + width, po.x);
        float fy = Mathf.Lerp(y, y + height, po.y);
        int finalWidth = Mathf.FloorToInt(width + 0.5f);
        int finalHeight = Mathf.FloorToInt(height + 0.5f);
        if (po.x == 0.5f) finalWidth = ((finalWidth >> 1) << 1);
        if (po.y == 0.5f) finalHeight = ((finalHeight >> 1) << 1);
        Transform t = cachedTransform;
        Vector3 pos = t.localPosition;
        pos.x = Mathf.Floor(fx + 0.5f);
        pos.y = Mathf.Floor(fy + 0.5f);
        if (finalWidth < minWidth) finalWidth = minWidth;
        if (finalHeight < minHeight) finalHeight = minHeight;
        t.localPosition = pos;
        this.width = finalWidth;
        this.height = finalHeight;
    }

    public void ResizeCollider()
    {
        NGUITools.UpdateWidgetCollider(gameObject);
    }

    public Bounds CalculateBounds(Transform relativeParent)
    {
        Vector3[] c = relativeParent == null ? localCorners : worldCorners;
        if (relativeParent != null)
            for (int i = 0; i < 4; i++) c[i] = relativeParent.InverseTransformPoint(c[i]);
        Bounds b = new Bounds(c[0], Vector3.zero);
        for (int i = 1; i < 4; i++) b.Encapsulate(c[i]);
        return b;
    }

    protected override void OnAnchor()
    {
        float lt, bt, rt, tt;
        Transform trans = cachedTransform;
        Transform parentTrans = trans.parent;
        Vector3 pos = trans.localPosition;
        Vector2 pvt = pivotOffset;

        if (leftAnchor.target == bottomAnchor.target && leftAnchor.target == rightAnchor.target && leftAnchor.target == topAnchor.target)
        {
            Vector3[] sides = leftAnchor.GetSides(parentTrans);
            if (sides != null)
            {
                lt = Mathf.Lerp(sides[0].x, sides[2].x, leftAnchor.relative) + leftAnchor.absolute;
                rt = Mathf.Lerp(sides[0].x, sides[2].x, rightAnchor.relative) + rightAnchor.absolute;
                bt = Mathf.Lerp(sides[3].y, sides[1].y, bottomAnchor.relative) + bottomAnchor.absolute;
                tt = Mathf.Lerp(sides[3].y, sides[1].y, topAnchor.relative) + topAnchor.absolute;
            }
            else
            {
                Vector3 lp = GetLocalPos(leftAnchor, parentTrans);
                lt = lp.x + leftAnchor.absolute;
                bt = lp.y + bottomAnchor.absolute;
                rt = lp.x + rightAnchor.absolute;
                tt = lp.y + topAnchor.absolute;
            }
        }
        else
        {
            lt = AnchorEdge(leftAnchor, parentTrans, true, pos.x - pvt.x * mWidth);
            rt = AnchorEdge(rightAnchor, parentTrans, true, pos.x - pvt.x * mWidth + mWidth);
            bt = AnchorEdge(bottomAnchor, parentTrans, false, pos.y - pvt.y * mHeight);
            tt = AnchorEdge(topAnchor, parentTrans, false, pos.y - pvt.y * mHeight + mHeight);
        }

        Vector3 newPos = new Vector3(Mathf.Lerp(lt, rt, pvt.x), Mathf.Lerp(bt, tt, pvt.y), pos.z);
        newPos.x = Mathf.Round(newPos.x);
        newPos.y = Mathf.Round(newPos.y);
        int w = Mathf.FloorToInt(rt - lt + 0.5f);
        int h = Mathf.FloorToInt(tt - bt + 0.5f);
        if (keepAspectRatio != AspectRatioSource.Free && aspectRatio != 0f)
        {
            if (keepAspectRatio == AspectRatioSource.BasedOnHeight) w = Mathf.RoundToInt(h * aspectRatio);
            else h = Mathf.RoundToInt(w / aspectRatio);
        }
        if (w < minWidth) w = minWidth;
        if (h < minHeight) h = minHeight;
        if ((pos - newPos).sqrMagnitude > 0.001f) trans.localPosition = newPos;
        if (mWidth != w || mHeight != h)
        {
            mWidth = w;
            mHeight = h;
            OnDimensionsDidChange();
        }
    }

    float AnchorEdge(AnchorPoint ac, Transform parentTrans, bool horizontal, float current)
    {
        if (ac.target == null) return current;
        Vector3[] sides = ac.GetSides(parentTrans);
        if (sides != null)
            return horizontal
                ? Mathf.Lerp(sides[0].x, sides[2].x, ac.relative) + ac.absolute
                : Mathf.Lerp(sides[3].y, sides[1].y, ac.relative) + ac.absolute;
        Vector3 lp = GetLocalPos(ac, parentTrans);
        return (horizontal ? lp.x : lp.y) + ac.absolute;
    }

    protected virtual void OnEnable()
    {
        mPanelCache = null;
        if (updateAnchors == AnchorUpdate.OnEnable && mStarted) ResetAndUpdateAnchors();
    }

    /// <summary>
    /// This does nothing in the stub. NGUI's widget removes itself from its panel when it is
    /// disabled.
    /// </summary>
    protected virtual void OnDisable() { }
}
