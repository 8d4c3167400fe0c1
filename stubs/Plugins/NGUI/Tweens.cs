// Stand-in for NGUI's tween components TweenPosition, TweenRotation, TweenScale, TweenAlpha,
// TweenColor and TweenHeight (Tasharen Entertainment's NGUI asset): each moves one value of its
// object from "from" to "to" as UITweener steps it.
using UnityEngine;

/// <summary>Tweens the object's local (or world) position.</summary>
public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public bool worldSpace = false;

    public Vector3 value
    {
        get { return worldSpace ? transform.position : transform.localPosition; }
        set
        {
            if (worldSpace) transform.position = value;
            else transform.localPosition = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = from * (1f - factor) + to * factor;
    }

    protected override void TakeCurrentValue()
    {
        if (from == Vector3.zero && to == Vector3.zero) from = to = value;
    }
}

/// <summary>Tweens the object's local rotation through Euler angles.</summary>
public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Quaternion value
    {
        get { return transform.localRotation; }
        set { transform.localRotation = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Quaternion.Euler(new Vector3(
            Mathf.Lerp(from.x, to.x, factor),
            Mathf.Lerp(from.y, to.y, factor),
            Mathf.Lerp(from.z, to.z, factor)));
    }

    protected override void TakeCurrentValue()
    {
        if (from == Vector3.zero && to == Vector3.zero) from = to = value.eulerAngles;
    }
}

/// <summary>Tweens the object's local scale.</summary>
public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = from * (1f - factor) + to * factor;
    }

    protected override void TakeCurrentValue()
    {
        if (from == Vector3.one && to == Vector3.one) from = to = value;
    }
}

/// <summary>
/// Tweens the alpha of the object's widget or panel (or of one below it), else of its renderer's
/// material.
/// </summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    bool mCached = false;
    UIRect mRect;
    Material mMat;

    /// <summary>Finds what the alpha goes to; looked for again later while there is nothing.</summary>
    void Cache()
    {
        UIRect[] rects = GetComponents<UIRect>();
        if (rects.Length > 0) mRect = rects[0];
        else
        {
            Renderer[] renderers = GetComponents<Renderer>();
            if (renderers.Length > 0) mMat = renderers[0].material;
            if (mMat == null)
            {
                rects = GetComponentsInChildren<UIRect>(true);
                if (rects.Length > 0) mRect = rects[0];
            }
        }
        mCached = mRect != null || mMat != null;
    }

    public float value
    {
        get
        {
            if (!mCached) Cache();
            if (mRect != null) return mRect.alpha;
            if (mMat != null) return mMat.color.a;
            return 1f;
        }
        set
        {
            if (!mCached) Cache();
            if (mRect != null)
            {
                mRect.alpha = value;
            }
            else if (mMat != null)
            {
                Color c = mMat.color;
                c.a = value;
                mMat.color = c;
            }
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.Lerp(from, to, factor);
    }

    protected override void TakeCurrentValue()
    {
        if (from == 1f && to == 1f) from = to = value;
    }

    /// <summary>
    /// Fades the object from its current alpha to the given one over the duration, after the
    /// delay; with no duration the alpha is set at once.
    /// </summary>
    public static TweenAlpha Begin(GameObject go, float duration, float alpha, float delay = 0f)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        comp.delay = delay;

        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}

/// <summary>Tweens the colour of the object's widget, else of its renderer's material.</summary>
public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    bool mCached = false;
    UIWidget mWidget;
    Material mMat;

    /// <summary>Finds what the colour goes to; looked for again later while there is nothing.</summary>
    void Cache()
    {
        UIWidget[] widgets = GetComponents<UIWidget>();
        if (widgets.Length > 0) mWidget = widgets[0];
        else
        {
            Renderer[] renderers = GetComponents<Renderer>();
            if (renderers.Length > 0) mMat = renderers[0].material;
        }
        mCached = mWidget != null || mMat != null;
    }

    public Color value
    {
        get
        {
            if (!mCached) Cache();
            if (mWidget != null) return mWidget.color;
            if (mMat != null) return mMat.color;
            return Color.black;
        }
        set
        {
            if (!mCached) Cache();
            if (mWidget != null) mWidget.color = value;
            else if (mMat != null) mMat.color = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Color.Lerp(from, to, factor);
    }

    protected override void TakeCurrentValue()
    {
        if (from == Color.white && to == Color.white) from = to = value;
    }
}

/// <summary>Tweens the height of the object's widget.</summary>
public class TweenHeight : UITweener
{
    public int from = 100;
    public int to = 100;

    UIWidget mWidget;

    UIWidget cachedWidget
    {
        get
        {
            if (mWidget == null)
            {
                UIWidget[] widgets = GetComponents<UIWidget>();
                if (widgets.Length > 0) mWidget = widgets[0];
            }
            return mWidget;
        }
    }

    public int value
    {
        get { return cachedWidget != null ? cachedWidget.height : 0; }
        set { if (cachedWidget != null) cachedWidget.height = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.RoundToInt(from * (1f - factor) + to * factor);
    }

    protected override void TakeCurrentValue()
    {
        if (from == 100 && to == 100 && cachedWidget != null) from = to = value;
    }
}
