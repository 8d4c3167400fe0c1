/*
 * Shows a full-screen treasure notice that ignores screen taps for the first 1.2 seconds after
 * opening. It then reveals the tips and binds the close callback to the screen button. StartTime
 * counts up to that threshold, and -1 marks the switch as done.
 */
using UnityEngine;

public class UI_TreasureCollectAll_Logic : BaseUIView
{
    private UI_TreasureCollectAll_View mView;

    public void OpenUI(UIEventListener.VoidDelegate closeCallback)
    {
        mView.mTips.SetActive(false);
        UIEventListener.Get(mView.mScreenButton).onClick = null;
        StartTime = 0;
        CloseDelegate = closeCallback;
        base.OpenUI();
    }

    public override void ClosedUI(float delayTime = 1)
    {
        // The delayTime argument is ignored, and the base always closes with zero delay.
        base.ClosedUI(0);
    }

    private float StartTime = 0;
    private UIEventListener.VoidDelegate CloseDelegate;
    protected override void Awake()
    {
        this.mView = GetComponent<UI_TreasureCollectAll_View>();
        base.Awake();
    }

    protected override void Update()
    {
        base.Update();
        // A negative value means the tips are already shown, so counting stops.
        if (StartTime < 0)
        {
            return;
        }
        if (StartTime >= 1.2f)
        {
            if (mView != null)
            {
                mView.mTips.SetActive(true);
                UIEventListener.Get(mView.mScreenButton).onClick = CloseDelegate;
            }
            StartTime = -1f;
        }
        else
        {
            StartTime += Time.deltaTime;
        }
    }
}
