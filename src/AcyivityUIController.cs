/*
 * Drives the daily sign-in screen through a request and response exchange with the server. Awake
 * registers three response handlers, and OpenActivityUI stores the app and close callback and then
 * asks for sign-in data. The info response caches the sign state, swaps the current lobby UI for
 * the activity view and fills it. The view gets two button callbacks: one sends a sign-in request
 * and the other claims a cumulative reward. Their responses update the cached state, refresh the
 * view and call the close callback once the view reports no box left. Each request turns the
 * message collider state on, and each response turns it off again.
 */
using System.IO;
using UnityEngine;
using System;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.Net.Protocol.NetPacket;
using Random = UnityEngine.Random;

public class AcyivityUIController : MonoBehaviour
{
    /// <summary>
    /// Set by OpenActivityUI and cleared in OnDestroy; the info handler opens no view while this is
    /// null.
    /// </summary>
    private GameApp mGameApp;
    /// <summary>
    /// Handed to the view and called directly by both reward handlers; _CloseDailySigninView clears
    /// it.
    /// </summary>
    private UIEventListener.VoidDelegate OnClosedDelegate;
    private UI_DailySignin_Logic mDailySigninView;
    private int[] mActivityList;

    private Dictionary<Activity.ActivityType, bool> mActivityValueState;

    // 分享信息
    private int mCurShareStage = 0;
    private long mShareCD = 0;
    private int mCurSlectStage = 0;

    // 是否登陆Facebook
    private bool IsFBLogin = false;
    private bool OnSyncMsg = false;

