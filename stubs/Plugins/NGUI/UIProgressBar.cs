// Stand-in for NGUI's UIProgressBar, UISlider and UIScrollBar (Tasharen Entertainment's NGUI
// asset): a value from 0 to 1 shown by a foreground widget (a filled sprite's fill amount follows
// it); each change of the value calls the onChange delegates, and a drag (DragTo, given by the
// host) ends with onDragFinished.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public delegate void OnDragFinished();

    /// <summary>The bar whose onChange delegates are running.</summary>
    public static UIProgressBar current;

    /// <summary>Called when a drag of the bar ends.</summary>
    public OnDragFinished onDragFinished;

    /// <summary>Object that marks the value along the bar.</summary>
    public Transform thumb;

    /// <summary>Called each time the value changes.</summary>
    public List<EventDelegate> onChange = new List<EventDelegate>();

    // The game's bars show their value with a sprite, as the prefabs made them.
    [SerializeField] protected UISprite mFG;
    [SerializeField] protected float mValue = 1f;

    /// <summary>Widget that shows the value.</summary>
    public UIWidget foregroundWidget { get { return mFG; } }

    public float value
    {
        get { return mValue; }
        set
        {
            float val = Mathf.Clamp01(value);
            if (mValue == val) return;
            mValue = val;
            ForceUpdate();

            UIProgressBar before = current;
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = before;
            }
        }
    }

    /// <summary>Alpha of the bar's widgets (the foreground and the thumb's).</summary>
    public float alpha
    {
        get
        {
            if (mFG != null) return mFG.alpha;
            UIWidget tw = ThumbWidget();
            return tw != null ? tw.alpha : 1f;
        }
        set
        {
            if (mFG != null) mFG.alpha = value;
            UIWidget tw = ThumbWidget();
            if (tw != null) tw.alpha = value;
        }
    }

    UIWidget ThumbWidget()
    {
        if (thumb == null) return null;
        UIWidget[] widgets = thumb.GetComponents<UIWidget>();
        return widgets.Length > 0 ? widgets[0] : null;
    }

    /// <summary>
    /// A drag of the bar by a touch, as NGUI's press and drag handlers of the bar run it: the
    /// value follows the touch (onChange for each change) and letting go calls onDragFinished.
    /// The host gives the value where the touch lets go (nothing is drawn: no bar on the screen
    /// to measure a touch against).
    /// </summary>
    public void DragTo(float to)
    {
        value = to;
        if (onDragFinished != null) onDragFinished();
    }

    /// <summary>Shows the value: a filled foreground is filled that far.</summary>
    protected virtual void ForceUpdate()
    {
        if (mFG != null && mFG.type == UIBasicSprite.Type.Filled) mFG.fillAmount = mValue;
    }
}

/// <summary>A progress bar that the player can drag.</summary>
public class UISlider : UIProgressBar
{
}

/// <summary>A slider whose foreground also shows how much of the content is visible.</summary>
public class UIScrollBar : UISlider
{
    [SerializeField] float mSize = 1f;

    /// <summary>Visible part of the content, from 0 to 1.</summary>
    public float barSize
    {
        get { return mSize; }
        set { mSize = Mathf.Clamp01(value); }
    }
}
