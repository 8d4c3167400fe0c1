// Stand-in for NGUI's UIRect, UIWidget and UIDrawCall (Tasharen Entertainment's NGUI asset):
// the base of every NGUI widget. A widget keeps its colour, alpha, size, pivot and depth as the
// callers set them; nothing is drawn, a shown widget's draw call only carries its render queue.
using UnityEngine;

/// <summary>
/// Base of widgets and panels: cached references, an alpha, the rect above it and the anchors
/// that tie its sides to another object's.
/// </summary>
public abstract class UIRect : MonoBehaviour
{
    /// <summary>
    /// One side's tie: the side sits at "relative" of the way across the target (0 its left or
    /// bottom, 1 its right or top), moved by "absolute" pixels.
    /// </summary>
    public class AnchorPoint
    {
        public Transform target;
        public float relative = 0f;
        public int absolute = 0;

        public AnchorPoint() { }

        public AnchorPoint(float relative) { this.relative = relative; }
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    GameObject mGo;
    Transform mTrans;

    public GameObject cachedGameObject { get { if (mGo == null) mGo = gameObject; return mGo; } }

    public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

    public abstract float alpha { get; set; }

    /// <summary>The nearest rect above this one; null at the top.</summary>
    public UIRect parent
    {
        get
        {
            for (Transform t = cachedTransform.parent; t != null; t = t.parent)
            {
                UIRect[] rects = t.GetComponents<UIRect>();
                if (rects.Length > 0) return rects[0];
            }
            return null;
        }
    }

    /// <summary>Whether any side is tied to a target.</summary>
    public bool isAnchored
    {
        get { return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null; }
    }

    /// <summary>Ties all four sides to the target's edges, keeping each side's offsets.</summary>
    public void SetAnchor(Transform t)
    {
        leftAnchor.target = t;
        rightAnchor.target = t;
        topAnchor.target = t;
        bottomAnchor.target = t;
        UpdateAnchors();
    }

    /// <summary>
    /// Ties the sides to the object's edges (left and bottom to its left and bottom, right and top
    /// to its right and top) moved by the given pixels.
    /// </summary>
    public void SetAnchor(GameObject go, int left, int bottom = 0, int right = 0, int top = 0)
    {
        Transform t = go != null ? go.transform : null;
        leftAnchor.target = t;
        rightAnchor.target = t;
        bottomAnchor.target = t;
        topAnchor.target = t;
        leftAnchor.relative = 0f;
        rightAnchor.relative = 1f;
        bottomAnchor.relative = 0f;
        topAnchor.relative = 1f;
        leftAnchor.absolute = left;
        rightAnchor.absolute = right;
        bottomAnchor.absolute = bottom;
        topAnchor.absolute = top;
        UpdateAnchors();
    }

    /// <summary>Anchored rects follow their targets every frame.</summary>
    protected virtual void Update()
    {
        if (isAnchored) UpdateAnchors();
    }

    /// <summary>
    /// Places the tied sides on their targets, in the space of this rect's parent transform, and
    /// hands the result to OnAnchor.
    /// </summary>
    public void UpdateAnchors()
    {
        if (!isAnchored) return;
        Transform space = cachedTransform.parent;
        Vector4 own = GetSides(space);

        float left = leftAnchor.target != null ? Side(leftAnchor, space, true) : own.x;
        float bottom = bottomAnchor.target != null ? Side(bottomAnchor, space, false) : own.y;
        float right = rightAnchor.target != null ? Side(rightAnchor, space, true) : own.z;
        float top = topAnchor.target != null ? Side(topAnchor, space, false) : own.w;
        OnAnchor(left, bottom, right, top);
    }

    float Side(AnchorPoint ap, Transform space, bool horizontal)
    {
        Vector4 edges;
        UIRect[] rects = ap.target.GetComponents<UIRect>();
        if (rects.Length > 0 && rects[0] != this)
        {
            edges = rects[0].GetSides(space);
        }
        else
        {
            Vector3 p = ap.target.position;
            if (space != null) p = space.InverseTransformPoint(p);
            edges = new Vector4(p.x, p.y, p.x, p.y);
        }
        float v = horizontal ? Mathf.Lerp(edges.x, edges.z, ap.relative) : Mathf.Lerp(edges.y, edges.w, ap.relative);
        return v + ap.absolute;
    }

    /// <summary>This rect's left, bottom, right and top edges in the given space.</summary>
    public abstract Vector4 GetSides(Transform relativeTo);

    /// <summary>Moves and sizes this rect so its edges are the given ones (parent space).</summary>
    protected abstract void OnAnchor(float left, float bottom, float right, float top);

    /// <summary>The box around four local corners, in the given space.</summary>
    protected Vector4 SidesOf(float x0, float y0, float x1, float y1, Transform relativeTo)
    {
        Transform t = cachedTransform;
        Vector3 a = t.TransformPoint(new Vector3(x0, y0, 0f));
        Vector3 b = t.TransformPoint(new Vector3(x1, y1, 0f));
        if (relativeTo != null)
        {
            a = relativeTo.InverseTransformPoint(a);
            b = relativeTo.InverseTransformPoint(b);
        }
        return new Vector4(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
    }
}

/// <summary>
/// A sized, coloured rectangle of the UI, placed around its pivot.
/// </summary>
public class UIWidget : UIRect
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        Bottom,
        BottomRight,
    }

