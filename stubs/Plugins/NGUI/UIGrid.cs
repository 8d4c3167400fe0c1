// Stand-in for NGUI's UIGrid, UITable and SpringPosition (Tasharen Entertainment's NGUI asset).
// A grid lays its children out in fixed cells, a table in rows and columns sized by each child's
// widgets; both do it on Start and on the frame after repositionNow is set, sorted as asked.
// A spring position moves an object smoothly to a target through the frame loop.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays out its children in cells of cellWidth by cellHeight, maxPerLine to a line (0: one line).
/// </summary>
public class UIGrid : MonoBehaviour
{
    public enum Sorting
    {
        None,
        Alphabetic,
        Horizontal,
        Vertical,
    }

    public Sorting sorting = Sorting.None;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    /// <summary>Whether children glide to their cells (SpringPosition) instead of jumping.</summary>
    public bool animateSmoothly = false;

    /// <summary>Whether inactive children are left out.</summary>
    public bool hideInactive = false;

    /// <summary>Whether the content is kept inside the scroll view after a reposition.</summary>
    public bool keepWithinPanel = false;

    bool mReposition = false;
    bool mStarted = false;

    /// <summary>Set to lay the children out again on the next frame.</summary>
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

    /// <summary>The children that take part, in their sorted order.</summary>
    public List<Transform> GetChildList()
    {
        return ChildList(transform, hideInactive, sorting);
    }

    /// <summary>The children of a grid or table (the active ones only if asked), sorted as asked.</summary>
    internal static List<Transform> ChildList(Transform myTrans, bool hideInactive, Sorting sorting)
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < myTrans.childCount; ++i)
        {
            Transform t = myTrans.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        }

        if (sorting == Sorting.Alphabetic) StableSort(list, SortByName);
        else if (sorting == Sorting.Horizontal) StableSort(list, SortHorizontal);
        else if (sorting == Sorting.Vertical) StableSort(list, SortVertical);
        return list;
    }

    /// <summary>The child at that place of the sorted list; null past its end.</summary>
    public Transform GetChild(int index)
    {
        List<Transform> list = GetChildList();
        return index < list.Count ? list[index] : null;
    }

    /// <summary>Makes the transform a child of the grid and lays the grid out again.</summary>
    public void AddChild(Transform trans)
    {
        if (trans == null) return;
        trans.parent = transform;
        Reposition();
    }

    public static int SortByName(Transform a, Transform b) { return string.Compare(a.name, b.name); }
    public static int SortHorizontal(Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); }
    public static int SortVertical(Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); }

    /// <summary>Sorts keeping the order of equal items, as NGUI's own list sort does.</summary>
    internal static void StableSort(List<Transform> list, System.Comparison<Transform> comparer)
    {
        for (int i = 1; i < list.Count; ++i)
        {
            Transform item = list[i];
            int j = i - 1;
            while (j >= 0 && comparer(list[j], item) > 0)
            {
                list[j + 1] = list[j];
                --j;
            }
            list[j + 1] = item;
        }
    }

    void Start()
    {
        mStarted = true;
        bool smooth = animateSmoothly;
        animateSmoothly = false;
        Reposition();
        animateSmoothly = smooth;
        enabled = false;
    }

    void Update()
    {
        if (mReposition) Reposition();
        enabled = false;
    }

    /// <summary>
    /// Puts each child in its cell, line by line, then moves them all so the block sits on the
    /// grid's pivot; z is kept.
    /// </summary>
    public void Reposition()
    {
        if (!mStarted && !gameObject.activeInHierarchy)
        {
            mReposition = true;
            return;
        }
        mReposition = false;

        List<Transform> list = GetChildList();
        int x = 0;
        int y = 0;
        int maxX = 0;
        int maxY = 0;

        for (int i = 0; i < list.Count; ++i)
        {
            Transform t = list[i];
            Place(t, new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z));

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
            float fx = Mathf.Lerp(0f, maxX * cellWidth, po.x);
            float fy = Mathf.Lerp(-maxY * cellHeight, 0f, po.y);

            for (int i = 0; i < list.Count; ++i)
            {
                Transform t = list[i];
                SpringPosition sp = animateSmoothly ? FirstOf(t.GetComponents<SpringPosition>()) : null;
                if (sp != null)
                {
                    sp.target.x -= fx;
                    sp.target.y -= fy;
                }
                else
                {
                    Vector3 pos = t.localPosition;
                    pos.x -= fx;
                    pos.y -= fy;
                    t.localPosition = pos;
                }
            }
        }

        if (keepWithinPanel) UIPanel.KeepInsidePanel(transform);
    }

    void Place(Transform t, Vector3 pos)
    {
        if (animateSmoothly)
        {
            SpringPosition sp = SpringPosition.Begin(t.gameObject, pos, 15f);
            sp.updateScrollView = true;
        }
        else t.localPosition = pos;
    }

    static T FirstOf<T>(T[] items) where T : class { return items.Length > 0 ? items[0] : null; }
}

