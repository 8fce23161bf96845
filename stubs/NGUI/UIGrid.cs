// Stand-in for NGUI's UIGrid and UITable: Reposition lays the children out (grid cells of cellWidth x cellHeight; table rows and columns from each child's widget bounds plus padding), with the pivot offset applied.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public delegate void OnReposition();

    public enum Arrangement { Horizontal, Vertical, CellSnap }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    public int maxPerLine = 0;

    // A grid a blank placeholder's prefab carried held a set number a line, as many as a blank holder's places;
    // one declared right after its holder's scroll view (MailUI._grid) or right before it (ChapterObjectView._grid, the story's
    // flow chart; BattleLogTabBattle._logGrid, the battle log; the view made after it, UIScrollView.OnFilled), or apart from it
    // by the list's buttons alone (BingoRewardsDialog's _grid, its five tab buttons, then _scrollPanel), is that view's list:
    // it lies in the view, one cell a line down it (across it, a view its holder scrolls across: UIScrollView.m_across), kept within it.
    // A page of items (a holder named ...Page that is no screen: the vote's SelectionPage) lays its grid's block about its origin,
    // as a blank holder's array of pages does (DeckSelectUI), the page across the screen.
    internal override void OnFilled(Component holder, string field)
    {
        UIScrollView view = Beside(holder, field) as UIScrollView;
        if (LieIn(view) || maxPerLine != 0 || !gameObject.m_blank) return;
        maxPerLine = GameObject.BlankArrayLength;
        mBlankLine = true;
        if (IsPage(holder.GetType())) pivot = UIWidget.Pivot.Center;
    }

    static bool IsPage(Type t)
    {
        for (Type b = t; b != null; b = b.BaseType) if (b.Name == "UIBase") return false;
        return t.Name.EndsWith("Page", StringComparison.Ordinal);
    }

    internal static void OnViewFilled(Component holder, string field, UIScrollView view)
    {
        UIGrid grid = Beside(holder, field) as UIGrid;
        if (grid != null && grid.gameObject.m_blank) grid.LieIn(view);
    }

    // The field declared before a holder's field, past the buttons declared between them.
    static object Beside(Component holder, string field)
    {
        System.Reflection.FieldInfo[] fields = GameObject.SerializedFields(holder.GetType());
        int i = Array.FindIndex(fields, f => f.Name == field) - 1;
        while (i >= 0 && typeof(UIButton).IsAssignableFrom(fields[i].FieldType)) i--;
        return i >= 0 ? fields[i].GetValue(holder) : null;
    }

    bool LieIn(UIScrollView view)
    {
        if (view == null || !view.gameObject.m_blank || view.transform.parent != transform.parent) return false;
        transform.SetParent(view.transform, false);
        view.movement = view.m_across ? UIScrollView.Movement.Horizontal : UIScrollView.Movement.Vertical;
        view.ClipAsList();
        arrangement = view.m_across ? Arrangement.Horizontal : Arrangement.Vertical;
        maxPerLine = 0;
        mList = view;
        return true;
    }
    // A grid that a blank scroll view's own object carries (asked of the view: BaseRanking's _scrollView.GetComponent<UIGrid>(), its rows
    // added to the view itself) is the view's list as one declared right after its view is: one cell a line down the view, kept within it;
    // the view's own scroll bars, made under it for its fields, lie beside it, as a prefab's view holds only its rows.
    internal override void OnAdded()
    {
        UIScrollView[] views = gameObject.m_blank ? GetComponents<UIScrollView>() : new UIScrollView[0];
        if (views.Length == 0) return;
        foreach (UIProgressBar bar in new[] { views[0].horizontalScrollBar, views[0].verticalScrollBar })
            if (bar != null && bar.transform.parent == transform) bar.transform.SetParent(transform.parent, false);
        views[0].movement = UIScrollView.Movement.Vertical;
        views[0].ClipAsList();
        arrangement = Arrangement.Vertical;
    }
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool animateSmoothly = false;
    public bool hideInactive = false;
    public bool keepWithinPanel = false;
    public OnReposition onReposition;
    public Comparison<Transform> onCustomSort;

    protected bool mReposition = false;
    protected UIPanel mPanel;
    protected bool mInitDone = false;
    bool mBlankLine;
    UIScrollView mList;

    // Setting it makes the grid lay its children out on its next Update.
    public bool repositionNow
    {
        set
        {
            if (value)
            {
                mReposition = true;
                enabled = true;
            }
        }
    }

    // The children to lay out, in layout order.
    public List<Transform> GetChildList()
    {
        Transform myTrans = transform;
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < myTrans.childCount; ++i)
        {
            Transform t = myTrans.GetChild(i);
            if (!hideInactive || (t && t.gameObject.activeSelf)) list.Add(t);
        }
        if (sorting != Sorting.None && arrangement != Arrangement.CellSnap)
        {
            if (sorting == Sorting.Alphabetic) list.Sort(SortByName);
            else if (sorting == Sorting.Horizontal) list.Sort(SortHorizontal);
            else if (sorting == Sorting.Vertical) list.Sort(SortVertical);
            else if (onCustomSort != null) list.Sort(onCustomSort);
            else Sort(list);
        }
        return list;
    }

    public void AddChild(Transform trans) { AddChild(trans, true); }

    public void AddChild(Transform trans, bool sort)
    {
        if (trans != null)
        {
            trans.SetParent(transform, false);
            ResetPosition(GetChildList());
        }
    }

    protected virtual void Init()
    {
        mInitDone = true;
        mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
    }

    protected virtual void Start()
    {
        if (!mInitDone) Init();
        bool smooth = animateSmoothly;
        animateSmoothly = false;
        Reposition();
        animateSmoothly = smooth;
        enabled = false;
    }

    protected virtual void Update()
    {
        Reposition();
        enabled = false;
    }

    public static int SortByName(Transform a, Transform b) { return string.Compare(a.name, b.name, StringComparison.Ordinal); }
    public static int SortHorizontal(Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); }
    public static int SortVertical(Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); }

    protected virtual void Sort(List<Transform> list) { }

    [ContextMenu("Execute")]
    public virtual void Reposition()
    {
        if (!mInitDone && NGUITools.GetActive(gameObject)) Init();
        mReposition = false;
        List<Transform> list = GetChildList();
        // Rows that show a separator (a part named _separator...: AchievementWindowBase's _separatorLine, shown on every row but the
        // last) are a list down their grid: a blank grid in no view, left as laid here (LotteryMissionDialog._grid, the lottery's
        // missions), lays them one a line about its origin, within the dialog that holds it.
        if (mBlankLine && arrangement == Arrangement.Horizontal && maxPerLine == GameObject.BlankArrayLength
            && list.Any(t => t.Cast<Transform>().Any(c => c.gameObject.activeSelf && c.name.StartsWith("_separator", StringComparison.Ordinal))))
        {
            arrangement = Arrangement.Vertical;
            maxPerLine = 0;
            pivot = UIWidget.Pivot.Center;
        }
        ResetPosition(list);
        // A blank view's list grid (LieIn), once laid and shown, starts at its view's top edge, as its prefab's designer places it
        // (a list that fits keeps to its top): UICardList's plates, shown without ResetScroll, open at its first card.
        if (mList != null && NGUITools.GetActive(gameObject))
        {
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(mList.transform, transform);
            Vector4 clip = mList.panel.finalClipRegion;
            // (One across its view, its left edge.)
            if (b.size.sqrMagnitude > 0f) { transform.localPosition += mList.m_across ? new Vector3(clip.x - clip.z * 0.5f - b.min.x, 0f, 0f) : new Vector3(0f, clip.y + clip.w * 0.5f - b.max.y, 0f); mList = null; }
        }
        // A grid a scroll view holds lays out the view's list: a blank row (a placeholder prefab's copy, however the program put it
        // in: BattleLogTabBattle's log rows, set in the grid) carries a UIDragScrollView, as do the colliders in it (the flow chart's
        // chapters in its rows: a chapter's _notFocusedParts/_collider), as a list's row prefab carries them: a drag on a row moves the list.
        if (transform.parent != null && transform.parent.GetComponents<UIScrollView>().Length > 0)
            foreach (Transform t in list)
                if (t.gameObject.m_blank)
                    foreach (GameObject g in new[] { t.gameObject }.Concat(t.GetComponentsInChildren<Collider>(true).Select(c => c.gameObject)))
                        if (g.GetComponents<UIDragScrollView>().Length == 0) g.AddComponent<UIDragScrollView>();
        if (keepWithinPanel) ConstrainWithinPanel();
        if (onReposition != null) onReposition();
    }

    public void ConstrainWithinPanel()
    {
        if (mPanel == null) return;
        UIScrollView sv = mPanel.GetComponent<UIScrollView>();
        if (sv != null) sv.RestrictWithinBounds(true);
    }

    // Cell (x, y) goes to (x * cellWidth, -y * cellHeight), a new line every maxPerLine cells;
    // then the whole block is shifted by the pivot.
    protected virtual void ResetPosition(List<Transform> list)
    {
        mReposition = false;
        int x = 0;
        int y = 0;
        int maxX = 0;
        int maxY = 0;

        for (int i = 0, imax = list.Count; i < imax; ++i)
        {
            Transform t = list[i];
            Vector3 pos = t.localPosition;
            float depth = pos.z;
            if (arrangement == Arrangement.CellSnap)
            {
                if (cellWidth > 0) pos.x = Mathf.Round(pos.x / cellWidth) * cellWidth;
                if (cellHeight > 0) pos.y = Mathf.Round(pos.y / cellHeight) * cellHeight;
            }
            else pos = (arrangement == Arrangement.Horizontal)
                ? new Vector3(cellWidth * x, -cellHeight * y, depth)
                : new Vector3(cellWidth * y, -cellHeight * x, depth);
            t.localPosition = pos;

            maxX = Mathf.Max(maxX, x);
            maxY = Mathf.Max(maxY, y);

            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }

        if (pivot != UIWidget.Pivot.TopLeft)
        {
            Vector2 po = NGUIMath.GetPivotOffset(pivot);
            float fx, fy;
            if (arrangement == Arrangement.Horizontal)
            {
                fx = Mathf.Lerp(0f, maxX * cellWidth, po.x);
                fy = Mathf.Lerp(-maxY * cellHeight, 0f, po.y);
            }
            else
            {
                fx = Mathf.Lerp(0f, maxY * cellWidth, po.x);
                fy = Mathf.Lerp(-maxX * cellHeight, 0f, po.y);
            }
            foreach (Transform t in list)
            {
                Vector3 pos = t.localPosition;
                pos.x -= fx;
                pos.y -= fy;
                t.localPosition = pos;
            }
        }
    }
}

