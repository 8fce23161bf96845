// Stand-in for NGUI's UIPanel, UIRoot, UIAnchor and UIStretch: a panel keeps its alpha, depth, sorting order and clip region/offset; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Panels join a static list on enable and leave it on disable; the list is kept sorted by depth,
/// then by instance id. The clip range, offset and view size give finalClipRegion, which the
/// corner, visibility and constrain methods build on. Moving the region or the offset by more than
/// 0.001 fires onClipMove. UIRoot works out a virtual screen height, and UIAnchor and UIStretch set
/// a position and a size from the screen or a container.
/// </summary>
public class UIPanel : UIRect
{
    public delegate void OnClippingMoved(UIPanel panel);

    public static List<UIPanel> list = new List<UIPanel>();

    public OnClippingMoved onClipMove;
    public bool softBorderPadding = true;

    [SerializeField] float mAlpha = 1f;
    [SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
    [SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    [SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);
    [SerializeField] int mDepth = 0;
    [SerializeField] int mSortingOrder = 0;
    [SerializeField] string mSortingLayerName;
    [SerializeField] Vector2 mClipOffset = Vector2.zero;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public int depth
    {
        get { return mDepth; }
        set
        {
            if (mDepth != value)
            {
                mDepth = value;
                list.Sort(CompareFunc);
            }
        }
    }

    public int sortingOrder { get { return mSortingOrder; } set { mSortingOrder = value; } }

    public static int CompareFunc(UIPanel a, UIPanel b)
    {
        if (a == b) return 0;
        if (a == null) return 1;
        if (b == null) return -1;
        if (a.mDepth < b.mDepth) return -1;
        if (a.mDepth > b.mDepth) return 1;
        return a.GetInstanceID() < b.GetInstanceID() ? -1 : 1;
    }

    public UIDrawCall.Clipping clipping { get { return mClipping; } set { mClipping = value; } }

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set
        {
            if (Mathf.Abs(mClipOffset.x - value.x) > 0.001f || Mathf.Abs(mClipOffset.y - value.y) > 0.001f)
            {
                mClipOffset = value;
                if (onClipMove != null) onClipMove(this);
            }
        }
    }

    public Vector4 baseClipRegion
    {
        get { return mClipRange; }
        set
        {
            if (Mathf.Abs(mClipRange.x - value.x) > 0.001f || Mathf.Abs(mClipRange.y - value.y) > 0.001f ||
                Mathf.Abs(mClipRange.z - value.z) > 0.001f || Mathf.Abs(mClipRange.w - value.w) > 0.001f)
            {
                mClipRange = value;
                if (onClipMove != null) onClipMove(this);
            }
        }
    }

    // Clip region including the offset: (center x, center y, width, height).
    public Vector4 finalClipRegion
    {
        get
        {
            // The center comes from the clip range plus offset even when clipping is None, whereas
            // NGUI then centers the region at (0, 0).
            Vector2 size = GetViewSize();
            return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, size.x, size.y);
        }
    }

    public Vector2 clipSoftness { get { return mClipSoftness; } set { mClipSoftness = value; } }

    public float width { get { return GetViewSize().x; } }
    public float height { get { return GetViewSize().y; } }

    // Size of the visible area: the clip region when clipping, else the screen in UI units.
    public Vector2 GetViewSize()
    {
        if (mClipping != UIDrawCall.Clipping.None) return new Vector2(mClipRange.z, mClipRange.w);
        return NGUITools.screenSize;
    }

