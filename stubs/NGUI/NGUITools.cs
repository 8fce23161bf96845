// Stand-in for NGUI's helper statics (NGUITools, NGUIMath, NGUIText, RealTime, UIDrawCall): object creation under a parent, activation, depth and bounds math.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    // Size of the screen in UI units (the UIRoot's virtual height and the screen's aspect).
    public static Vector2 screenSize
    {
        get
        {
            float sw = Mathf.Max(1, Screen.width);
            float sh = Mathf.Max(1, Screen.height);
            UIRoot root = UIRoot.list.Count > 0 ? UIRoot.list[0] : null;
            if (root == null) return new Vector2(sw, sh);
            float h = root.activeHeight;
            return new Vector2(h * sw / sh, h);
        }
    }

    public static GameObject AddChild(GameObject parent) { return AddChild(parent, true); }

    public static GameObject AddChild(GameObject parent, bool undo)
    {
        GameObject go = new GameObject();
        if (parent != null)
        {
            Transform t = go.transform;
            t.SetParent(parent.transform, false);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    static readonly HashSet<GameObject> s_hiddenTemplates = new HashSet<GameObject>();

    // Instantiates the prefab under parent, at the parent's origin, on the parent's layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab, parent != null ? parent.transform : null, false);
        // A blank prefab's template (a live part it copies rows from) copied into a grid lies out of view in its prefab, kept under a
        // hidden holder as a prefab keeps such parts: once copied it is hidden, and its copies come out shown as it was
        // (DeckSelectUI._deckFrameOriginal, copied into each page's grid, never hidden by the program), as does one copied into the rows
        // of a wrap content (DialogRewardScroll.Item, a copy in each of its rows).
        if (go != null && parent != null && prefab.m_blank && !prefab.m_isAsset && prefab.transform.parent != parent.transform && (parent.GetComponents<UIGrid>().Length > 0
            || (parent.transform.parent != null && parent.transform.parent.GetComponents<UIWrapContent>().Length > 0)))
        {
            if (prefab.activeSelf) { s_hiddenTemplates.Add(prefab); prefab.SetActive(false); }
            if (s_hiddenTemplates.Contains(prefab)) go.SetActive(true);
        }
        // So does one copied into a scroll view's content whose copies the program shows: once the program shows a copy, the
        // template is hidden (CreateItemList.BuyButtons, copied into CrystalScrollView); one whose copies it never shows stays as it is.
        else if (go != null && parent != null && prefab.m_blank && !prefab.m_isAsset && prefab.transform.parent != parent.transform && parent.GetComponents<UIScrollView>().Length > 0)
            go.m_hidesTemplate = prefab;
        if (go != null)
        {
            go.name = prefab.name;
            if (parent != null)
            {
                Transform t = go.transform;
                t.localPosition = Vector3.zero;
                t.localRotation = Quaternion.identity;
                t.localScale = Vector3.one;
                go.layer = parent.layer;
                // A blank row copied into a list that a wrap content recycles, into a scroll view's grid or content root (ChatLogUI._logRoot), or into a scroll view itself (BaseRanking's rows), carries a UIDragScrollView, as a list's row prefab does.
                // (The grid and view its parents carry: asked with GetComponent, a blank parent would take on a grid that lays out its children.)
                if (go.m_blank && (parent.GetComponentInParent<UIWrapContent>(true) != null || parent.GetComponents<UIScrollView>().Length > 0
                    || ((parent.GetComponents<UIGrid>().Length > 0 || parent.name.EndsWith("Root")) && parent.transform.parent != null && parent.transform.parent.GetComponents<UIScrollView>().Length > 0))) go.AddMissingComponent<UIDragScrollView>();
            }
        }
        return go;
    }

    public static T AddChild<T>(GameObject parent) where T : Component
    {
        GameObject go = AddChild(parent);
        go.name = typeof(T).Name;
        return go.AddComponent<T>();
    }

    public static T AddMissingComponent<T>(this GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        return comp;
    }

    // Detaches and destroys every child of t.
    public static void DestroyChildren(this Transform t)
    {
        while (t.childCount != 0)
        {
            Transform child = t.GetChild(0);
            child.SetParent(null, false);
            Object.Destroy(child.gameObject);
        }
    }

    public static void SetActive(GameObject go, bool state, bool compatibilityMode)
    {
        if (go == null) return;
        if (state) go.SetActive(true);
        else go.SetActive(false);
    }

    public static bool GetActive(Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }
    public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        // One that it or its parents carry comes first; only then does a blank placeholder's parent (the holder of its content) answer.
        T comp = go.GetComponentInParent<T>(true);
        return comp != null ? comp : (go.transform.parent != null ? go.transform.parent : go.transform).GetComponent<T>();
    }

    // Shifts the depth of every panel (when go holds a panel) or every widget below go.
    // Returns 1 for panels, 2 for widgets, 0 when nothing was changed.
    public static int AdjustDepth(GameObject go, int adjustment)
    {
        if (go == null) return 0;
        UIPanel panel = go.GetComponent<UIPanel>();
        if (panel != null)
        {
            foreach (UIPanel p in go.GetComponentsInChildren<UIPanel>(true)) p.depth = p.depth + adjustment;
            return 1;
        }
        UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>(true);
        if (widgets.Length == 0) return 0;
        foreach (UIWidget w in widgets) w.depth = w.depth + adjustment;
        return 2;
    }

    // The first camera whose culling mask draws the layer.
    public static Camera FindCameraForLayer(int layer)
    {
        int layerMask = 1 << layer;
        Camera cam = Camera.main;
        if (cam != null && (cam.cullingMask & layerMask) != 0) return cam;
        foreach (Camera c in Object.FindObjectsOfType<Camera>())
            if (c != null && c.enabled && (c.cullingMask & layerMask) != 0) return c;
        return null;
    }

    // Fits the BoxCollider on go to its widget's rectangle.
    public static void UpdateWidgetCollider(GameObject go) { UpdateWidgetCollider(go, false); }

    public static void UpdateWidgetCollider(GameObject go, bool considerInactive)
    {
        if (go == null) return;
        BoxCollider box = go.GetComponent<BoxCollider>();
        if (box == null) return;
        UIWidget w = go.GetComponent<UIWidget>();
        if (w != null)
        {
            Vector3[] c = w.localCorners;
            box.center = Vector3.Lerp(c[0], c[2], 0.5f);
            box.size = c[2] - c[0];
        }
        else
        {
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(go.transform, considerInactive);
            box.center = b.center;
            box.size = new Vector3(b.size.x, b.size.y, 0f);
        }
    }
}

