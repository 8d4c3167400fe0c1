// Stand-in for NGUI's button helpers UIButtonScale, UIButtonColor and UIToggle, and for UIAnchor
// (Tasharen Entertainment's NGUI asset). A button scale or colour reacts to OnPress from UICamera
// (scaled up or tinted while pressed); a toggle flips on OnClick, and switching one of a group on
// switches the others off, calling the onChange delegates of each that changes.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Scales its object up a little while it is pressed.</summary>
public class UIButtonScale : MonoBehaviour
{
    public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);

    Vector3 mScale;
    bool mStarted = false;

    void Start()
    {
        mStarted = true;
        mScale = transform.localScale;
    }

    void OnDisable()
    {
        if (mStarted) transform.localScale = mScale;
    }

    void OnPress(bool isPressed)
    {
        if (!enabled) return;
        if (!mStarted) Start();
        transform.localScale = isPressed ? Vector3.Scale(mScale, pressed) : mScale;
    }
}

/// <summary>Tints its object's widget while it is pressed.</summary>
public class UIButtonColor : MonoBehaviour
{
    public Color pressed = new Color(0.72f, 0.72f, 0.72f, 1f);

    UIWidget mWidget;
    Color mDefaultColor;
    bool mStarted = false;

    void Start()
    {
        mStarted = true;
        UIWidget[] widgets = GetComponents<UIWidget>();
        if (widgets.Length > 0)
        {
            mWidget = widgets[0];
            mDefaultColor = mWidget.color;
        }
    }

    void OnDisable()
    {
        if (mStarted && mWidget != null) mWidget.color = mDefaultColor;
    }

    void OnPress(bool isPressed)
    {
        if (!enabled) return;
        if (!mStarted) Start();
        if (mWidget != null) mWidget.color = isPressed ? pressed : mDefaultColor;
    }
}

/// <summary>An on/off switch; toggles sharing a group number other than 0 are exclusive.</summary>
public class UIToggle : MonoBehaviour
{
    static List<UIToggle> mList = new List<UIToggle>();

    /// <summary>The toggle whose onChange delegates are running.</summary>
    public static UIToggle current;

    /// <summary>Toggles with the same group (other than 0) are switched on one at a time.</summary>
    public int group = 0;

    /// <summary>Called each time the state changes.</summary>
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] bool mIsActive = false;

    public bool value
    {
        get { return mIsActive; }
        set { Set(value, true); }
    }

    void OnEnable() { mList.Add(this); }

    void OnDisable() { mList.Remove(this); }

    void OnClick()
    {
        if (enabled) value = !value;
    }

    /// <summary>
    /// Switches the toggle on or off (a grouped toggle switches the others of its group off
    /// first), calling the onChange delegates when notify is set.
    /// </summary>
    public void Set(bool state, bool notify)
    {
        if (mIsActive == state) return;

        if (state && group != 0)
        {
            UIToggle[] others = mList.ToArray();
            for (int i = 0; i < others.Length; ++i)
            {
                UIToggle other = others[i];
                if (other != this && other.group == group) other.Set(false, notify);
            }
        }

        mIsActive = state;

        if (notify)
        {
            UIToggle before = current;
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
}

/// <summary>
/// Keeps its object at a side of the screen. The screen here never changes size, so the anchors
/// keep the places the layout gave them; the game only holds them to move them itself.
/// </summary>
public class UIAnchor : MonoBehaviour
{
}
