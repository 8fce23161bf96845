// Stand-in for NGUI's scrolling: UIScrollView (content offset against the panel's clip region, scroll bars, bounds restriction), UIDragScrollView, SpringPanel, UICenterOnChild, UIWrapContent and the project's UIScrollBarWrapContent.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
    public enum DragEffect { None, Momentum, MomentumAndSpring }

    public delegate void OnDragNotification();

    public static List<UIScrollView> list = new List<UIScrollView>();

    public Movement movement = Movement.Horizontal;
    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    public bool restrictWithinPanel = true;
    public float scrollWheelFactor = 0.25f;
    public UIProgressBar horizontalScrollBar;
    public UIProgressBar verticalScrollBar;
    public Vector2 customMovement = new Vector2(1f, 0f);
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
    public OnDragNotification onDragStarted;
    public OnDragNotification onDragFinished;
    [System.NonSerialized] public UICenterOnChild centerOnChild = null;

    // Project addition: when set, the view scrolls only along y.
    public bool IsScrollYAxisOnly = false;

    protected Transform mTrans;
    protected UIPanel mPanel;
    protected Vector3 mMomentum = Vector3.zero;
    protected float mScroll = 0f;
    protected Bounds mBounds;
    protected bool mCalculatedBounds = false;
    protected bool mShouldMove = false;
    protected bool mIgnoreCallbacks = false;
    protected int mDragID = -10;
    protected bool mPressed = false;

    public UIPanel panel { get { Cache(); return mPanel; } }

    // As NGUI, a drag, a release and a scroll keep the content within a clipped panel only.
    bool clipped { get { return panel != null && panel.clipping != UIDrawCall.Clipping.None; } }

    public Vector3 currentMomentum { get { return mMomentum; } set { mMomentum = value; mShouldMove = true; } }

    void Cache()
    {
        if (mTrans == null) mTrans = transform;
        if (mPanel == null) mPanel = GetComponent<UIPanel>();
    }

    // A blank placeholder's view of a list (a recycled one's, a grid's) answers for its prefab's, whose panel clips the list to its view:
    // it keeps the content within the view it shows unclipped (the screen), so the view springs back at the list's ends as NGUI restricts a clipped panel's.
    internal void ClipAsList()
    {
        Cache();
        if (gameObject.m_blank && mPanel.clipping == UIDrawCall.Clipping.None)
        {
            mPanel.baseClipRegion = new Vector4(0f, 0f, NGUITools.screenSize.x, NGUITools.screenSize.y);
            mPanel.clipping = UIDrawCall.Clipping.ConstrainButDontClip;
        }
    }

    // A blank holder's view declared right after its grid holds that grid as its list (UIGrid.OnFilled). A panel declared right after
    // the view is the view's own, as NGUI keeps a view's panel on its object (ChatLogUI._panel, whose clip region the log sizes), clipping
    // the list it holds, one row under another as a grid's list lies (UIGrid.LieIn); an object root declared right after that panel is
    // the view's content, where the holder lays its rows (ChatLogUI._logRoot, UserListView._plateRoot).
    internal override void OnFilled(Component holder, string field)
    {
        ScrollAcrossFor(holder, field);
        TakeHoldersBar(holder);
        UIGrid.OnViewFilled(holder, field, this);
        System.Reflection.FieldInfo[] fields = GameObject.SerializedFields(holder.GetType());
        int i = System.Array.FindIndex(fields, f => f.Name == field);
        // An object root declared right after the view, the prefab of its rows right after it (_xRoot, _xPrefab), is the view's content,
        // where the holder lays its rows across and down (TournamentController._cellRoot: a bracket's rounds side by side): the view scrolls both ways.
        if (gameObject.m_blank && i + 2 < fields.Length && fields[i + 1].FieldType == typeof(GameObject) && fields[i + 1].GetValue(holder) == null && fields[i + 1].Name.EndsWith("Root")
            && fields[i + 2].Name == fields[i + 1].Name.Substring(0, fields[i + 1].Name.Length - 4) + "Prefab")
        {
            movement = Movement.Unrestricted;
            ClipAsList();
            GameObject content = new GameObject(fields[i + 1].Name) { m_blank = true, layer = gameObject.layer };
            content.transform.SetParent(transform, false);
            fields[i + 1].SetValue(holder, content);
            return;
        }
        if (!gameObject.m_blank || i + 1 >= fields.Length || fields[i + 1].FieldType != typeof(UIPanel) || fields[i + 1].GetValue(holder) != null) return;
        fields[i + 1].SetValue(holder, panel);
        movement = Movement.Vertical;
        ClipAsList();
        if (i + 2 >= fields.Length || fields[i + 2].FieldType != typeof(GameObject) || fields[i + 2].GetValue(holder) != null || !fields[i + 2].Name.EndsWith("Root")) return;
        GameObject root = new GameObject(fields[i + 2].Name) { m_blank = true, layer = gameObject.layer };
        root.transform.SetParent(transform, false);
        fields[i + 2].SetValue(holder, root);
    }

    // A blank holder's view that its code moves by its horizontal scroll bar alone (GameObject.ScrolledAcross: WorldPanelView's worlds)
    // is its prefab's horizontal view: the grid that is its list lies across it, from its left edge (UIGrid.LieIn). One it moves or shows
    // by its vertical bar alone is its prefab's vertical view (ReplayDialog's list, its bar shown when the rows page): a lone row the holder
    // puts in it lies from its top (ResetPosition), where a longer list's first row lies.
    [System.NonSerialized] internal bool m_across;

    void ScrollAcrossFor(Component holder, string field)
    {
        System.Reflection.FieldInfo f = System.Array.Find(GameObject.SerializedFields(holder.GetType()), x => x.Name == field);
        bool? across = gameObject.m_blank && f != null ? GameObject.ScrolledAcross(f) : null;
        m_across = across == true;
        if (across == false) movement = Movement.Vertical;
    }

    // A blank view laid in a holder of the program's that keeps a scroll bar and no view (ReplayMoveTurnWindow._scrollBar, its turn
    // panel's view in its InnerPanel) is that bar's view, as NGUI's UIScrollView.verticalScrollBar ties them in the prefab: the bar's
    // value set (by the program or a drag) moves the view there along its axis, 0 its top (or left) end, 1 the other; the view's moves set it
    // as they set the view's own bars (a list opened at its top: 0).
    UIScrollBar mHoldersBar;

    void TakeHoldersBar(Component holder)
    {
        if (!gameObject.m_blank) return;
        for (Transform t = holder.transform; t != null; t = t.parent)
            foreach (MonoBehaviour m in t.GetComponents<MonoBehaviour>())
            {
                System.Reflection.FieldInfo[] fields = GameObject.SerializedFields(m.GetType());
                if (m.GetType().Assembly == typeof(UIScrollView).Assembly || System.Array.Exists(fields, f => typeof(UIScrollView).IsAssignableFrom(f.FieldType))) continue;
                System.Reflection.FieldInfo barField = System.Array.Find(fields, f => f.FieldType == typeof(UIScrollBar));
                UIScrollBar bar = barField != null ? barField.GetValue(m) as UIScrollBar : null;
                if (bar == null || !bar.gameObject.m_blank) continue;
                EventDelegate.Add(bar.onChange, OnHoldersBar);
                mHoldersBar = bar;
                return;
            }
    }

    void OnHoldersBar()
    {
        if (mIgnoreCallbacks || UIProgressBar.current == null) return;
        Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
        float v = UIProgressBar.current.value;
        SetDragAmount(canMoveHorizontally ? v : pv.x, canMoveVertically ? v : 1f - pv.y, false);
    }

    void SyncHoldersBar()
    {
        UIProgressBar own = canMoveVertically ? verticalScrollBar : horizontalScrollBar;
        if (mHoldersBar == null || own == null) return;
        bool ignoring = mIgnoreCallbacks;
        mIgnoreCallbacks = true;
        mHoldersBar.value = own.value;
        mIgnoreCallbacks = ignoring;
    }

    // Bounds of the content in the scroll view's local space.
    public virtual Bounds bounds
    {
        get
        {
            Cache();
            if (!mCalculatedBounds)
            {
                mCalculatedBounds = true;
                mBounds = NGUIMath.CalculateRelativeWidgetBounds(mTrans, mTrans);
                // A blank placeholder's scroll bars, made as the view's children, stand beside its content as a prefab's do
                // (a bar within the content would scroll away with it): the content is the widgets of its other children,
                // e.g. the beginner missions' two rows, not the vertical bar's foreground reaching past them.
                if (gameObject.m_blank && ((horizontalScrollBar != null && horizontalScrollBar.transform.parent == mTrans) || (verticalScrollBar != null && verticalScrollBar.transform.parent == mTrans)))
                {
                    bool isSet = false;
                    foreach (Transform child in mTrans)
                    {
                        if ((horizontalScrollBar != null && child == horizontalScrollBar.transform) || (verticalScrollBar != null && child == verticalScrollBar.transform)) continue;
                        if (child.GetComponentsInChildren<UIWidget>().Length == 0) continue;
                        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(mTrans, child);
                        if (isSet) mBounds.Encapsulate(b); else mBounds = b;
                        isSet = true;
                    }
                }
            }
            return mBounds;
        }
    }

    public bool canMoveHorizontally
    {
        get
        {
            if (IsScrollYAxisOnly) return false;
            return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f);
        }
    }

    public bool canMoveVertically
    {
        get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); }
    }

    void Awake()
    {
        Cache();
        if (movement == Movement.Custom && customMovement.sqrMagnitude == 0f) movement = Movement.Unrestricted;
    }

    void OnEnable() { if (!list.Contains(this)) list.Add(this); }
    void OnDisable() { list.Remove(this); }

    protected virtual void Start()
    {
        if (horizontalScrollBar != null) EventDelegate.Add(horizontalScrollBar.onChange, OnScrollBar);
        if (verticalScrollBar != null) EventDelegate.Add(verticalScrollBar.onChange, OnScrollBar);
        UpdateScrollbars(true);
    }

    // Moves the content back inside the clip region; returns whether it had to move.
    public bool RestrictWithinBounds(bool instant) { return RestrictWithinBounds(instant, true, true); }

    public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
    {
        Cache();
        if (mPanel == null) return false;
        Bounds b = bounds;
        // A content that fits its view keeps to the view's side of its content pivot, where ResetPosition puts it (its top
        // for TopLeft): a list of rows that all fit its view springs back to its top after any drag, as NGUI's does.
        Vector4 clip = mPanel.finalClipRegion;
        Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
        // (A centred list keeps to its centerer, an empty one to nothing.)
        Vector3 bmin = b.min, bmax = b.max;
        bool pinned = centerOnChild == null && b.size.sqrMagnitude > 0f;
        // (Only along an axis it scrolls: a vertical list narrower than its view stays where it lies across, as ChatLogUI's log, which restricts both.)
        if (pinned && canMoveHorizontally && clip.z > 0f && bmax.x - bmin.x < clip.z) { bmin.x -= (clip.z - (bmax.x - bmin.x)) * pv.x; bmax.x = bmin.x + clip.z; }
        if (pinned && canMoveVertically && clip.w > 0f && bmax.y - bmin.y < clip.w) { bmin.y -= (clip.w - (bmax.y - bmin.y)) * pv.y; bmax.y = bmin.y + clip.w; }
        Vector3 constraint = mPanel.CalculateConstrainOffset(bmin, bmax);
        if (!horizontal) constraint.x = 0f;
        if (!vertical) constraint.y = 0f;
        if (constraint.sqrMagnitude > 0.1f)
        {
            if (!instant && dragEffect == DragEffect.MomentumAndSpring)
            {
                Vector3 pos = mTrans.localPosition + constraint;
                pos.x = Mathf.Round(pos.x);
                pos.y = Mathf.Round(pos.y);
                SpringPanel.Begin(mPanel.gameObject, pos, 8f);
            }
            else
            {
                MoveRelative(constraint);
                if (Mathf.Abs(constraint.x) > 0.01f) mMomentum.x = 0f;
                if (Mathf.Abs(constraint.y) > 0.01f) mMomentum.y = 0f;
                if (Mathf.Abs(constraint.z) > 0.01f) mMomentum.z = 0f;
                mScroll = 0f;
            }
            return true;
        }
        return false;
    }

    public void DisableSpring()
    {
        SpringPanel sp = GetComponent<SpringPanel>();
        if (sp != null) sp.enabled = false;
    }

    public void UpdateScrollbars() { UpdateScrollbars(true); }

    // Sets the scroll bars' values and sizes from where the content sits against the view.
    public virtual void UpdateScrollbars(bool recalculateBounds)
    {
        Cache();
        if (mPanel == null) return;
        if (horizontalScrollBar != null || verticalScrollBar != null)
        {
            if (recalculateBounds) mCalculatedBounds = false;
            Bounds b = bounds;
            Vector2 bmin = b.min;
            Vector2 bmax = b.max;
            if (horizontalScrollBar != null && bmax.x > bmin.x)
            {
                Vector4 clip = mPanel.finalClipRegion;
                int intViewSize = Mathf.RoundToInt(clip.z);
                if ((intViewSize & 1) != 0) intViewSize -= 1;
                float halfViewSize = Mathf.Round(intViewSize * 0.5f);
                if (mPanel.clipping == UIDrawCall.Clipping.SoftClip) halfViewSize -= mPanel.clipSoftness.x;
                float contentSize = bmax.x - bmin.x;
                float viewSize = halfViewSize * 2f;
                float contentMin = (clip.x - halfViewSize) - bmin.x;
                float contentMax = bmax.x - (clip.x + halfViewSize);
                UpdateScrollbars(horizontalScrollBar, contentMin, contentMax, contentSize, viewSize, false);
            }
            if (verticalScrollBar != null && bmax.y > bmin.y)
            {
                Vector4 clip = mPanel.finalClipRegion;
                int intViewSize = Mathf.RoundToInt(clip.w);
                if ((intViewSize & 1) != 0) intViewSize -= 1;
                float halfViewSize = Mathf.Round(intViewSize * 0.5f);
                if (mPanel.clipping == UIDrawCall.Clipping.SoftClip) halfViewSize -= mPanel.clipSoftness.y;
                float contentSize = bmax.y - bmin.y;
                float viewSize = halfViewSize * 2f;
                float contentMin = (clip.y - halfViewSize) - bmin.y;
                float contentMax = bmax.y - (clip.y + halfViewSize);
                UpdateScrollbars(verticalScrollBar, contentMin, contentMax, contentSize, viewSize, true);
            }
            SyncHoldersBar();
        }
        else if (recalculateBounds) mCalculatedBounds = false;
    }

    protected virtual void UpdateScrollbars(UIProgressBar slider, float contentMin, float contentMax, float contentSize, float viewSize, bool inverted)
    {
        if (slider == null) return;
        mIgnoreCallbacks = true;
        float contentPadding;
        if (viewSize < contentSize)
        {
            contentMin = Mathf.Clamp01(contentMin / contentSize);
            contentMax = Mathf.Clamp01(contentMax / contentSize);
            contentPadding = contentMin + contentMax;
            slider.value = inverted ? ((contentPadding > 0.001f) ? 1f - contentMin / contentPadding : 0f) : ((contentPadding > 0.001f) ? contentMin / contentPadding : 1f);
        }
        else
        {
            contentMin = Mathf.Clamp01(-contentMin / contentSize);
            contentMax = Mathf.Clamp01(-contentMax / contentSize);
            contentPadding = contentMin + contentMax;
            slider.value = inverted ? ((contentPadding > 0.001f) ? 1f - contentMin / contentPadding : 0f) : ((contentPadding > 0.001f) ? contentMin / contentPadding : 1f);
            if (contentSize > 0)
            {
                contentMin = Mathf.Clamp01(contentMin / contentSize);
                contentMax = Mathf.Clamp01(contentMax / contentSize);
                contentPadding = contentMin + contentMax;
            }
        }
        UIScrollBar sb = slider as UIScrollBar;
        if (sb != null) sb.barSize = 1f - contentPadding;
        mIgnoreCallbacks = false;
    }

    // Places the content so that (x, y) of its scrollable range (0..1 each) is shown.
    public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        Cache();
        if (mPanel == null) return;
        DisableSpring();
        Bounds b = bounds;
        if (b.min.x == b.max.x || b.min.y == b.max.y) return;
        Vector4 clip = mPanel.finalClipRegion;
        float hx = clip.z * 0.5f;
        float hy = clip.w * 0.5f;
        float left = b.min.x + hx;
        float right = b.max.x - hx;
        float bottom = b.min.y + hy;
        float top = b.max.y - hy;
        if (mPanel.clipping == UIDrawCall.Clipping.SoftClip)
        {
            left -= mPanel.clipSoftness.x;
            right += mPanel.clipSoftness.x;
            bottom -= mPanel.clipSoftness.y;
            top += mPanel.clipSoftness.y;
        }
        float ox = Mathf.Lerp(left, right, x);
        float oy = Mathf.Lerp(top, bottom, y);
        if (!updateScrollbars)
        {
            Vector3 pos = mTrans.localPosition;
            if (canMoveHorizontally) pos.x += clip.x - ox;
            if (canMoveVertically) pos.y += clip.y - oy;
            mTrans.localPosition = pos;
        }
        if (canMoveHorizontally) clip.x = ox;
        if (canMoveVertically) clip.y = oy;
        Vector4 cr = mPanel.baseClipRegion;
        mPanel.clipOffset = new Vector2(clip.x - cr.x, clip.y - cr.y);
        if (updateScrollbars) UpdateScrollbars(mDragID == -10);
    }

    public void InvalidateBounds() { mCalculatedBounds = false; }

    // Puts the content back at its start (the content pivot's corner).
    [ContextMenu("Reset Clipping Position")]
    public void ResetPosition()
    {
        if (NGUITools.GetActive(this))
        {
            // A blank placeholder's view first takes its axis from the wrap content it holds, as the program numbers its items (UIWrapContent.CacheScrollView).
            UIWrapContent wrap = gameObject.m_blank ? System.Array.Find(GetComponentsInChildren<UIWrapContent>(true), w => w.transform.parent == transform) : null;
            if (wrap != null) wrap.CacheScrollView();
            else if (gameObject.m_blank && RowsLieDown()) { movement = Movement.Vertical; ClipAsList(); }
            mCalculatedBounds = false;
            Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
            SetDragAmount(pv.x, 1f - pv.y, false);
            SetDragAmount(pv.x, 1f - pv.y, true);
        }
    }

    // A blank placeholder's view whose program lays its rows itself, one under another (CreateItemList's crystal rows, each at
    // (0, -i * height) in CrystalScrollView), is its prefab's list down its view: NGUI's default axis, across, would move them aside.
    bool RowsLieDown()
    {
        List<Vector3> rows = new List<Vector3>();
        foreach (Transform child in transform)
            if (child.gameObject.activeSelf && (horizontalScrollBar == null || child != horizontalScrollBar.transform) && (verticalScrollBar == null || child != verticalScrollBar.transform)
                && child.GetComponentsInChildren<UIWidget>().Length > 0) rows.Add(child.localPosition);
        return rows.Count > 1 && rows.TrueForAll(p => Mathf.Abs(p.x - rows[0].x) < 0.01f) && !rows.TrueForAll(p => Mathf.Abs(p.y - rows[0].y) < 0.01f);
    }

    // Moves the content to where the scroll bars say.
    public void UpdatePosition()
    {
        if (!mIgnoreCallbacks && (horizontalScrollBar != null || verticalScrollBar != null))
        {
            mIgnoreCallbacks = true;
            mCalculatedBounds = false;
            Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
            float x = horizontalScrollBar != null ? horizontalScrollBar.value : pv.x;
            float y = verticalScrollBar != null ? verticalScrollBar.value : 1f - pv.y;
            SetDragAmount(x, y, false);
            UpdateScrollbars(true);
            mIgnoreCallbacks = false;
        }
    }

    public void OnScrollBar()
    {
        if (!mIgnoreCallbacks)
        {
            mIgnoreCallbacks = true;
            float x = horizontalScrollBar != null ? horizontalScrollBar.value : 0f;
            float y = verticalScrollBar != null ? verticalScrollBar.value : 0f;
            SetDragAmount(x, y, false);
            mIgnoreCallbacks = false;
        }
    }

    // Moves the content by the offset; the clip offset moves the other way so the view stays put.
    public virtual void MoveRelative(Vector3 relative)
    {
        Cache();
        mTrans.localPosition += relative;
        Vector2 co = mPanel.clipOffset;
        co.x -= relative.x;
        co.y -= relative.y;
        mPanel.clipOffset = co;
        UpdateScrollbars(false);
    }

    // Drag by a screen delta: moved along the allowed axes, then kept within bounds.
    public void Drag(Vector2 delta)
    {
        // As NGUI, a disabled or inactive view takes no drag (e.g. the replay list that fits its view, its view disabled by ReplayDialog).
        if (!enabled || !NGUITools.GetActive(gameObject)) return;
        Cache();
        Vector3 offset = new Vector3(canMoveHorizontally ? delta.x : 0f, canMoveVertically ? delta.y : 0f, 0f);
        if (movement == Movement.Custom) offset = new Vector3(delta.x * customMovement.x, delta.y * customMovement.y, 0f);
        MoveRelative(offset);
        if (restrictWithinPanel && clipped) RestrictWithinBounds(true, canMoveHorizontally, canMoveVertically);
    }

    public void Press(bool pressed)
    {
        if (!enabled || !NGUITools.GetActive(gameObject)) return;
        // As NGUI, the content is measured anew on each press and release.
        mCalculatedBounds = false;
        mPressed = pressed;
        if (pressed)
        {
            DisableSpring();
            mMomentum = Vector3.zero;
            mDragID = 0;
            if (onDragStarted != null) onDragStarted();
        }
        // As NGUI, a view with a centerer centres its nearest item on release instead.
        else if (centerOnChild != null)
        {
            mDragID = -10;
            if (onDragFinished != null) onDragFinished();
            centerOnChild.Recenter();
        }
        else
        {
            mDragID = -10;
            if (restrictWithinPanel && clipped) RestrictWithinBounds(dragEffect == DragEffect.None, canMoveHorizontally, canMoveVertically);
            if (onDragFinished != null) onDragFinished();
        }
    }

    // Mouse wheel: scrolls by the delta times scrollWheelFactor (in UI units of 100), the content back (down or left) for a positive delta.
    public void Scroll(float delta)
    {
        if (enabled && NGUITools.GetActive(gameObject) && scrollWheelFactor != 0f)
        {
            float amount = delta * scrollWheelFactor * 100f;
            Vector3 offset = canMoveVertically ? new Vector3(0f, -amount, 0f) : new Vector3(-amount, 0f, 0f);
            MoveRelative(offset);
            if (restrictWithinPanel && clipped) RestrictWithinBounds(true, canMoveHorizontally, canMoveVertically);
        }
    }
}