public class UITable : MonoBehaviour
{
    public delegate void OnReposition();

    public enum Direction { Down, Up }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public int columns = 0;
    public Direction direction = Direction.Down;
    public Sorting sorting = Sorting.None;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    public UIWidget.Pivot cellAlignment = UIWidget.Pivot.TopLeft;
    public bool hideInactive = true;
    public bool keepWithinPanel = false;
    public Vector2 padding = Vector2.zero;
    public OnReposition onReposition;
    public Comparison<Transform> onCustomSort;

    protected UIPanel mPanel;
    protected bool mInitDone = false;
    protected bool mReposition = false;

    public bool repositionNow
    {
        set
        {
            if (value)
            {
                mReposition = true;
                enabled = true;
            }
        }
    }

    public List<Transform> GetChildList()
    {
        Transform myTrans = transform;
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < myTrans.childCount; ++i)
        {
            Transform t = myTrans.GetChild(i);
            if (!hideInactive || (t && t.gameObject.activeSelf)) list.Add(t);
        }
        if (sorting != Sorting.None)
        {
            if (sorting == Sorting.Alphabetic) list.Sort(UIGrid.SortByName);
            else if (sorting == Sorting.Horizontal) list.Sort(UIGrid.SortHorizontal);
            else if (sorting == Sorting.Vertical) list.Sort(UIGrid.SortVertical);
            else if (onCustomSort != null) list.Sort(onCustomSort);
            else Sort(list);
        }
        return list;
    }

    protected virtual void Sort(List<Transform> list) { list.Sort(UIGrid.SortByName); }

    protected virtual void Start()
    {
        Init();
        Reposition();
        enabled = false;
    }

    protected virtual void Init()
    {
        mInitDone = true;
        mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
    }

    protected virtual void LateUpdate()
    {
        if (mReposition) Reposition();
        enabled = false;
    }

    // Lays out the children in rows of `columns` cells, each cell as big as its widgets.
    protected void RepositionVariableSize(List<Transform> children)
    {
        float xOffset = 0;
        float yOffset = 0;
        int cols = columns > 0 ? children.Count / columns + 1 : 1;
        int rows = columns > 0 ? columns : children.Count;
        Bounds[,] bounds = new Bounds[cols, rows];
        Bounds[] boundsRows = new Bounds[rows];
        Bounds[] boundsCols = new Bounds[cols];
        int x = 0;
        int y = 0;

        for (int i = 0, imax = children.Count; i < imax; ++i)
        {
            Transform t = children[i];
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t, !hideInactive);
            Vector3 scale = t.localScale;
            b.min = Vector3.Scale(b.min, scale);
            b.max = Vector3.Scale(b.max, scale);
            bounds[y, x] = b;
            boundsRows[x].Encapsulate(b);
            boundsCols[y].Encapsulate(b);
            if (++x >= columns && columns > 0)
            {
                x = 0;
                ++y;
            }
        }

        x = 0;
        y = 0;
        Vector2 po = NGUIMath.GetPivotOffset(cellAlignment);

        for (int i = 0, imax = children.Count; i < imax; ++i)
        {
            Transform t = children[i];
            Bounds b = bounds[y, x];
            Bounds br = boundsRows[x];
            Bounds bc = boundsCols[y];
            Vector3 pos = t.localPosition;
            pos.x = xOffset + b.extents.x - b.center.x;
            pos.x -= Mathf.Lerp(0f, b.max.x - b.min.x - br.max.x + br.min.x, po.x) - padding.x;
            if (direction == Direction.Down)
            {
                pos.y = -yOffset - b.extents.y - b.center.y;
                pos.y += Mathf.Lerp(b.max.y - b.min.y - bc.max.y + bc.min.y, 0f, po.y) - padding.y;
            }
            else
            {
                pos.y = yOffset + b.extents.y - b.center.y;
                pos.y -= Mathf.Lerp(0f, b.max.y - b.min.y - bc.max.y + bc.min.y, po.y) - padding.y;
            }
            xOffset += br.size.x + padding.x * 2f;
            t.localPosition = pos;

            if (++x >= columns && columns > 0)
            {
                x = 0;
                ++y;
                xOffset = 0f;
                yOffset += bc.size.y + padding.y * 2f;
            }
        }

        if (pivot != UIWidget.Pivot.TopLeft)
        {
            po = NGUIMath.GetPivotOffset(pivot);
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform);
            float fx = Mathf.Lerp(0f, b.size.x, po.x);
            float fy = Mathf.Lerp(-b.size.y, 0f, po.y);
            foreach (Transform t in children)
            {
                Vector3 pos = t.localPosition;
                pos.x -= fx;
                pos.y -= fy;
                t.localPosition = pos;
            }
        }
    }

    [ContextMenu("Execute")]
    public virtual void Reposition()
    {
        if (!mInitDone && NGUITools.GetActive(gameObject)) Init();
        mReposition = false;
        List<Transform> ch = GetChildList();
        if (ch.Count > 0) RepositionVariableSize(ch);
        if (keepWithinPanel && mPanel != null)
        {
            UIScrollView sv = mPanel.GetComponent<UIScrollView>();
            if (sv != null) sv.RestrictWithinBounds(true);
        }
        if (onReposition != null) onReposition();
    }
}