    public enum AspectRatioSource
    {
        Free,
        BasedOnWidth,
        BasedOnHeight,
    }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth = 0;

    /// <summary>How the size follows the aspect ratio when one side changes.</summary>
    public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;

    /// <summary>Width divided by height, used by keepAspectRatio.</summary>
    public float aspectRatio = 1f;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        set { mPivot = value; }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public virtual int width
    {
        get { return mWidth; }
        set
        {
            mWidth = Mathf.Max(value, minWidth);
            if (keepAspectRatio == AspectRatioSource.BasedOnWidth)
                mHeight = Mathf.RoundToInt(mWidth / aspectRatio);
        }
    }

    public virtual int height
    {
        get { return mHeight; }
        set
        {
            mHeight = Mathf.Max(value, minHeight);
            if (keepAspectRatio == AspectRatioSource.BasedOnHeight)
                mWidth = Mathf.RoundToInt(mHeight * aspectRatio);
        }
    }

    public virtual int minWidth { get { return 2; } }

    public virtual int minHeight { get { return 2; } }

    /// <summary>Size of the widget in its own space.</summary>
    public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

    /// <summary>
    /// The draw call that renders this widget: NGUI's panel draws every shown widget in one, so a
    /// shown widget has one (at the default render queue) and a hidden one none. Nothing is drawn
    /// here: the draw call is a hidden object that only carries the queue.
    /// </summary>
    public UIDrawCall drawCall
    {
        get
        {
            if (!isActiveAndEnabled) return null;
            if (mDrawCall == null)
            {
                GameObject holder = new GameObject("_UIDrawCall");
                holder.SetActive(false);
                mDrawCall = holder.AddComponent<UIDrawCall>();
            }
            return mDrawCall;
        }
    }

    UIDrawCall mDrawCall;

    /// <summary>Offset of the pivot within the rectangle: (0,0) bottom-left to (1,1) top-right.</summary>
    public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }

    public override Vector4 GetSides(Transform relativeTo)
    {
        Vector2 po = pivotOffset;
        float x0 = -po.x * mWidth;
        float y0 = -po.y * mHeight;
        return SidesOf(x0, y0, x0 + mWidth, y0 + mHeight, relativeTo);
    }

    /// <summary>Takes the size between the edges and sits on them by its pivot.</summary>
    protected override void OnAnchor(float left, float bottom, float right, float top)
    {
        int w = Mathf.Max(Mathf.RoundToInt(right - left), minWidth);
        int h = Mathf.Max(Mathf.RoundToInt(top - bottom), minHeight);
        mWidth = w;
        mHeight = h;
        Vector2 po = pivotOffset;
        Vector3 pos = cachedTransform.localPosition;
        pos.x = Mathf.Lerp(left, right, po.x);
        pos.y = Mathf.Lerp(bottom, top, po.y);
        cachedTransform.localPosition = pos;
    }

    /// <summary>
    /// Fits the object's box collider to the widget's rectangle, around its pivot.
    /// </summary>
    public void ResizeCollider()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        if (box == null) return;
        Vector2 po = pivotOffset;
        float x0 = -po.x * mWidth;
        float y0 = -po.y * mHeight;
        box.center = new Vector3(x0 + mWidth * 0.5f, y0 + mHeight * 0.5f, box.center.z);
        box.size = new Vector3(mWidth, mHeight, box.size.z);
    }

    /// <summary>
    /// Snaps the widget to whole pixels: rounds its local position and resets its scale to one,
    /// keeping the sign of each axis, and makes an odd size even where the pivot is centred.
    /// </summary>
    public virtual void MakePixelPerfect()
    {
        Vector3 pos = cachedTransform.localPosition;
        pos.z = Mathf.Round(pos.z);
        pos.x = Mathf.Round(pos.x);
        pos.y = Mathf.Round(pos.y);
        cachedTransform.localPosition = pos;

        Vector3 ls = cachedTransform.localScale;
        cachedTransform.localScale = new Vector3(Mathf.Sign(ls.x), Mathf.Sign(ls.y), 1f);

        Vector2 po = pivotOffset;
        if (po.x == 0.5f && (mWidth & 1) == 1) ++mWidth;
        if (po.y == 0.5f && (mHeight & 1) == 1) ++mHeight;
    }
}

/// <summary>
/// A batch of geometry sent to the renderer. Nothing is drawn in this stand-in: a shown widget's
/// draw call carries only the clipping modes and render queue that the callers name.
/// </summary>
public class UIDrawCall : MonoBehaviour
{
    public enum Clipping
    {
        None = 0,
        SoftClip = 3,
    }

    /// <summary>Render queue the batch is drawn with.</summary>
    public int renderQueue = 3000;
}