public class UIDragScrollView : MonoBehaviour
{
    [System.NonSerialized] public UIScrollView scrollView;

    // Project addition: when false, drags are not passed on to the scroll view.
    public bool _dragEnabled = true;

    UIScrollView FindView()
    {
        if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        return scrollView;
    }

    void OnPress(bool pressed)
    {
        if (!_dragEnabled) return;
        UIScrollView sv = FindView();
        if (sv != null && enabled && NGUITools.GetActive(gameObject)) sv.Press(pressed);
    }

    void OnDrag(Vector2 delta)
    {
        if (!_dragEnabled) return;
        UIScrollView sv = FindView();
        if (sv != null && NGUITools.GetActive(this)) sv.Drag(delta);
    }

    void OnScroll(float delta)
    {
        UIScrollView sv = FindView();
        if (sv != null && NGUITools.GetActive(this)) sv.Scroll(delta);
    }
}

public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public static SpringPanel current;

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    UIPanel mPanel;
    Transform mTrans;
    UIScrollView mDrag;

    void Start()
    {
        mPanel = GetComponent<UIPanel>();
        mDrag = GetComponent<UIScrollView>();
        mTrans = transform;
    }

    void Update() { AdvanceTowardsPosition(); }

    // Moves the panel a spring step towards target, shifting the clip offset the other way; at the
    // target it stops and runs onFinished.
    protected virtual void AdvanceTowardsPosition()
    {
        if (mTrans == null) Start();
        float delta = RealTime.deltaTime;
        bool trigger = false;
        Vector3 before = mTrans.localPosition;
        Vector3 after = NGUIMath.SpringLerp(before, target, strength, delta);
        if ((after - target).sqrMagnitude < 0.01f)
        {
            after = target;
            enabled = false;
            trigger = true;
        }
        mTrans.localPosition = after;
        Vector3 offset = after - before;
        if (mPanel != null)
        {
            Vector2 cr = mPanel.clipOffset;
            cr.x -= offset.x;
            cr.y -= offset.y;
            mPanel.clipOffset = cr;
        }
        if (mDrag != null) mDrag.UpdateScrollbars(false);
        if (trigger && onFinished != null)
        {
            current = this;
            onFinished();
            current = null;
        }
    }

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }
}

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public float springStrength = 8f;
    public SpringPanel.OnFinished onFinished;
    public OnCenterCallback onCenter;

    UIScrollView mScrollView;
    GameObject mCenteredObject;
    Transform mList;

    // A blank holder's centerer stands for the one its prefab put on the holder's list grid, the grid a view of the holder holds
    // (UIGrid.OnFilled): it lies in that view, and centres the items the list's rows hold, as the holder centres them
    // (ChapterObjectView: the chapters in its flow chart's rows, CenterOn(chapterObject), its onCenter taking a chapter).
    internal override void OnFilled(Component holder, string field)
    {
        foreach (System.Reflection.FieldInfo f in GameObject.SerializedFields(holder.GetType()))
        {
            UIGrid grid = f.GetValue(holder) as UIGrid;
            Transform view = grid != null && grid.gameObject.m_blank ? grid.transform.parent : null;
            if (view == null || view.parent != transform.parent || view.GetComponents<UIScrollView>().Length == 0) continue;
            transform.SetParent(view, false);
            mList = grid.transform;
            return;
        }
    }

    void Start() { Recenter(); }

    void OnEnable()
    {
        if (mScrollView)
        {
            mScrollView.centerOnChild = this;
            Recenter();
        }
    }

    void OnDisable()
    {
        if (mScrollView) mScrollView.centerOnChild = null;
    }

    bool FindScrollView()
    {
        if (mScrollView == null)
        {
            mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
            if (mScrollView != null) mScrollView.centerOnChild = this;
        }
        return mScrollView != null && mScrollView.panel != null;
    }

    // Centres the active child nearest to the panel's centre.
    [ContextMenu("Execute")]
    public void Recenter()
    {
        if (!FindScrollView()) return;
        Vector3[] corners = mScrollView.panel.worldCorners;
        Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;
        float min = float.MaxValue;
        Transform closest = null;
        List<Transform> items = new List<Transform>();
        foreach (Transform t in mList != null ? mList : transform)
            if (mList == null) items.Add(t); else foreach (Transform item in t) items.Add(item);
        // As NGUI, nothing to centre: nothing done.
        if (items.Count == 0) return;
        foreach (Transform t in items)
        {
            if (!t.gameObject.activeInHierarchy) continue;
            float sqrDist = (t.position - panelCenter).sqrMagnitude;
            if (sqrDist < min)
            {
                min = sqrDist;
                closest = t;
            }
        }
        CenterOn(closest, panelCenter);
    }

    void CenterOn(Transform target, Vector3 panelCenter)
    {
        if (target != null && mScrollView != null && mScrollView.panel != null)
        {
            Transform panelTrans = mScrollView.panel.cachedTransform;
            mCenteredObject = target.gameObject;
            Vector3 cp = panelTrans.InverseTransformPoint(target.position);
            Vector3 cc = panelTrans.InverseTransformPoint(panelCenter);
            Vector3 localOffset = cp - cc;
            if (!mScrollView.canMoveHorizontally) localOffset.x = 0f;
            if (!mScrollView.canMoveVertically) localOffset.y = 0f;
            localOffset.z = 0f;
            SpringPanel.Begin(mScrollView.panel.cachedGameObject, panelTrans.localPosition - localOffset, springStrength).onFinished = onFinished;
        }
        else mCenteredObject = null;
        if (onCenter != null) onCenter(mCenteredObject);
    }

    public void CenterOn(Transform target)
    {
        if (FindScrollView())
        {
            Vector3[] corners = mScrollView.panel.worldCorners;
            Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;
            CenterOn(target, panelCenter);
        }
    }
}

