/*
 * Shows a network warning that matches the connection state. OpenUI caches the view and the
 * TweenAlpha on WifiTips, applies the state, then opens. RefreshState ignores calls made before
 * OpenUI and repeats of the last state. PacketDropout and UnStable show the tip with their own
 * icon and run the fade. Well hides everything and stops the fade at full opacity. None only
 * records the state.
 */
using UnityEngine;

public class UI_Wifi_Logic : BaseUIView
{
    public enum WifiConnectState
    {
        None = 0, //无
        Well, //信号OK
        UnStable, //不稳定
        PacketDropout //断线
    }

    UI_Wifi_View mWifiView;
    private WifiConnectState mLastState = WifiConnectState.None;
    TweenAlpha mTweenAlpha;

    public void OpenUI(WifiConnectState state)
    {
        mWifiView = this.gameObject.GetComponent<UI_Wifi_View>();
        mTweenAlpha = mWifiView.WifiTips.GetComponent<TweenAlpha>();
        RefreshState(state);
        base.OpenUI();
    }

    public void RefreshState(WifiConnectState state)
    {
        if (mWifiView == null)
        {
            return;
        }

        // mLastState starts as None and survives reopening, so reopening with the same state
        // applies nothing new.
        if (mLastState == state)
        {
            return;
        }
        mLastState = state;

        if (state == WifiConnectState.PacketDropout)
        {
            mWifiView.WifiTips.SetActive(true);
            mWifiView.OfflineSignal.gameObject.SetActive(true);
            mWifiView.BadSignal.gameObject.SetActive(false);
            if (mTweenAlpha != null)
            {
                mTweenAlpha.enabled = true;
            }
        }
        else if (state == WifiConnectState.UnStable)
        {
            mWifiView.WifiTips.SetActive(true);
            mWifiView.BadSignal.gameObject.SetActive(true);
            mWifiView.OfflineSignal.gameObject.SetActive(false);
            if (mTweenAlpha != null)
            {
                mTweenAlpha.enabled = true;
            }
        }
        else if (state == WifiConnectState.Well)
        {
            mWifiView.WifiTips.SetActive(false);
            mWifiView.BadSignal.gameObject.SetActive(false);
            mWifiView.OfflineSignal.gameObject.SetActive(false);
            if (mTweenAlpha != null)
            {
                mTweenAlpha.enabled = false;
                // Stopping the tween mid-fade would leave it partly transparent, so its value is
                // set back to full opacity.
                mTweenAlpha.value = 1.0f;
            }
        }
    }

    public void CloseUI(float delayTime = 0)
    {
        this.gameObject.SetActive(false);
        ClosedUI(delayTime);
    }

}
