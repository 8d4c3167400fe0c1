// Stand-in for NGUI's UIScrollView, UIDragScrollView, SpringPanel and UICenterOnChild (Tasharen
// Entertainment's NGUI asset). A scroll view sits on a clipped panel and scrolls its content by
// moving the panel and shifting the panel's clip offset the other way, so the visible region
// stays put, as a drag or the scroll wheel moves it; its scroll bar follows the content and the
// content follows its scroll bar. A spring panel moves a scroll view to a target through the
// frame loop; a center-on-child springs the scroll view so that one child sits in the middle.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public delegate void OnDragNotification();

    public enum Movement
    {
        Horizontal,
        Vertical,
        Unrestricted,
    }

    public enum ShowCondition
    {
        Always,
        OnlyIfNeeded,
    }

    public Movement movement = Movement.Horizontal;
    public bool restrictWithinPanel = true;
    public ShowCondition showScrollBars = ShowCondition.OnlyIfNeeded;

    /// <summary>How much of a drag carries on as momentum after release.</summary>
    public float momentumAmount = 35f;

    /// <summary>How far a turn of the scroll wheel (OnScroll) moves the content.</summary>
    public float scrollWheelFactor = 0.25f;

    /// <summary>Scroll bar that shows and sets the scroll position; none if null.</summary>
    [System.NonSerialized] public UIProgressBar verticalScrollBar;

    /// <summary>The center-on-child below this scroll view, if one is active.</summary>
    [System.NonSerialized] public UICenterOnChild centerOnChild;

    public OnDragNotification onDragStarted;
    public OnDragNotification onDragFinished;
    public OnDragNotification onMomentumMove;

    Transform mTrans;
    UIPanel mPanel;
    Vector3 mMomentum = Vector3.zero;
    float mScroll = 0f;
    bool mPressed = false;
    bool mDragStarted = false;
    bool mIgnoreCallbacks = false;
    UIProgressBar mHookedVertical;

    /// <summary>The panel the scroll view moves.</summary>
    public UIPanel panel
    {
        get
        {
            if (mPanel == null)
            {
                UIPanel[] panels = GetComponents<UIPanel>();
                if (panels.Length > 0) mPanel = panels[0];
                else mPanel = gameObject.AddComponent<UIPanel>();
            }
            return mPanel;
        }
    }

    Transform cachedTransform
    {
        get
        {
            if (mTrans == null) mTrans = transform;
            return mTrans;
        }
    }

    public bool canMoveHorizontally
    {
        get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; }
    }

    public bool canMoveVertically
    {
        get { return movement == Movement.Vertical || movement == Movement.Unrestricted; }
    }

    /// <summary>Momentum of the last drag, still carrying the content.</summary>
    public Vector3 currentMomentum
    {
        get { return mMomentum; }
        set { mMomentum = value; }
    }

    /// <summary>Bounds of the content's widgets in the scroll view's own space.</summary>
    public Bounds bounds
    {
        get { return NGUIMath.CalculateRelativeWidgetBounds(cachedTransform, cachedTransform, false); }
    }

    void Start()
    {
        HookScrollBars();
        UpdateScrollbars(true);
    }

    /// <summary>Lets a scroll bar assigned since the last call move the content.</summary>
    void HookScrollBars()
    {
        if (verticalScrollBar != mHookedVertical)
        {
            mHookedVertical = verticalScrollBar;
            if (verticalScrollBar != null) EventDelegate.Add(verticalScrollBar.onChange, OnScrollBar);
        }
    }

    /// <summary>A scroll bar was moved: the content follows it.</summary>
    void OnScrollBar()
    {
        if (mIgnoreCallbacks) return;
        mIgnoreCallbacks = true;
        float y = verticalScrollBar != null ? verticalScrollBar.value : 0f;
        SetDragAmount(0f, y, false);
        mIgnoreCallbacks = false;
    }

    /// <summary>Moves the content so that it lies inside the panel's region.</summary>
    public bool RestrictWithinBounds(bool instant)
    {
        Bounds b = bounds;
        Vector3 constraint = panel.CalculateConstrainOffset(b.min, b.max);
        if (!canMoveHorizontally) constraint.x = 0f;
        if (!canMoveVertically) constraint.y = 0f;
        constraint.z = 0f;

        if (constraint.sqrMagnitude > 0.1f)
        {
            if (!instant)
            {
                Vector3 pos = cachedTransform.localPosition + constraint;
                pos.x = Mathf.Round(pos.x);
                pos.y = Mathf.Round(pos.y);
                SpringPanel.Begin(gameObject, pos, 8f);
            }
            else
            {
                MoveRelative(constraint);
                mMomentum = Vector3.zero;
            }
            return true;
        }
        return false;
    }

    /// <summary>Stops a spring that is moving the scroll view.</summary>
    public void DisableSpring()
    {
        SpringPanel[] springs = GetComponents<SpringPanel>();
        if (springs.Length > 0) springs[0].enabled = false;
    }

    /// <summary>Sets the scroll bar from where the content stands.</summary>
    public void UpdateScrollbars() { UpdateScrollbars(true); }

    /// <summary>
    /// Sets the scroll bar's value (how far the content is scrolled) and size (how much of it
    /// shows) from where the content stands in the panel's region.
    /// </summary>
    public void UpdateScrollbars(bool recalculateBounds)
    {
        HookScrollBars();
        if (verticalScrollBar == null) return;

        Bounds b = bounds;
        Vector2 bmin = b.min;
        Vector2 bmax = b.max;
        Vector4 clip = panel.finalClipRegion;

        if (bmax.y > bmin.y)
        {
            float half = clip.w * 0.5f;
            float contentMin = (clip.y - half) - bmin.y;
            float contentMax = bmax.y - (clip.y + half);
            UpdateScrollbars(verticalScrollBar, contentMin, contentMax, bmax.y - bmin.y, clip.w);
        }
    }

    /// <summary>
    /// Sets the bar from the content below (contentMin) and above (contentMax) the view: 0 at the
    /// top, 1 at the bottom; a scroll bar's size is the part that shows.
    /// </summary>
    void UpdateScrollbars(UIProgressBar slider, float contentMin, float contentMax, float contentSize, float viewSize)
    {
        bool ignore = mIgnoreCallbacks;
        mIgnoreCallbacks = true;

        float contentPadding;
        if (viewSize < contentSize)
        {
            contentMin = Mathf.Clamp01(contentMin / contentSize);
            contentMax = Mathf.Clamp01(contentMax / contentSize);
            contentPadding = contentMin + contentMax;
            slider.value = contentPadding > 0.001f ? 1f - contentMin / contentPadding : 0f;
        }
        else
        {
            contentMin = Mathf.Clamp01(-contentMin / contentSize);
            contentMax = Mathf.Clamp01(-contentMax / contentSize);
            contentPadding = contentMin + contentMax;
            slider.value = contentPadding > 0.001f ? 1f - contentMin / contentPadding : 0f;
            if (contentSize > 0f)
            {
                contentMin = Mathf.Clamp01(contentMin / contentSize);
                contentMax = Mathf.Clamp01(contentMax / contentSize);
                contentPadding = contentMin + contentMax;
            }
        }

        UIScrollBar sb = slider as UIScrollBar;
        if (sb != null) sb.barSize = 1f - contentPadding;

        mIgnoreCallbacks = ignore;
    }

    /// <summary>
    /// Scrolls to a place given as fractions of the scrollable range: x from 0 (left) to 1
    /// (right), y from 0 (top) to 1 (bottom). With updateScrollbars only the clip region is
    /// placed and the scroll bars brought up to date.
    /// </summary>
    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        DisableSpring();

        Bounds b = bounds;
        if (b.min.x == b.max.x || b.min.y == b.max.y) return;

        Vector4 clip = panel.finalClipRegion;
        float hx = clip.z * 0.5f;
        float hy = clip.w * 0.5f;
        float left = b.min.x + hx;
        float right = b.max.x - hx;
        float bottom = b.min.y + hy;
        float top = b.max.y - hy;

        if (panel.clipping == UIDrawCall.Clipping.SoftClip)
        {
            left -= panel.clipSoftness.x;
            right += panel.clipSoftness.x;
            bottom -= panel.clipSoftness.y;
            top += panel.clipSoftness.y;
        }

        float ox = Mathf.Lerp(left, right, x);
        float oy = Mathf.Lerp(top, bottom, y);

        if (!updateScrollbars)
        {
            Vector3 pos = cachedTransform.localPosition;
            if (canMoveHorizontally) pos.x += clip.x - ox;
            if (canMoveVertically) pos.y += clip.y - oy;
            cachedTransform.localPosition = pos;
        }

        if (canMoveHorizontally) clip.x = ox;
        if (canMoveVertically) clip.y = oy;

        Vector4 cr = panel.baseClipRegion;
        panel.clipOffset = new Vector2(clip.x - cr.x, clip.y - cr.y);

        if (updateScrollbars) UpdateScrollbars(true);
    }

    /// <summary>Scrolls back to the start (top left).</summary>
    public void ResetPosition()
    {
        if (!gameObject.activeInHierarchy) return;
        SetDragAmount(0f, 0f, false);
        SetDragAmount(0f, 0f, true);
    }

    /// <summary>Moves the content to where the scroll bar says.</summary>
    public void UpdatePosition()
    {
        if (mIgnoreCallbacks || verticalScrollBar == null) return;
        mIgnoreCallbacks = true;
        SetDragAmount(0f, verticalScrollBar.value, false);
        UpdateScrollbars(true);
        mIgnoreCallbacks = false;
    }

    /// <summary>Moves the content by the offset, keeping the visible region where it is.</summary>
    public void MoveRelative(Vector3 relative)
    {
        cachedTransform.localPosition += relative;
        Vector2 co = panel.clipOffset;
        co.x -= relative.x;
        co.y -= relative.y;
        panel.clipOffset = co;
        UpdateScrollbars(false);
    }

    /// <summary>
    /// A touch went down on (true) or up from (false) the content. Going down stops any spring
    /// and momentum; coming up keeps the content inside the panel and ends a drag.
    /// </summary>
    public void Press(bool pressed)
    {
        if (!enabled || !gameObject.activeInHierarchy) return;

        mPressed = pressed;
        if (pressed)
        {
            mMomentum = Vector3.zero;
            mDragStarted = false;
            DisableSpring();
        }
        else
        {
            if (restrictWithinPanel) RestrictWithinBounds(false);
            if (mDragStarted)
            {
                mDragStarted = false;
                if (onDragFinished != null) onDragFinished();
            }
        }
    }

    /// <summary>
    /// The current touch moved over the content: the content follows it along the axes it may
    /// move on, in the panel's units, and keeps the move as momentum.
    /// </summary>
    public void Drag()
    {
        if (!enabled || !gameObject.activeInHierarchy || UICamera.currentTouch == null) return;

        Vector2 delta = UICamera.currentTouch.delta;
        if (!mDragStarted)
        {
            mDragStarted = true;
            if (onDragStarted != null) onDragStarted();
        }

        Vector3 offset = new Vector3(delta.x, delta.y, 0f);
        UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
        if (root != null && Screen.height > 0) offset *= (float)root.activeHeight / Screen.height;
        if (!canMoveHorizontally) offset.x = 0f;
        if (!canMoveVertically) offset.y = 0f;

        mMomentum = Vector3.Lerp(mMomentum, mMomentum + offset * (0.01f * momentumAmount), 0.67f);
        MoveRelative(offset);
    }

    /// <summary>
    /// A turn of the scroll wheel (UIDragScrollView's OnScroll): the content moves by it along the
    /// axes it may move on (a positive turn left or down), as momentum once the touch is up.
    /// </summary>
    public void Scroll(float delta)
    {
        if (!enabled || !gameObject.activeInHierarchy || scrollWheelFactor == 0f) return;
        DisableSpring();
        if (Mathf.Sign(mScroll) != Mathf.Sign(delta)) mScroll *= 0.5f;
        mScroll += delta * scrollWheelFactor;
    }

    /// <summary>
    /// Carries the content on by the momentum of a drag or a scroll once the touch is up, slowing
    /// it down, and settles it inside the panel when it stops.
    /// </summary>
    void LateUpdate()
    {
        float delta = Time.unscaledDeltaTime;
        if (mPressed) mScroll = 0f;
        if (mScroll != 0f)
        {
            mMomentum -= new Vector3(canMoveHorizontally ? mScroll * 0.05f : 0f, canMoveVertically ? mScroll * 0.05f : 0f, 0f);
            mScroll = Mathf.Lerp(mScroll, 0f, NGUIMath.SpringLerp(20f, delta));
            if (Mathf.Abs(mScroll) < 0.0001f) mScroll = 0f;
        }
        if (mPressed || mMomentum.sqrMagnitude <= 0.0001f) return;

        MoveRelative(mMomentum * delta * 10f);
        mMomentum = Vector3.Lerp(mMomentum, Vector3.zero, NGUIMath.SpringLerp(9f, delta));
        if (onMomentumMove != null) onMomentumMove();

        if (mMomentum.sqrMagnitude <= 0.0001f)
        {
            mMomentum = Vector3.zero;
            if (restrictWithinPanel) RestrictWithinBounds(false);
        }
    }
}

