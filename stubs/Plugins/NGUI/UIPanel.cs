// Stand-in for NGUI's UIPanel and UIRoot (Tasharen Entertainment's NGUI asset). A panel keeps its
// alpha, depth, render queue and clipping region (base region and offset) as the callers and the
// scroll views set them; nothing is drawn. The root works out the virtual screen height.
using UnityEngine;

public class UIPanel : UIRect
{
    public delegate void OnClippingMoved(UIPanel panel);

    /// <summary>Called each time the clip offset changes (a scroll).</summary>
    public OnClippingMoved onClipMove;

    [SerializeField] float mAlpha = 1f;
    [SerializeField] int mDepth = 0;
    [SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
    [SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    [SerializeField] Vector2 mClipOffset = Vector2.zero;
    [SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);

    /// <summary>First render queue of the panel's draw calls.</summary>
    public int startingRenderQueue = 3000;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public UIDrawCall.Clipping clipping
    {
        get { return mClipping; }
        set { mClipping = value; }
    }

    /// <summary>Clipping region before the offset: centre x, y, width, height.</summary>
    public Vector4 baseClipRegion
    {
        get { return mClipRange; }
        set
        {
            if (Mathf.Abs(value.z) < 2f) value.z = 2f;
            if (Mathf.Abs(value.w) < 2f) value.w = 2f;
            mClipRange = value;
        }
    }

    /// <summary>How far the clipping region is moved from its base (scroll views move it).</summary>
    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set
        {
            if (mClipOffset.x == value.x && mClipOffset.y == value.y) return;
            mClipOffset = value;
            if (onClipMove != null) onClipMove(this);
        }
    }

    /// <summary>Soft edge of a soft-clipped panel.</summary>
    public Vector2 clipSoftness
    {
        get { return mClipSoftness; }
    }

    /// <summary>
    /// The region the panel shows, in its own space: the clipping region with its offset, or for
    /// an unclipped panel the screen, centred.
    /// </summary>
    public Vector4 finalClipRegion
    {
        get
        {
            if (mClipping == UIDrawCall.Clipping.None)
            {
                Vector2 size = GetViewSize();
                return new Vector4(0f, 0f, size.x, size.y);
            }
            return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
        }
    }

    public override Vector4 GetSides(Transform relativeTo)
    {
        Vector4 cr = finalClipRegion;
        float x0 = cr.x - 0.5f * cr.z;
        float y0 = cr.y - 0.5f * cr.w;
        return SidesOf(x0, y0, x0 + cr.z, y0 + cr.w, relativeTo);
    }

    /// <summary>An anchored panel clips to the region between the edges.</summary>
    protected override void OnAnchor(float left, float bottom, float right, float top)
    {
        Vector3 pos = cachedTransform.localPosition;
        float cx = (left + right) * 0.5f - pos.x - mClipOffset.x;
        float cy = (bottom + top) * 0.5f - pos.y - mClipOffset.y;
        baseClipRegion = new Vector4(cx, cy, right - left, top - bottom);
    }

    /// <summary>
    /// Corners of the region the panel shows, in world space: bottom-left, top-left, top-right,
    /// bottom-right.
    /// </summary>
    public Vector3[] worldCorners
    {
        get
        {
            Vector4 cr = finalClipRegion;
            float x0 = cr.x - 0.5f * cr.z;
            float y0 = cr.y - 0.5f * cr.w;
            float x1 = x0 + cr.z;
            float y1 = y0 + cr.w;
            Transform t = cachedTransform;
            return new Vector3[]
            {
                t.TransformPoint(new Vector3(x0, y0, 0f)),
                t.TransformPoint(new Vector3(x0, y1, 0f)),
                t.TransformPoint(new Vector3(x1, y1, 0f)),
                t.TransformPoint(new Vector3(x1, y0, 0f)),
            };
        }
    }

    /// <summary>
    /// How far content spanning min..max (in the panel's space) must move to lie inside the
    /// region the panel shows; content larger than the region is kept covering it.
    /// </summary>
    public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
    {
        Vector4 cr = finalClipRegion;
        float offsetX = cr.z * 0.5f;
        float offsetY = cr.w * 0.5f;
        Vector2 minArea = new Vector2(cr.x - offsetX, cr.y - offsetY);
        Vector2 maxArea = new Vector2(cr.x + offsetX, cr.y + offsetY);

        if (mClipping == UIDrawCall.Clipping.SoftClip)
        {
            minArea += mClipSoftness;
            maxArea -= mClipSoftness;
        }

        float contentX = max.x - min.x;
        float contentY = max.y - min.y;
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

        Vector3 offset = Vector3.zero;
        if (min.x < minArea.x) offset.x += minArea.x - min.x;
        if (max.x > maxArea.x) offset.x -= max.x - maxArea.x;
        if (min.y < minArea.y) offset.y += minArea.y - min.y;
        if (max.y > maxArea.y) offset.y -= max.y - maxArea.y;
        return offset;
    }

    /// <summary>
    /// Moves the target so that its widgets lie inside the region the panel shows: at once, or
    /// by a spring.
    /// </summary>
    public void ConstrainTargetToBounds(Transform target, bool immediate)
    {
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(cachedTransform, target, false);
        Vector3 offset = CalculateConstrainOffset(b.min, b.max);
        if (offset.sqrMagnitude <= 0f) return;

        if (immediate)
        {
            target.localPosition += offset;
        }
        else
        {
            SpringPosition sp = SpringPosition.Begin(target.gameObject, target.localPosition + offset, 13f);
            sp.ignoreTimeScale = true;
            sp.worldSpace = false;
        }
    }

    /// <summary>
    /// Keeps laid-out content (a grid's or table's) inside the panel above it and brings that
    /// panel's scroll view's scroll bars up to date.
    /// </summary>
    internal static void KeepInsidePanel(Transform content)
    {
        UIPanel panel = NGUITools.FindInParents<UIPanel>(content.gameObject);
        if (panel == null) return;
        panel.ConstrainTargetToBounds(content, true);
        UIScrollView[] views = panel.GetComponents<UIScrollView>();
        if (views.Length > 0) views[0].UpdateScrollbars(true);
    }

    /// <summary>
    /// Size of what the panel shows: its clipping region, or for an unclipped panel the screen
    /// in virtual pixels of its UIRoot.
    /// </summary>
    public Vector2 GetViewSize()
    {
        if (mClipping != UIDrawCall.Clipping.None) return new Vector2(mClipRange.z, mClipRange.w);

        Vector2 size = new Vector2(Screen.width, Screen.height);
        UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
        if (root != null && Screen.height > 0)
        {
            float adjustment = (float)root.activeHeight / Screen.height;
            size *= adjustment;
        }
        return size;
    }
}

/// <summary>
/// The top of an NGUI hierarchy: it sets the size the UI is laid out for. The game's root is
/// constrained to its design size, so the virtual screen is manualHeight high whatever the
/// screen's pixel height.
/// </summary>
public class UIRoot : MonoBehaviour
{
    /// <summary>
    /// Size the UI is designed for, 960x640 (the guide's masks speak of manualHeight 640; the
    /// crossbow's bats fly 1000 units and count as escaped only once past the width from their start).
    /// </summary>
    public int manualWidth = 960;
    public int manualHeight = 640;

    /// <summary>Height of the screen in virtual pixels.</summary>
    public int activeHeight
    {
        get { return manualHeight; }
    }
}