public class UIWrapContent : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    public int itemSize = 100;
    public bool cullContent = true;
    public int minIndex = 0;
    public int maxIndex = 0;
    public bool hideInactive = false;
    // Project addition: with equal minIndex and maxIndex, items wrap without a limit only when set.
    public bool EnableNoLimit = true;
    public OnInitializeItem onInitializeItem;

    protected Transform mTrans;
    protected UIPanel mPanel;
    protected UIScrollView mScroll;
    protected bool mHorizontal = false;
    protected bool mFirstTime = true;
    protected List<Transform> mChildren = new List<Transform>();

    protected virtual void Start()
    {
        mStarting = true;
        SortBasedOnScrollMovement();
        mStarting = false;
        WrapContent();
        if (mScroll != null) mScroll.GetComponent<UIPanel>().onClipMove = OnMove;
        mFirstTime = false;
    }

    bool mStarting;

    protected virtual void OnMove(UIPanel panel) { WrapContent(); }

    // Takes the children in their current order along the scroll axis and lays them out again.
    [ContextMenu("Sort Based on Scroll Movement")]
    public virtual void SortBasedOnScrollMovement()
    {
        if (!CacheScrollView()) return;
        // A wrap content of a blank prefab placeholder answers for the item copies its prefab held
        // (the program only fills them, through onInitializeItem): asked by the program to lay out
        // its items while it holds none, it holds as many as a blank holder's places, named by place.
        // Rows of a one-item list (minIndex = maxIndex = 0) lie along its view's axis (CacheScrollView), its item at 0 either way
        // (the build deck page's one deck in its first row, as the sleeves' first). As NGUI wraps such a list without a limit, the prefab's
        // rows cover its view and one more (the program hides those past its item), from the view's top (UserTicketCountDialog: its one ticket's row on top).
        // So do a downward list's rows (a vertical view's), as a prefab's pool covers its view: none shown is wrapped away (RoomInviteDialog's first friend, at its view's top).
        bool oneItem = !mStarting && gameObject.m_blank && mTrans.childCount == 0 && mScroll.gameObject.m_blank && minIndex == 0 && maxIndex == 0;
        if (!mStarting && gameObject.m_blank && mTrans.childCount == 0)
        {
            int rows = oneItem || !mHorizontal ? Mathf.Max(GameObject.BlankArrayLength, Mathf.CeilToInt((mHorizontal ? mPanel.width : mPanel.height) / itemSize) + 1) : GameObject.BlankArrayLength;
            // (Each carries a UIDragScrollView, as a list's row prefab does: a drag on a shown row moves the list.)
            for (int i = 0; i < rows; ++i)
            {
                GameObject row = new GameObject(i.ToString()) { m_blank = true, layer = gameObject.layer };
                row.transform.SetParent(mTrans, false);
                row.AddComponent<UIDragScrollView>();
            }
        }
        mChildren.Clear();
        for (int i = 0; i < mTrans.childCount; ++i)
        {
            Transform t = mTrans.GetChild(i);
            if (hideInactive && !t.gameObject.activeInHierarchy) continue;
            mChildren.Add(t);
        }
        if (mHorizontal) mChildren.Sort(UIGrid.SortHorizontal);
        else mChildren.Sort(UIGrid.SortVertical);
        ResetChildPositions();
        if (oneItem)
        {
            // (Its view shows the screen where it lies, though its holder was moved since the program's reset: UserTicketCountDialog's, put in its dialog.)
            Vector3 at = mScroll.transform.localPosition;
            mScroll.panel.clipOffset = new Vector2(-at.x, -at.y);
            mScroll.InvalidateBounds();
            Vector2 pv = NGUIMath.GetPivotOffset(mScroll.contentPivot);
            mScroll.SetDragAmount(pv.x, 1f - pv.y, false);
            mScroll.SetDragAmount(pv.x, 1f - pv.y, true);
        }
    }

    protected internal bool CacheScrollView()
    {
        mTrans = transform;
        mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
        mScroll = mPanel != null ? mPanel.GetComponent<UIScrollView>() : null;
        if (mScroll == null) return false;
        // A blank placeholder's scroll view answers for its prefab's: NGUI numbers a vertical view's items downward from 0
        // (y / itemSize) and a horizontal view's rightward, so one whose items the program numbers below zero is vertical.
        if (mScroll.gameObject.m_blank && maxIndex == 0 && minIndex < 0) mScroll.movement = UIScrollView.Movement.Vertical;
        // So is a one-item list (minIndex = maxIndex = 0) whose content the program sizes by its height (a WrapContentsScrollBarSize
        // beside it in the view: DialogRewardScroll's items history of one entry), as the longer lists it sizes; sized by its indexes,
        // the list has ends, and its prefab wraps it within them (EnableNoLimit off): its one row springs back to its top after a drag.
        if (mScroll.gameObject.m_blank && maxIndex == 0 && minIndex == 0 && System.Array.Exists(mScroll.GetComponentsInChildren<MonoBehaviour>(true),
            m => m.GetType().Name == "WrapContentsScrollBarSize" && m.transform.parent == mTrans.parent && m.GetType().GetField("wrapContent")?.GetValue(m) == (object)this))
        { mScroll.movement = UIScrollView.Movement.Vertical; EnableNoLimit = false; }
        // Its panel, as a recycled list's, clips the list to its view (restrictWithinPanel, set below).
        mScroll.ClipAsList();
        if (mScroll.movement == UIScrollView.Movement.Horizontal) mHorizontal = true;
        else if (mScroll.movement == UIScrollView.Movement.Vertical) mHorizontal = false;
        else return false;
        return true;
    }

    // Places child i at i * itemSize along the scroll axis (downwards when vertical).
    protected virtual void ResetChildPositions()
    {
        for (int i = 0, imax = mChildren.Count; i < imax; ++i)
        {
            Transform t = mChildren[i];
            t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
            UpdateItem(t, i);
        }
    }

    bool InRange(int realIndex)
    {
        return (EnableNoLimit && minIndex == maxIndex) || (minIndex <= realIndex && realIndex <= maxIndex);
    }

    // Moves children that left the view to the other end; returns whether any child is in view.
    public virtual bool WrapContent()
    {
        if (mPanel == null || mTrans == null || mScroll == null) return false;
        bool anyVisible = false;
        float extents = itemSize * mChildren.Count * 0.5f;
        Vector3[] corners = mPanel.worldCorners;
        for (int i = 0; i < 4; ++i) corners[i] = mTrans.InverseTransformPoint(corners[i]);
        Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);
        bool allWithinRange = true;
        float ext2 = extents * 2f;

        for (int i = 0, imax = mChildren.Count; i < imax; ++i)
        {
            Transform t = mChildren[i];
            float distance = mHorizontal ? t.localPosition.x - center.x : t.localPosition.y - center.y;
            if (distance < -extents || distance > extents)
            {
                Vector3 pos = t.localPosition;
                float shift = distance < -extents ? ext2 : -ext2;
                if (mHorizontal) pos.x += shift; else pos.y += shift;
                int realIndex = Mathf.RoundToInt((mHorizontal ? pos.x : pos.y) / itemSize);
                if (InRange(realIndex))
                {
                    t.localPosition = pos;
                    distance = mHorizontal ? pos.x - center.x : pos.y - center.y;
                    UpdateItem(t, i);
                }
                else allWithinRange = false;
            }
            else
            {
                if (mFirstTime) UpdateItem(t, i);
                anyVisible = true;
            }

            if (cullContent)
            {
                float min = (mHorizontal ? corners[0].x : corners[0].y) - itemSize;
                float max = (mHorizontal ? corners[2].x : corners[2].y) + itemSize;
                distance += mHorizontal ? mPanel.clipOffset.x - mTrans.localPosition.x : mPanel.clipOffset.y - mTrans.localPosition.y;
                if (!UICamera.IsPressed(t.gameObject)) NGUITools.SetActive(t.gameObject, distance > min && distance < max, false);
            }
        }
        mScroll.restrictWithinPanel = !allWithinRange;
        mScroll.InvalidateBounds();
        return anyVisible;
    }

    // Hands the child and its item index (position / itemSize) to onInitializeItem.
    protected virtual void UpdateItem(Transform item, int index)
    {
        if (onInitializeItem != null && mScroll != null)
        {
            int realIndex = (mScroll.movement == UIScrollView.Movement.Vertical)
                ? Mathf.RoundToInt(item.localPosition.y / itemSize)
                : Mathf.RoundToInt(item.localPosition.x / itemSize);
            onInitializeItem(item.gameObject, index, realIndex);
            // A blank placeholder's wrap content answers for its prefab's, whose culling the program's own hiding tells: a program
            // that leaves an item off past the list's ends (a short list's spare plates, e.g. the beginner missions' two rows in four)
            // fills a list that doesn't cull (cullContent off), as NGUI's culling would turn that row on again, shown empty.
            // (The list's ends are its indexes' even when it wraps without a limit: a one-item list's spare rows, UserTicketCountDialog's.)
            if (gameObject.m_blank && !(minIndex <= realIndex && realIndex <= maxIndex) && !item.gameObject.activeSelf) cullContent = false;
        }
    }
}