/// <summary>
/// Lets touches on its object drag the scroll view above it.
/// </summary>
public class UIDragScrollView : MonoBehaviour
{
    /// <summary>The scroll view dragged; the nearest one above when not set.</summary>
    [System.NonSerialized] public UIScrollView scrollView;

    void Start()
    {
        if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
    }

    void OnPress(bool pressed)
    {
        if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (scrollView != null && enabled && gameObject.activeInHierarchy) scrollView.Press(pressed);
    }

    void OnDrag(Vector2 delta)
    {
        if (scrollView != null && enabled && gameObject.activeInHierarchy) scrollView.Drag();
    }

    void OnScroll(float delta)
    {
        if (scrollView != null && enabled && gameObject.activeInHierarchy) scrollView.Scroll(delta);
    }
}

/// <summary>
/// Moves a panel (and the scroll view on it) to target like a spring, shifting its clip offset so
/// the visible region stays put, and stops there.
/// </summary>
public class SpringPanel : MonoBehaviour
{
    public Vector3 target = Vector3.zero;
    public float strength = 10f;

    bool mTargetSet = false;

    /// <summary>A spring added without a target holds its panel where it stands.</summary>
    void Awake()
    {
        if (!mTargetSet) target = transform.localPosition;
    }

    void Update()
    {
        float delta = Time.unscaledDeltaTime;
        Transform trans = transform;

        Vector3 before = trans.localPosition;
        Vector3 after = NGUIMath.SpringLerp(before, target, strength, delta);
        bool arrived = (after - target).sqrMagnitude < 0.01f;
        if (arrived)
        {
            after = target;
            enabled = false;
        }
        trans.localPosition = after;

        Vector3 offset = after - before;
        UIPanel[] panels = GetComponents<UIPanel>();
        if (panels.Length > 0)
        {
            Vector2 cr = panels[0].clipOffset;
            cr.x -= offset.x;
            cr.y -= offset.y;
            panels[0].clipOffset = cr;
        }

        UIScrollView[] views = GetComponents<UIScrollView>();
        if (views.Length > 0) views[0].UpdateScrollbars(false);
    }

