/*
 * Drives a socket connection to the gate server from Unity's per-frame Update. Each connection
 * stage triggers its own action: a token-verifying connect, a retry, a wifi-state indicator, or a
 * one-time reconnect dialog guarded by mShowTips. A waiting bar is shown while SentProtocolCode is
 * positive. Connect resolves the gate host from ServerSetting on every call. SendMessage sends
 * directly when connected and alive, and otherwise hands the packet to Connect. Reachability
 * changes are recorded as an "old -> new" text, and a coroutine can time a ping to Ip.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using ElvaZoEngine.Base;
using ElvaZoEngine.Pojo.Json;
using ElvaZoEngine.Utils;
using ElvaZoEngine.Net;
using WelbeDex.Classes.UserModule;

using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Game.Domain.GameWorld;
using WelbeDex.Classes.Net.Protocol;


public sealed class NetworkApp : SSocket
{
    /// <summary>
    /// Last reachability value seen; compared with Application.internetReachability every frame to
    /// detect a change.
    /// </summary>
    private NetworkReachability mCurrentNetReachability;
    private static NetworkApp mInstance;
    private float mReaptTime;
    private int mTimes;
    /// <summary>
    /// Set when the reconnect dialog is shown, cleared by _OnReConnect or when the connection comes
    /// back in READY, so the dialog opens only once instead of once per frame.
    /// </summary>
    private bool mShowTips=false;
    /// <summary>
    /// True while no ping is running; PingConnect clears it at start and sets it again when it
    /// finishes or gives up.
    /// </summary>
    private bool mPingOK = true;
    private string mInternetStr = "waitting for connection ...";
    private string mPingValue = "waitting for initialization ...";
    bool mShowInternet = true;

    #region API unity_methods
    protected override void Init()
    {
        // Instance stays null until this runs.
        mInstance = this;
        base.mIChannelHandler = WelbeDex.Game.Bridge.StatusMessageHandlerAdapter.Instance;
        mCurrentNetReachability = Application.internetReachability;
        if (mCurrentNetReachability == NetworkReachability.NotReachable)
            mInternetStr = "Network State：Disabled";
        else if (mCurrentNetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
            mInternetStr = "Network State：3G/4G";
        else if (mCurrentNetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            mInternetStr = "Network State : WIFI";

    }

    protected override void Update()
    {
        base.Update();
        CheckInternetReachability();
        if (Stage == SStage.CONNECT)
        {
            
            // In the CONNECT stage, a connection is opened only when the launcher status equals 10
            // and a player index is known; the verify-token packet goes with it.
            if ((int)Launcher.LauncherStatus == 10
                && PlayerPrefsBridge.Instance.PlayerIdx > 0)
            {
                Connect(ProtocolBridge.Instance.VerifyToken(PlayerPrefsBridge.Instance.PlayerIdx, PlayerPrefsBridge.Instance.Token));
                GUIBridge.Instance.ShowWifiConnectState(UI_Wifi_Logic.WifiConnectState.PacketDropout);
            }
        }
        else if (Stage == SStage.CONNECTING)
        {
            GUIBridge.Instance.ShowWifiConnectState(UI_Wifi_Logic.WifiConnectState.UnStable);
        }
        else if (Stage == SStage.READY)
        {
            GUIBridge.Instance.CloseWifiConnectTips();
            //进入正常连接
            if (!IsConnected)
            {
                if (!mShowTips)
                {
                    mShowTips = true;
                    string msgstr = LTLocalization.Get(920190003);
                    GUIBridge.Instance.ShowConfirmTips(LTLocalization.Get(920020032), msgstr, _OnReConnect);
                }
                // Returning here also skips the waiting-bar update below while the link is not
                // connected.
                return;
            }
            else
            {
                if (mShowTips)
                {
                    GUIBridge.Instance._OnCloseWarningTipsDelegate(null);
                    mShowTips = false;
                }
            }
        }
        else if (Stage == SStage.FAILED)
        {
            // Connect is called again on every frame while the stage stays FAILED, without a
            // packet.
            TLog.Trace("连接失败 继续重连!!!!!!!! Stage:{0},IsAlive:{1}", Stage, IsAlive);
            Connect();
            GUIBridge.Instance.ShowWifiConnectState(UI_Wifi_Logic.WifiConnectState.UnStable);
        }
        else if (Stage == SStage.DISCONNECT)
        {
            TLog.Trace("Disconnect,断开连接ing");
            GUIBridge.Instance.ShowWifiConnectState(UI_Wifi_Logic.WifiConnectState.PacketDropout);
            if (!mShowTips)
            {
                mShowTips = true;
                string msgstr = LTLocalization.Get(920190003);
                GUIBridge.Instance.ShowConfirmTips(LTLocalization.Get(920020032), msgstr, _OnReConnect);
            }
        }


        // The IsShowWaitingBar checks keep the bar from being reopened or rehidden each frame; a
        // negative code matches neither branch.
        if(SentProtocolCode > 0 && !GUIBridge.Instance.IsShowWaitingBar)
        {
            GUIBridge.Instance.ShowWaitingBar(string.Empty, true);
        }
        else if(SentProtocolCode == 0 && GUIBridge.Instance.IsShowWaitingBar)
        {
            GUIBridge.Instance.HideWaitingBar(true);
        }
    }

    /// <summary>
    /// The flag is cleared first so a later disconnect can show the dialog again; Dispose
    /// disconnects and closes the dialog before the token reconnect.
    /// </summary>
    public void _OnReConnect(GameObject btn)
    {
        mShowTips = false;
        Dispose(btn);
        Connect(ProtocolBridge.Instance.VerifyToken(PlayerPrefsBridge.Instance.PlayerIdx, PlayerPrefsBridge.Instance.Token));
    }


    public static NetworkApp Instance
    {
        get { return mInstance; }
    }

    public void Connect( IPacket msg = null )
    {
        var ip = TUtils.GetIpAddressByHost(ServerSetting.Instance.GateServHost);

        // An unresolvable host goes to OnConnectFailed and no endpoint is built.
        if (null == ip)
        {
            TLog.Error("ip address error", "host:{0}", ServerSetting.Instance.GateServHost);
            OnConnectFailed();
            return;
        }
        var ipe = new System.Net.IPEndPoint(ip, ServerSetting.Instance.GateServPort);
     
        Connect(ipe, msg);
    }
    public void SendMessage(IPacket packet)
    {
        if (null == packet)
        {
            TLog.Error("send packet failed,packet is null");
            return;
        }
        if (IsConnected && IsAlive)
        {
            Send(packet);
        }
        else
        {
            // The packet is passed on to Connect, which passes it with the endpoint to the base
            // class.
            Connect(packet);
        }
    }
    protected override bool StatusMessageDecode(int mStatus)
    {
        // Every status value is accepted.
        return true;
    }
    protected override void OnMessageArrived(ServPacketHander hander, BinaryReader ios)
    {
    }

    public void Dispose(GameObject btn)
    {
        Disconnect();
        GUIBridge.Instance._OnCloseWarningTipsDelegate(btn);
    }

    protected override void OnDestroy()
    {
        mShowInternet = false;
        base.OnDestroy();
    }

#endregion

    #region inner_methods
    private void CheckInternetReachability()
    {
        // Returns early when nothing changed; otherwise builds text such as "Network State：3G/4G
        // -> WIFI" and stores the new value.
        if (mCurrentNetReachability == Application.internetReachability)
            return;

        if (mCurrentNetReachability == NetworkReachability.NotReachable)
            mInternetStr = "Network State：Disabled";
        else if (mCurrentNetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
            mInternetStr = "Network State：3G/4G";
        else if (mCurrentNetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            mInternetStr = "Network State : WIFI";

        if (Application.internetReachability == NetworkReachability.NotReachable)
            mInternetStr += " -> Disabled";
        else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
            mInternetStr += " -> 3G/4G";
        else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            mInternetStr += " -> WIFI";

        mCurrentNetReachability = Application.internetReachability;
    }
    private void CheckResServerNetWorkReady()
    {
        // A ping starts only when none is running and an address is known.
        if (mPingOK && !string.IsNullOrEmpty(Ip))
        {
            StartCoroutine(PingConnect());
        }
    }
    IEnumerator PingConnect()
    {
        mPingOK = false;
        Ping ping = new Ping(Ip);
        int nTime = 0;
        // Polls every 0.1 s. After 11 polls the value shows 999 but waiting continues; once nTime
        // passes 50 (the 52nd poll, about 5.2 s) it gives up with 999, counts the attempt and
        // frees the ping slot.
        while (!ping.isDone)
        {
            yield return (new WaitForSeconds(0.1f));
            if (nTime > 50)
            {
                nTime = 0;
                mPingValue = "999";
                mTimes++;
                mPingOK = true;
                yield break;
            }
            nTime++;
            if (nTime > 10)
            {
                mPingValue = "999";
            }
        }
        if (ping.isDone)
        {
            // Unity's Ping.time is in milliseconds.
            mPingValue = ping.time.ToString();
            mTimes++;
            mPingOK = true;
            yield return (ping.time);
        }
    }
    #endregion

    #region API fields_property
    public bool IsNetConnected { get { return base.IsConnected; } }
    #endregion
}
