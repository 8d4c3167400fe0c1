// Stand-in for NGUI's UIRect, UIWidget and UIDrawCall (Tasharen Entertainment's NGUI asset):
// the base of every NGUI widget. A widget keeps its colour, alpha, size, pivot and depth as the
// callers set them; nothing is drawn, so no draw call ever holds a widget.
using UnityEngine;

/// <summary>
/// Base of widgets and panels: cached references and an alpha.
/// </summary>
public abstract class UIRect : MonoBehaviour
{
    GameObject mGo;
    Transform mTrans;

    public GameObject cachedGameObject { get { if (mGo == null) mGo = gameObject; return mGo; } }

    public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

    public abstract float alpha { get; set; }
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
        BottomLeft,
        Bottom,
        BottomRight,
    }

    public enum AspectRatioSource
    {
        Free,
        BasedOnWidth,
        BasedOnHeight,
    }

    protected Color mColor = Color.white;
    protected Pivot mPivot = Pivot.Center;
    protected int mWidth = 100;
    protected int mHeight = 100;
    protected int mDepth = 0;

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
    /// The draw call that renders this widget. Nothing is drawn in this stand-in, so no draw call
    /// holds any widget and this is always null, as NGUI reports for a widget not yet drawn.
    /// </summary>
    public UIDrawCall drawCall { get { return null; } }

    /// <summary>Offset of the pivot within the rectangle: (0,0) bottom-left to (1,1) top-right.</summary>
    public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }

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
/// A batch of geometry sent to the renderer. Nothing is drawn in this stand-in, so none is ever
/// created; the type carries the clipping modes and render queue that the callers name.
/// </summary>
public class UIDrawCall : MonoBehaviour
{
    public enum Clipping
    {
        None = 0,
        TextureMask = 1,
        SoftClip = 3,
        ConstrainButDontClip = 4,
    }

    /// <summary>Render queue the batch is drawn with.</summary>
    public int renderQueue = 3000;
}