public static class NGUIMath
{

    public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
    {
        Vector2 v = Vector2.zero;
        if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
        else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
        else v.x = 0f;
        if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
        else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
        else v.y = 0f;
        return v;
    }

    // Moves the rect by (x, y) in its parent's space, and its anchors with it.
    public static void MoveRect(UIRect rect, float x, float y)
    {
        int ix = Mathf.FloorToInt(x + 0.5f);
        int iy = Mathf.FloorToInt(y + 0.5f);
        Transform t = rect.cachedTransform;
        t.localPosition += new Vector3(ix, iy, 0f);
        int anchorCount = 0;
        if (rect.leftAnchor.target) { ++anchorCount; rect.leftAnchor.absolute += ix; }
        if (rect.rightAnchor.target) { ++anchorCount; rect.rightAnchor.absolute += ix; }
        if (rect.bottomAnchor.target) { ++anchorCount; rect.bottomAnchor.absolute += iy; }
        if (rect.topAnchor.target) { ++anchorCount; rect.topAnchor.absolute += iy; }
        if (anchorCount != 0) rect.UpdateAnchors();
    }

    // Offset that moves the rect [minRect, maxRect] inside [minArea, maxArea].
    public static Vector2 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
    {
        Vector2 offset = Vector2.zero;
        float contentX = maxRect.x - minRect.x;
        float contentY = maxRect.y - minRect.y;
        float areaX = maxArea.x - minArea.x;
        float areaY = maxArea.y - minArea.y;
        if (contentX > areaX)
        {
            float diff = contentX - areaX;
            minArea.x -= diff;
            maxArea.x += diff;
        }
        if (contentY > areaY)
        {
            float diff = contentY - areaY;
            minArea.y -= diff;
            maxArea.y += diff;
        }
        if (minRect.x < minArea.x) offset.x += minArea.x - minRect.x;
        if (maxRect.x > maxArea.x) offset.x -= maxRect.x - maxArea.x;
        if (minRect.y < minArea.y) offset.y += minArea.y - minRect.y;
        if (maxRect.y > maxArea.y) offset.y -= maxRect.y - maxArea.y;
        return offset;
    }

    // Bounds of every widget under trans, in trans's own local space.
    public static Bounds CalculateRelativeWidgetBounds(Transform trans) { return CalculateRelativeWidgetBounds(trans, trans, false); }

    public static Bounds CalculateRelativeWidgetBounds(Transform trans, bool considerInactive) { return CalculateRelativeWidgetBounds(trans, trans, considerInactive); }

    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content) { return CalculateRelativeWidgetBounds(relativeTo, content, false); }

    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive)
    {
        if (content == null || relativeTo == null) return new Bounds(Vector3.zero, Vector3.zero);
        bool isSet = false;
        Vector3 vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        Vector3 vMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>(considerInactive))
        {
            if (!considerInactive && (!w.enabled || !w.gameObject.activeInHierarchy)) continue;
            foreach (Vector3 wc in w.worldCorners)
            {
                Vector3 v = relativeTo.InverseTransformPoint(wc);
                vMin = Vector3.Min(v, vMin);
                vMax = Vector3.Max(v, vMax);
                isSet = true;
            }
        }
        if (!isSet) return new Bounds(Vector3.zero, Vector3.zero);
        Bounds b = new Bounds(vMin, Vector3.zero);
        b.Encapsulate(vMax);
        return b;
    }

    public static float SpringLerp(float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        int ms = Mathf.RoundToInt(deltaTime * 1000f);
        deltaTime = 0.001f * strength;
        float cumulative = 0f;
        for (int i = 0; i < ms; ++i) cumulative = Mathf.Lerp(cumulative, 1f, deltaTime);
        return cumulative;
    }

    public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
    {
        return Vector3.Lerp(from, to, SpringLerp(strength, deltaTime));
    }
}

public static class NGUIText
{
    public enum Alignment { Automatic, Left, Center, Right, Justified }
}

// Stand-in for NGUI's RealTime: time that ignores the time scale.
public class RealTime : MonoBehaviour
{
    public static float time { get { return Time.unscaledTime; } }
    public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}

// Stand-in for NGUI's UIDrawCall: only its enums and the release call; nothing is drawn.
public class UIDrawCall : MonoBehaviour
{
    public enum Clipping { None = 0, TextureMask = 1, SoftClip = 3, ConstrainButDontClip = 4 }
    public delegate void OnRenderCallback(Material mat);

    static readonly List<UIDrawCall> mInactiveList = new List<UIDrawCall>();

    // Destroys the draw calls kept for reuse; the stand-in keeps none.
    public static void ReleaseInactive()
    {
        foreach (UIDrawCall dc in mInactiveList)
            if (dc != null) Object.Destroy(dc.gameObject);
        mInactiveList.Clear();
    }
}