// Stand-in for the project's NGUI addition UIScrollBarWrapContent: a scroll bar that follows a
// UIWrapContent, its value being the shown item's place between minIndex and maxIndex.
public class UIScrollBarWrapContent : UIScrollBar
{
    [System.NonSerialized] public UIWrapContent m_WrapContents;

    // Its value set (by the program or a drag) moves the list's view there, as NGUI's scroll bar moves its view (OnScrollBar):
    // 0 shows the list's first item (RoomInviteDialog sets it so once its long list is laid, to show its top).
    void Awake() { EventDelegate.Add(onChange, OnValue); }

    void OnValue()
    {
        UIPanel panel = m_WrapContents != null ? NGUITools.FindInParents<UIPanel>(m_WrapContents.gameObject) : null;
        UIScrollView sv = panel != null ? panel.GetComponent<UIScrollView>() : null;
        if (sv != null) sv.SetDragAmount(value, value, false);
    }

    void LateUpdate()
    {
        if (m_WrapContents == null || m_WrapContents.itemSize == 0) return;
        UIPanel panel = NGUITools.FindInParents<UIPanel>(m_WrapContents.gameObject);
        UIScrollView sv = panel != null ? panel.GetComponent<UIScrollView>() : null;
        if (sv == null) return;
        int range = m_WrapContents.maxIndex - m_WrapContents.minIndex;
        if (range == 0) return;
        // Items sit at realIndex * itemSize along the axis; the clip offset tells which one is shown.
        bool vertical = sv.movement == UIScrollView.Movement.Vertical;
        float index = (vertical ? panel.clipOffset.y : panel.clipOffset.x) / m_WrapContents.itemSize;
        float v = vertical ? (m_WrapContents.maxIndex - index) / range : (index - m_WrapContents.minIndex) / range;
        Set(Mathf.Clamp01(v), false);
    }
}