    public override Vector3[] localCorners
    {
        get
        {
            Vector4 cr = finalClipRegion;
            float x0 = cr.x - 0.5f * cr.z;
            float y0 = cr.y - 0.5f * cr.w;
            float x1 = x0 + cr.z;
            float y1 = y0 + cr.w;
            return new Vector3[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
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

    public bool IsVisible(Vector3 a, Vector3 b, Vector3 c, Vector3 d)
    {
        if (mClipping == UIDrawCall.Clipping.None || mClipping == UIDrawCall.Clipping.ConstrainButDontClip) return true;
        Vector3[] corners = worldCorners;
        float minX = Mathf.Min(Mathf.Min(a.x, b.x), Mathf.Min(c.x, d.x));
        float maxX = Mathf.Max(Mathf.Max(a.x, b.x), Mathf.Max(c.x, d.x));
        float minY = Mathf.Min(Mathf.Min(a.y, b.y), Mathf.Min(c.y, d.y));
        float maxY = Mathf.Max(Mathf.Max(a.y, b.y), Mathf.Max(c.y, d.y));
        return !(maxX < corners[0].x || maxY < corners[0].y || minX > corners[2].x || minY > corners[2].y);
    }

    public bool IsVisible(UIWidget w)
    {
        if (w == null || !w.enabled || !w.gameObject.activeInHierarchy || w.alpha < 0.001f) return false;
        Vector3[] c = w.worldCorners;
        return IsVisible(c[0], c[1], c[2], c[3]);
    }

    // Offset that brings the bounds back inside the clip region (zero when they fit).
    public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
    {
        Vector4 cr = finalClipRegion;
        float offsetX = cr.z * 0.5f;
        float offsetY = cr.w * 0.5f;
        Vector2 minRect = new Vector2(min.x, min.y);
        Vector2 maxRect = new Vector2(max.x, max.y);
        Vector2 minArea = new Vector2(cr.x - offsetX, cr.y - offsetY);
        Vector2 maxArea = new Vector2(cr.x + offsetX, cr.y + offsetY);
        if (softBorderPadding && mClipping == UIDrawCall.Clipping.SoftClip)
        {
            minArea.x += mClipSoftness.x;
            minArea.y += mClipSoftness.y;
            maxArea.x -= mClipSoftness.x;
            maxArea.y -= mClipSoftness.y;
        }
        return NGUIMath.ConstrainRect(minRect, maxRect, minArea, maxArea);
    }

    // NGUI rebuilds the panel's draw calls here; the stand-in draws nothing, so there is nothing to rebuild.
    public void Refresh() { }

    public override void SetRect(float x, float y, float width, float height)
    {
        int finalWidth = Mathf.FloorToInt(width + 0.5f);
        int finalHeight = Mathf.FloorToInt(height + 0.5f);
        finalWidth = ((finalWidth >> 1) << 1);
        finalHeight = ((finalHeight >> 1) << 1);
        Transform t = cachedTransform;
        Vector3 pos = t.localPosition;
        pos.x = Mathf.Floor(x + 0.5f);
        pos.y = Mathf.Floor(y + 0.5f);
        if (finalWidth < 2) finalWidth = 2;
        if (finalHeight < 2) finalHeight = 2;
        baseClipRegion = new Vector4(pos.x, pos.y, finalWidth, finalHeight);
    }

    protected virtual void OnEnable()
    {
        if (!list.Contains(this))
        {
            list.Add(this);
            list.Sort(CompareFunc);
        }
    }

    protected virtual void OnDisable()
    {
        list.Remove(this);
    }
}

public class UIRoot : MonoBehaviour
{
    public enum Scaling { Flexible, Constrained, ConstrainedOnMobiles }

    public static List<UIRoot> list = new List<UIRoot>();

    public Scaling scalingStyle = Scaling.Flexible;
    public int manualWidth = 1280;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;
    public bool fitWidth = false;
    public bool fitHeight = true;

    // Height of the virtual screen the UI is laid out in.
    public int activeHeight
    {
        get
        {
            if (scalingStyle == Scaling.Flexible)
            {
                int h = Mathf.Max(2, Screen.height);
                if (h < minimumHeight) h = minimumHeight;
                if (h > maximumHeight) h = maximumHeight;
                return h;
            }
            // ConstrainedOnMobiles takes this constrained path on every platform; NGUI treats it
            // as Flexible outside mobile builds and the editor.
            float sw = Mathf.Max(1, Screen.width);
            float sh = Mathf.Max(1, Screen.height);
            if (fitWidth && fitHeight)
            {
                float aspect = sw / sh;
                float initialAspect = (float)manualWidth / manualHeight;
                return aspect < initialAspect ? Mathf.RoundToInt(manualWidth / aspect) : manualHeight;
            }
            if (fitWidth) return Mathf.RoundToInt(manualWidth / (sw / sh));
            return manualHeight;
        }
    }

    protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
    protected virtual void OnDisable() { list.Remove(this); }
}

public class UIAnchor : MonoBehaviour
{
    public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

    [System.NonSerialized] public Camera uiCamera = null;
    [System.NonSerialized] public GameObject container = null;
    public Side side = Side.Center;
    public bool runOnlyOnce = true;
    public Vector2 relativeOffset = Vector2.zero;
    public Vector2 pixelOffset = Vector2.zero;

    // Places the object at the chosen side of the container widget or panel (or of the screen).
    void Update()
    {
        UIRect rect = container != null ? container.GetComponent<UIRect>() : null;
        Transform parentTrans = transform.parent;
        Vector3 v;
        if (rect != null)
        {
            Vector3[] c = rect.worldCorners;
            Vector2 f = SideFactor(side);
            v = new Vector3(Mathf.Lerp(c[0].x, c[2].x, f.x), Mathf.Lerp(c[0].y, c[2].y, f.y), transform.position.z);
            if (parentTrans != null) v = parentTrans.InverseTransformPoint(v);
        }
        else
        {
            Vector2 size = NGUITools.screenSize;
            Vector2 f = SideFactor(side);
            v = new Vector3((f.x - 0.5f) * size.x, (f.y - 0.5f) * size.y, transform.localPosition.z);
        }
        // relativeOffset is scaled by the screen size even when a container is set, whereas NGUI
        // scales it by the container's size.
        v.x += pixelOffset.x + relativeOffset.x * NGUITools.screenSize.x;
        v.y += pixelOffset.y + relativeOffset.y * NGUITools.screenSize.y;
        v.z = transform.localPosition.z;
        if (transform.localPosition != v) transform.localPosition = v;
        if (runOnlyOnce && Application.isPlaying) enabled = false;
    }

    static Vector2 SideFactor(Side s)
    {
        switch (s)
        {
            case Side.BottomLeft: return new Vector2(0f, 0f);
            case Side.Left: return new Vector2(0f, 0.5f);
            case Side.TopLeft: return new Vector2(0f, 1f);
            case Side.Top: return new Vector2(0.5f, 1f);
            case Side.TopRight: return new Vector2(1f, 1f);
            case Side.Right: return new Vector2(1f, 0.5f);
            case Side.BottomRight: return new Vector2(1f, 0f);
            case Side.Bottom: return new Vector2(0.5f, 0f);
            default: return new Vector2(0.5f, 0.5f);
        }
    }
}

public class UIStretch : MonoBehaviour
{
    public enum Style { None, Horizontal, Vertical, Both, BasedOnHeight, FillKeepingRatio, FitInternalKeepingRatio }

    [System.NonSerialized] public Camera uiCamera = null;
    [System.NonSerialized] public GameObject container = null;
    public Style style = Style.None;
    public bool runOnlyOnce = true;
    public Vector2 relativeSize = Vector2.one;
    public Vector2 initialSize = Vector2.one;
    public Vector2 borderPadding = Vector2.zero;

    // Sizes the widget on this object to relativeSize of the container (or of the screen).
    void Update()
    {
        if (style == Style.None) return;
        UIWidget widget = GetComponent<UIWidget>();
        UIRect rect = container != null ? container.GetComponent<UIRect>() : null;
        Vector2 size;
        if (rect != null)
        {
            Vector3[] c = rect.localCorners;
            size = new Vector2(c[2].x - c[0].x, c[2].y - c[0].y);
        }
        else size = NGUITools.screenSize;
        float w = size.x * relativeSize.x - borderPadding.x * 2f;
        float h = size.y * relativeSize.y - borderPadding.y * 2f;
        // FillKeepingRatio and FitInternalKeepingRatio change nothing here, while NGUI sizes to
        // cover or fit the area, keeping initialSize's ratio.
        if (widget != null)
        {
            if (style == Style.Horizontal || style == Style.Both) widget.width = Mathf.RoundToInt(w);
            if (style == Style.Vertical || style == Style.Both) widget.height = Mathf.RoundToInt(h);
            if (style == Style.BasedOnHeight)
            {
                widget.height = Mathf.RoundToInt(h);
                widget.width = Mathf.RoundToInt(h * (initialSize.y != 0f ? initialSize.x / initialSize.y : 1f));
            }
        }
        else
        {
            Vector3 ls = transform.localScale;
            if (style == Style.Horizontal || style == Style.Both) ls.x = w;
            if (style == Style.Vertical || style == Style.Both) ls.y = h;
            transform.localScale = ls;
        }
        if (runOnlyOnce && Application.isPlaying) enabled = false;
    }
}
