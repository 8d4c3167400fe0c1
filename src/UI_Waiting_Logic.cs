/*
 * Shows a waiting overlay with a timer that runs while the overlay is shown. After mShowBlackTime,
 * which defaults to 3 seconds, the bar and tips become visible through alpha. After 30 seconds the
 * timer stops and the timeout callback runs once. OpenUI and ShowUI reset the timer and fade to
 * near-transparent. HideUI pauses the timer, and ClosedUI drops the callback.
 */
using UnityEngine;

public class UI_Waiting_Logic : BaseUIView  
{
    private UI_Waiting_View mView = null;

    // 计时器
    private float mTimer = 0;
    // 为true时增加计时器
    private bool mStarTimer;
    // 超时时，显示提示界面
    private float mShowBlackTime = 3.0f;
    // 超时回调
    private UIEventListener.VoidDelegate mOnTimeOut;
    /// <summary>
    /// Fixed at 30 seconds and not changed by SetShowBlackTime.
    /// </summary>
    private float mShowDropTipsTime = 30f;

    public void OpenUI(string tips, UIEventListener.VoidDelegate callback = null)
    {
        mView = gameObject.GetComponent<UI_Waiting_View>();
        mOnTimeOut = callback;

        if (mView != null && mView.WaitingTips != null)
        {
            mView.WaitingTips.text = tips;
        }

        base.OpenUI();
        HideBlack();
        mTimer = 0;
        mStarTimer = true;
    }

    public override void ShowUI(bool stopAnimation = false)
    {
        base.ShowUI(stopAnimation);
        HideBlack();
        mTimer = 0;
        mStarTimer = true;
    }

    public override void HideUI(bool stopAnimation = false)
    {
        base.HideUI(stopAnimation);
        mStarTimer = false;
    }

    public override void ClosedUI(float delayTime = 0)
    {
        base.ClosedUI(delayTime);
        mOnTimeOut = null;
    }

    public void ShowBlack()
    {
        if (mView != null)
        {
            mView.WaitingBar.alpha = 0.82f;
            mView.WaitingTips.alpha = 1;
        }
    }

    public void HideBlack()
    {
        if (mView != null)
        {
            // The bar keeps an alpha of 0.01 while the tips go fully transparent.
            mView.WaitingBar.alpha = 0.01f;
            mView.WaitingTips.alpha = 0;
        }
    }

    public void SetShowBlackTime(float time)
    {
        mShowBlackTime = time;
    }

    protected override void Update()
    {
        base.Update();

        if (mStarTimer)
        {
            mTimer += Time.deltaTime;

            // Once past the threshold, ShowBlack repeats every frame. With the defaults this lasts
            // from 3 to 30 seconds.
            if (mTimer > mShowBlackTime)
            {
                ShowBlack();
            }

            if (mTimer > mShowDropTipsTime)
            {
                // The timer stops before the callback runs, so the callback fires once per OpenUI
                // or ShowUI.
                mStarTimer = false;
                if (mOnTimeOut != null)
                {
                    mOnTimeOut(null);
                }
            }
        }
    }
}