    private void Awake()
    {
        // Registered in Awake, so a response can arrive before OpenActivityUI has stored an app;
        // SC_EveryDaySignInfo checks for that.
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Common,
            (short)ServerProtocol.ResEveryDaySignInfoId, SC_EveryDaySignInfo);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Common,
            (short)ServerProtocol.ResEveryDaySignReward, SC_SignInMsgBack);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Common,
            (short)ServerProtocol.ResSignAmountRewardId, S2C_SignAmountReward);
    }

    public void OpenActivityUI(GameApp app, UIEventListener.VoidDelegate onClosedDelegate)
    {
        mGameApp = app;
        OnClosedDelegate = onClosedDelegate;

        //请求每日签到数据
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.EveryDaySignInfo());
        // Turned on with 20f here; SC_EveryDaySignInfo turns it off again when the data arrives.
        GUIBridge.Instance.SetMsgColliderState(true, 20f);
    }

    private void SC_EveryDaySignInfo(BinaryReader ios)
    {
        EveryDaySignInfo info = ProtocolBridge.Instance.EveryDaySignInfo(ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2f);
        // Cached before the mGameApp check, so the player's sign state is stored even when no view
        // gets opened.
        PlayerPrefsBridge.Instance.Signed = info.S_Sigened;
        PlayerPrefsBridge.Instance.SignRewardState = info.S_RewardState;

        if (mGameApp == null)
        {
            return;
        }

        mGameApp.CloseActiveUI();
        mGameApp.HideLobbyUI();

        GameObject obj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_Activities, GUIBridge.UI_Root);
        if (obj != null)
        {
            mDailySigninView = obj.AddComponent<UI_DailySignin_Logic>();
            mDailySigninView.OpenUI(OnClosedDelegate, _SignInDelegate, C2S_SignAmountReward);
        }
        // Each of the four flags is true when TUtils.GetBit returns 1 for that index of
        // S_RewardState.
        bool[] rewardState = new bool[4];
        for (int i = 0; i < rewardState.Length; i++)
        {
            rewardState[i] = (TUtils.GetBit(info.S_RewardState, i) == 1) ? true : false;
        }
        // The position within the seven-day strip, e.g. 10 passed days gives 10 % 7 = 3.
        int week = info.S_Passed%7;
        // Skipped when the view failed to open, in which case mDailySigninView is null here.
        if (mDailySigninView != null)
            mDailySigninView.RefeshSevenSign(week, info.S_Sigened, info.S_Passed, rewardState);
    }

    public void _CloseDailySigninView(GameObject btn)
    {
        if (mDailySigninView != null)
        {
            mDailySigninView.CloseUI();
            mDailySigninView = null;
        }
        OnClosedDelegate = null;
    }

    private void _SignInDelegate(GameObject btn)
    {
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.EveryDaySignReward());
        GUIBridge.Instance.SetMsgColliderState(true, 2f);
    }

    private void SC_SignInMsgBack(BinaryReader ios)
    {
        EveryDaySignReward data = ProtocolBridge.Instance.EveryDaySignReward(ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2f);
        PlayerPrefsBridge.Instance.Signed = data.S_Signed;
        PlayerPrefsBridge.Instance.SignRewardState = data.S_Passed;
        if (data.S_Chest != null)
        {
            GUIBridge.Instance.ShowRewardTips(data.S_Chest, null);
            if (mDailySigninView != null)
            {
                // This response carries no reward bits, so the view's own GetState flags are
                // passed back in unchanged.
                mDailySigninView.RefeshSevenSign(data.S_Passed % 7, data.S_Signed, data.S_Passed, mDailySigninView.GetState);

                if (!mDailySigninView.IsHaveBox)
                {
                    // Invoked with null here, while S2C_SignAmountReward passes this component's
                    // gameObject.
                    OnClosedDelegate(null);
                }
            }
        }
        else
        {
            LogListener.LogError("签到返回宝箱为空");
        }
    }

    /// <summary>
    /// Sends the BoxPos selected in the view; nothing is sent when no view is open.
    /// </summary>
    void C2S_SignAmountReward(GameObject btn)
    {
        if (mDailySigninView != null)
        {
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.SignAmountReward(mDailySigninView.BoxPos));
            GUIBridge.Instance.SetMsgColliderState(true, 20f);
        }
    }

    void S2C_SignAmountReward(BinaryReader ios)
    {
        SignAmountReward data = ProtocolBridge.Instance.SignAmountReward(ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2f);
        PlayerPrefsBridge.Instance.SignRewardState = data.S_RewardState;
        if (data.S_Chest != null)
        {
            GUIBridge.Instance.OpenChestUI(data.S_Chest, null, true, false, null);
            if (mDailySigninView != null)
            {
                bool[] rewardState = new bool[4];
                for (int i = 0; i < rewardState.Length; i++)
                {
                    rewardState[i] = (TUtils.GetBit(data.S_RewardState, i) == 1) ? true : false;
                }
                // Sign count and passed days come from the view's cached AllPassed and IsSignde,
                // since this response only carries reward state.
                mDailySigninView.RefeshSevenSign(mDailySigninView.AllPassed % 7, mDailySigninView.IsSignde, mDailySigninView.AllPassed, rewardState);

                if (!mDailySigninView.IsHaveBox)
                {
                    OnClosedDelegate(gameObject);
                }
            }
        }
    }

    public bool IsUIActive
    {
        // True from the moment the view opens until _CloseDailySigninView drops it.
        get { return (mDailySigninView != null); }
    }

    void OnDestroy()
    {
        // Shares the button's close path, so the view is closed and the callback released before
        // the other references are dropped.
        _CloseDailySigninView(null);

        mGameApp = null;
        if(mActivityValueState!=null)
        {
            mActivityValueState.Clear();
            mActivityValueState = null;
        }
    }

    #region FaceBook
    private void QueryFacebookState()
    {
    }

    private void _SDK_QueryFacebookState(string text)
    {
        LogListener.Log("_SDK_QueryFacebookState 被调用");
    }

    private void LoginFacebook()
    {
    }

    private void _SDK_LoginFacebook(string text)
    {
        LogListener.Log("_SDK_LoginFacebook 被调用");
    }

    private void S2C_FBLogin(BinaryReader ios)
    {
    }

    void OpenFacebookGraph(int shareIdx)
    {
        List<Activity> activityList = Activity.ActivityFetcher.GetActivitysByType(Activity.ActivityType.Facebook);
        // Logs an error and stops when no Facebook activity exists at shareIdx.
        if (activityList == null || activityList.Count <= shareIdx)
        {
            LogListener.LogError("FB分享配置出错！");
            return;
        }
    }

    private void _SDK_OpenFacebookGraph(string text)
    {
        LogListener.LogError("_SDK_OpenFacebookGraph 被调用");
    }
    #endregion
}