    /// <summary>Starts the object's spring (added if it has none) towards the local position.</summary>
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.mTargetSet = true;
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }
}

/// <summary>
/// Springs the scroll view above it so that the chosen child (by default the one nearest the
/// middle) sits in the middle of the panel, and reports which child that is.
/// </summary>
public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public float springStrength = 8f;

    /// <summary>Called with the child chosen each time one is centred.</summary>
    public OnCenterCallback onCenter;

    UIScrollView mScrollView;
    GameObject mCenteredObject;

    /// <summary>The child last centred.</summary>
    public GameObject centeredObject { get { return mCenteredObject; } }

    void Start() { Recenter(); }

    void OnEnable()
    {
        if (mScrollView != null)
        {
            mScrollView.centerOnChild = this;
            Recenter();
        }
    }

    void OnDisable()
    {
        if (mScrollView != null && mScrollView.centerOnChild == this) mScrollView.centerOnChild = null;
    }

    void OnDragFinished()
    {
        if (enabled) Recenter();
    }

    bool FindScrollView()
    {
        if (mScrollView != null) return true;
        mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (mScrollView == null) return false;
        mScrollView.centerOnChild = this;
        mScrollView.onDragFinished += OnDragFinished;
        return true;
    }

    /// <summary>Middle of the panel's visible region, in world space.</summary>
    Vector3 PanelCenter()
    {
        UIPanel panel = mScrollView.panel;
        Vector4 cr = panel.finalClipRegion;
        return panel.cachedTransform.TransformPoint(new Vector3(cr.x, cr.y, 0f));
    }

    /// <summary>Centres the active child nearest to the middle (ahead by the momentum).</summary>
    public void Recenter()
    {
        if (!FindScrollView())
        {
            enabled = false;
            return;
        }

        Transform trans = transform;
        if (trans.childCount == 0) return;

        Vector3 panelCenter = PanelCenter();
        Vector3 pickingPoint = panelCenter - mScrollView.currentMomentum * (mScrollView.momentumAmount * 0.1f);
        mScrollView.currentMomentum = Vector3.zero;

        float min = float.MaxValue;
        Transform closest = null;
        for (int i = 0; i < trans.childCount; ++i)
        {
            Transform t = trans.GetChild(i);
            if (!t.gameObject.activeInHierarchy) continue;
            float sqrDist = (t.position - pickingPoint).sqrMagnitude;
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
        if (target != null && mScrollView != null)
        {
            UIPanel panel = mScrollView.panel;
            Transform panelTrans = panel.cachedTransform;
            mCenteredObject = target.gameObject;

            Vector3 cp = panelTrans.InverseTransformPoint(target.position);
            Vector3 cc = panelTrans.InverseTransformPoint(panelCenter);
            Vector3 localOffset = cp - cc;
            if (!mScrollView.canMoveHorizontally) localOffset.x = 0f;
            if (!mScrollView.canMoveVertically) localOffset.y = 0f;
            localOffset.z = 0f;

            SpringPanel.Begin(panel.cachedGameObject, panelTrans.localPosition - localOffset, springStrength);
        }
        else mCenteredObject = null;

        if (onCenter != null) onCenter(mCenteredObject);
    }

    /// <summary>Springs the scroll view so that the target sits in the middle.</summary>
    public void CenterOn(Transform target)
    {
        if (FindScrollView()) CenterOn(target, PanelCenter());
    }
}