/// <summary>
/// Lays out its children in rows of "columns" cells (0: one row), each column as wide and each
/// row as tall as its largest child's widgets, with padding around each cell.
/// </summary>
public class UITable : MonoBehaviour
{
    public delegate void OnReposition();

    public int columns = 0;
    public UIGrid.Sorting sorting = UIGrid.Sorting.None;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    public UIWidget.Pivot cellAlignment = UIWidget.Pivot.TopLeft;
    public bool hideInactive = true;
    public bool keepWithinPanel = false;
    public Vector2 padding = Vector2.zero;

    /// <summary>Called after each reposition.</summary>
    public OnReposition onReposition;

    bool mReposition = false;
    bool mStarted = false;

    /// <summary>Set to lay the children out again on the next frame.</summary>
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

    /// <summary>The children that take part, in their sorted order.</summary>
    public List<Transform> GetChildList()
    {
        return UIGrid.ChildList(transform, hideInactive, sorting);
    }

    void Start()
    {
        mStarted = true;
        Reposition();
        enabled = false;
    }

    void Update()
    {
        if (mReposition) Reposition();
        enabled = false;
    }

    /// <summary>
    /// Measures every child by its widgets and places them cell by cell, then moves the block so
    /// it sits on the table's pivot.
    /// </summary>
    public void Reposition()
    {
        if (!mStarted && !gameObject.activeInHierarchy)
        {
            mReposition = true;
            return;
        }
        mReposition = false;

        List<Transform> children = GetChildList();
        int count = children.Count;
        if (count > 0) RepositionVariableSize(children);

        if (keepWithinPanel) UIPanel.KeepInsidePanel(transform);
        if (onReposition != null) onReposition();
    }

    void RepositionVariableSize(List<Transform> children)
    {
        float xOffset = 0f;
        float yOffset = 0f;

        int cols = columns > 0 ? children.Count / columns + 1 : 1;
        int rows = columns > 0 ? columns : children.Count;

        Bounds[,] bounds = new Bounds[cols, rows];
        Bounds[] boundsRows = new Bounds[rows];
        Bounds[] boundsCols = new Bounds[cols];

        int x = 0;
        int y = 0;

        for (int i = 0; i < children.Count; ++i)
        {
            Transform t = children[i];
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t, t, !hideInactive);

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

        for (int i = 0; i < children.Count; ++i)
        {
            Transform t = children[i];
            Bounds b = bounds[y, x];
            Bounds br = boundsRows[x];
            Bounds bc = boundsCols[y];

            Vector3 pos = t.localPosition;
            pos.x = xOffset + b.extents.x - b.center.x;
            pos.x -= Mathf.Lerp(0f, b.max.x - b.min.x - br.max.x + br.min.x, po.x) - padding.x;

            pos.y = -yOffset - b.extents.y - b.center.y;
            pos.y += Mathf.Lerp(b.max.y - b.min.y - bc.max.y + bc.min.y, 0f, po.y) - padding.y;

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

            Transform myTrans = transform;
            for (int i = 0; i < myTrans.childCount; ++i)
            {
                Transform t = myTrans.GetChild(i);
                Vector3 pos = t.localPosition;
                pos.x -= fx;
                pos.y -= fy;
                t.localPosition = pos;
            }
        }
    }
}

/// <summary>
/// Moves its object towards target a bit each frame, like a spring, and stops there.
/// </summary>
public class SpringPosition : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public bool worldSpace = false;
    public bool ignoreTimeScale = false;

    /// <summary>Whether a scroll view above the object updates its scroll bars as it moves.</summary>
    public bool updateScrollView = false;

    /// <summary>Called when the object has arrived.</summary>
    public OnFinished onFinished;

    float mThreshold = 0f;

    void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        Transform trans = transform;

        Vector3 before = worldSpace ? trans.position : trans.localPosition;
        if (mThreshold == 0f) mThreshold = (target - before).sqrMagnitude * 0.00001f;

        Vector3 after = NGUIMath.SpringLerp(before, target, strength, delta);
        bool arrived = (after - target).sqrMagnitude <= mThreshold;
        if (arrived) after = target;

        if (worldSpace) trans.position = after;
        else trans.localPosition = after;

        if (updateScrollView)
        {
            UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
            if (sv != null) sv.UpdateScrollbars(true);
        }

        if (arrived)
        {
            enabled = false;
            if (onFinished != null) onFinished();
        }
    }

    /// <summary>
    /// Starts the object's spring (added if it has none) towards the local position.
    /// </summary>
    public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPosition sp = go.GetComponent<SpringPosition>();
        if (sp == null) sp = go.AddComponent<SpringPosition>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.mThreshold = 0f;
        if (!sp.enabled) sp.enabled = true;
        return sp;
    }
}
