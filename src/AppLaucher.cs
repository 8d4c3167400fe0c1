/*
 * Runs the app's startup in Unity. Awake wires up the SDK, purchase and network reply handlers.
 * Each frame the base launcher's numeric status is checked, and each change becomes a UI step:
 * patch progress, an update prompt, the login window or an error dialog. After the login button,
 * the Connect state starts the SDK login, and the handlers for the VERIFY_TOKEN, VERIFY_ACCOUNT
 * and LOGIN replies carry it on to the Login state, which loads the next scene and closes the
 * launcher windows. The window logic objects sit in fields so each is created once and reused;
 * OnLogout tears the root down and reloads the launcher scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using CommonServ.Protocol.GB;
using System;
using System.Collections.Generic;
using System.IO;
using ElvaZoEngine.Utils;
using ElvaZoEngine.Pojo.Json;
using ElvaZoEngine.Base;
using ElvaZoEngine.Net.Http;
using WelbeDex.Classes;
using WelbeDex.Classes.Net;
using WelbeDex.Classes.Net.Const;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.Net.Protocol.NetPacket;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc;

using HttpRequest = ElvaZoEngine.Net.Http.HttpHelper.HttpRequest;

/// <summary>
/// Launcher subclass that turns the base loader's status codes into prompts and owns the login
/// handshake; it lives under GAME_ROOT's lifetime rules set in Awake.
/// </summary>
public class AppLaucher : Launcher
{
    /// <summary>
    /// Login-flow stage set by OnStateChange; only Connect, Login and Disconnect trigger work,
    /// Playing is a no-op and Logo has no case.
    /// </summary>
    public enum LaucherState
    {
        Logo,
        Connect,
        Login,
        Playing,
        Disconnect,
    }

    /// <summary>
    /// Last stage passed to OnStateChange; it is stored before the switch, so it updates even when
    /// the Login branch returns early.
    /// </summary>
    private LaucherState mState;
    /// <summary>
    /// Becomes true after Init has run once, which keeps Update from calling it again.
    /// </summary>
    private bool mIsInit;
    /// <summary>
    /// Last status handed to OnStatusChange. It starts at 0, so a LauncherStatus of 0 never fires a
    /// change, and any other value fires exactly once per transition.
    /// </summary>
    private int mLastStatus;
    private UI_Patch_Logic mUIPathLogic;
    private UI_LegalTreaty_Logic mLegalTreatyView;
    private UI_Login_Logic mUILoginLogic;
    private bool mShowNotice;
    private UI_Notice_Logic mNoticeView;
    /// <summary>
    /// Divisor for PreloadSize[1] in the update-size prompts; 1048576 is 1024 × 1024.
    /// </summary>
    private int ByteScale = 1048576;

    /// <summary>
    /// Loaders share the ILoader Init call; the results are kept in the base class's inited flags,
    /// except for assets, whose state is read through GameBundleInited.
    /// </summary>
    protected override void InitLocalizaLanguage()
    {
        ILoader scriptInstance = LTLocalization.Instance;
        GameLocalizaInited = scriptInstance.Init();
    }

    protected override void InitLocalGameData()
    {
        ILoader configInstance = ConfigDatabase.Instance;
        GameDataInited = configInstance.Init();
    }
    
    protected override void InitLocalAssets()
    {
        ILoader scriptInstance = AssetsLoader.Instance;
        scriptInstance.Init();
    }

    protected override bool GameBundleInited
    {
        get { return AssetsLoader.Instance.Inited; }
    }

    /// <summary>
    /// base.Awake runs first because GAME_ROOT is checked right after it; without a root, the
    /// bridge, frame rate and SDK setup are all skipped, but the reply handlers and patch UI below
    /// are still set up.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        if (GAME_ROOT != null)
        {
            GameObject bridgeObj = new GameObject("AppBridge");
            bridgeObj.transform.SetParent(GAME_ROOT.transform);
            // The AppBridge is parented under GAME_ROOT, so it survives scene loads with it and is
            // destroyed with it in OnLogout.
            AppBridge scriptInstance = bridgeObj.AddComponent<AppBridge>();
            scriptInstance.Init(this);

            Application.targetFrameRate = 45;
            Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
            // Keeps the root alive across scene loads; OnLogout must destroy it explicitly before
            // the next launcher instance runs Awake again.
            GameObject.DontDestroyOnLoad(Launcher.GAME_ROOT);

            GUIBridge.Instance.ShowWaitingBar(string.Empty, true);

            // The SDK object is optional; when it is absent, SDKBridge stays unset and every later
            // SDK call in this class is skipped by its null check.
            GameObject SDKgameobject = GameObject.Find("ElmeroSDK");//初始化SDK
            if (SDKgameobject != null)
            {
                AppBridge.Instance.SDKBridge = SDKgameobject.GetComponent<SDKBridge>();
                AppBridge.Instance.SDKBridge.StartElmeroSDK();
                AppBridge.Instance.SDKBridge.SendChannelInfo(SDKBridge.ActionType.Launch);
                AppBridge.Instance.SDKBridge.adevent_GameStart();

                Purchaser purchaser = SDKgameobject.GetComponent<Purchaser>();
                AppBridge.Instance.Purchaser = purchaser;
            }
        }
        else
        {
            TLog.Error("初始游戏失败,GAME_ROOT为空!");
        }

        // These reply handlers are the login handshake's entry points; they are registered on
        // every Awake, whether or not GAME_ROOT exists.
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Web, (short)EventWeb.VERIFY_TOKEN, new ServPacketHander(S2C_VerifyToken));
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Web, (short)EventWeb.LOGIN, new ServPacketHander(S2C_LoginPlatform));
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Chat, (short)EventChat.SYSTEM_MSG, new ServPacketHander(S2C_Notices));
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Web, (short)EventWeb.VERIFY_ACCOUNT, new ServPacketHander(S2C_VerifyAccount));

        //UI_Patch
        if (mUIPathLogic == null)
        {
            // The patch window is loaded from shared assets rather than opened through OpenUISync,
            // and may stay null if loading fails, hence the null checks wherever mUIPathLogic is
            // used.
            GameObject uiObj = GUIBridge.Instance.SharedAssetsLoadUI("UI/" + GUIBridge.UI_Patch);
            if (uiObj != null)
            {
                mUIPathLogic = uiObj.AddComponent<UI_Patch_Logic>();
                mUIPathLogic.OpenUI();
            }
        }
        else
        {
            TLog.Trace("UI_Patch 已存在，不再重复创建");
        }
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Each frame, Init waits for the local localization data, status changes are dispatched once
    /// each, and download progress is pushed while needed.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if (!mIsInit)
        {
            // Init is deferred until local localization is ready, since the status dialogs it can
            // lead to read localized text.
            if (LTLocalization.Instance != null && LTLocalization.Instance.InitLocal)
            {
                Init();
                mIsInit = true;
            }
        }

        if (mLastStatus != LauncherStatus)
        {
            mLastStatus = LauncherStatus;
            OnStatusChange(LauncherStatus);
        }

        // Any status of 120 or above refreshes the patch progress every frame; this also covers
        // the 1101–1204 failure codes.
        if (LauncherStatus >= 120 && mUIPathLogic != null)
        {
            mUIPathLogic.SetProgress(HttpRequest.PreloadSize);
        }
    }

    /// <summary>
    /// Maps each launcher status to its UI reaction. Codes without a case, including 110 and
    /// 1102–1104, fall to default, which shows a generic error with the code appended; e.g. status
    /// 1103 adds "ErrorCode:1103" under the message.
    /// </summary>
    void OnStatusChange(int status)
    {
        switch (status)
        {
            // Loading finished: the patch window is cleared and hidden, SDK load events are
            // reported, player prefs are initialised, notices are fetched, and the login window
            // opens.
            case 10:
                // The patch UI created in Awake may be missing if it failed to load.
                if (mUIPathLogic != null)
                {
                    mUIPathLogic.SetProgress(null);
                }
                TLog.Trace("资源加载完成");

                if (mUIPathLogic != null)
                {
                    mUIPathLogic.SetLoadingTips(LTLocalization.Get(920010016));
                }

                if (AppBridge.Instance.SDKBridge != null)
                {
                    AppBridge.Instance.SDKBridge.SendChannelInfo(SDKBridge.ActionType.InstallFinish);
                    AppBridge.Instance.SDKBridge.SendChannelInfo(SDKBridge.ActionType.LoadStart);
                    AppBridge.Instance.SDKBridge.SendChannelInfo(SDKBridge.ActionType.LoadFinish);
                }

                // Player prefs are initialised here, before the login window can start the
                // handshake that writes the token into them.
                PlayerPrefsBridge.Instance.Init();

                // The same callback handles both success and failure, so a failed fetch goes
                // through Http_GetNotice and usually hits its empty-text check.
                HttpRequest.StartHttpRequest(ServerSetting.Instance.NoticeURL, Http_GetNotice, Http_GetNotice, HttpRequest.RequestMethod.GET);

                if (mUIPathLogic != null)
                {
                    mUIPathLogic.HideUI(true);
                }

                // Guards against a second login window if this status is reached again.
                if (mUILoginLogic != null)
                {
                    LogListener.Log("UI_Login 已存在，不再重复创建");
                }
                else
                {
                    //UI_Login
                    GameObject uiObj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_Login, GUIBridge.UI_Root);
                    if (uiObj != null)
                    {
                        mUILoginLogic = uiObj.AddComponent<UI_Login_Logic>();
                        mUILoginLogic.OpenUI(OnConnectDelegate);
                    }
                }

                break;
            case 1:
                TLog.Trace("资源加载中");
                break;
            // Forced update: the only button opens the store link, so there is no way forward in
            // the app.
            case 103:
                TLog.Trace("强制版本更新");

                string forceMsg = LTLocalization.Get(920010021);
                string forceTitle = LTLocalization.Get(920190003);
                GUIBridge.Instance.ShowConfirmTips(forceMsg, forceTitle,_OnConfirmUpdateVison);
                break;
            // Optional update: the confirm button opens the store link, and cancel hands control
            // back to the base launcher through OnCancelUpdateApplication.
            case 102:
                TLog.Trace("新的客户端版本");

                string vMsg = LTLocalization.Get(920190003);
                string vMsg1 = LTLocalization.Get(920010020);
                string vMbtnMsg1 = LTLocalization.Get(920010022); //确认1
                string vMbtnMsg2 = LTLocalization.Get(920010023);
                GUIBridge.Instance.ShowWarningTips(vMsg, vMsg1, vMbtnMsg1, vMbtnMsg2, _OnConfirmUpdateVison, _OnCancleUpdateVison);
                break;
            // Download needed: the size shown is PreloadSize[1] / 1048576, raised to at least 1;
            // e.g. 3,145,728 gives 3, while 200,000 gives 1.
            case 120:
                TLog.Trace("资源需要更新");
                if (mUIPathLogic != null)
                {
                    mUIPathLogic.SetLoadingTips(LTLocalization.Get(920010015));
                }

                int GB = (int)Mathf.Max(HttpRequest.PreloadSize[1] / ByteScale, 1);
                string msg = LTLocalization.Get(920010008, GB);
                string btnMsg = LTLocalization.Get(920190003);
                GUIBridge.Instance.ShowConfirmTips(msg, btnMsg, OnConfirmUpdateRes);
                break;
            // All four download-failure codes share one dialog that shows the discarded request
            // count; confirming only closes it.
            case 1201:
            case 1202:
            case 1203:
            case 1204:
                TLog.Trace("资源下载失败");

                string mMsg = LTLocalization.Get(920010026,HttpRequest.DiscardRequestCount);
                string mBtnTile = LTLocalization.Get(920190003);
                GUIBridge.Instance.ShowConfirmTips(mMsg, mBtnTile, OnCloseWarningTips);
                break;
            case 101:
                TLog.Trace("重启APP");

                string rMsg = LTLocalization.Get(920010025);
                string rBtnMsg = LTLocalization.Get(920190003);
                GUIBridge.Instance.ShowConfirmTips(rMsg, rBtnMsg, _OnRestartApp);
                break;
            // Status 1101 has its own message and button text, but it ends like default, in
            // OnLogout.
            case 1101:
                string lMsg1 = LTLocalization.Get(920010028);
                string lBtnMsg1 = LTLocalization.Get(920010027);
                GUIBridge.Instance.ShowConfirmTips(lMsg1, lBtnMsg1, OnLogout);
                break;
            case 1102:
            case 1103:
            case 1104:
            case 110:
            default:
                string cMsg1 = LTLocalization.Get(920010009) + "\nErrorCode:" + status;
                string cBtnMsg1 = LTLocalization.Get(920190003);
                GUIBridge.Instance.ShowConfirmTips(cMsg1, cBtnMsg1, OnLogout);
                break;
        }
    }

    /// <summary>
    /// Checks the download size against device memory before starting the bundle download; if
    /// memory is not larger, the warning reuses this method as its callback, so every confirm
    /// checks again.
    /// </summary>
    void OnConfirmUpdateRes(GameObject btn)
    {
        OnCloseWarningTips(btn);
        int GB = (int)Mathf.Max(HttpRequest.PreloadSize[1] / ByteScale, 1);
        // SystemInfo.systemMemorySize is in megabytes, so e.g. a size of 2048 on a 2048 device
        // shows the warning, since the test is <=.
        if (SystemInfo.systemMemorySize <= GB)
        {
            string vMsg = LTLocalization.Get(920010024, GB);
            string vMbtnMsg = LTLocalization.Get(920190003);
            GUIBridge.Instance.ShowConfirmTips(vMsg, vMbtnMsg, OnConfirmUpdateRes);
            return;
        }
        // The download start is reported to the SDK only after OnConfirmUpdateBundle has been
        // called, never on the low-memory path.
        OnConfirmUpdateBundle();

        if (AppBridge.Instance.SDKBridge != null)
        {
            AppBridge.Instance.SDKBridge.SendChannelInfo(SDKBridge.ActionType.InstallStart);
        }
    }

    void _OnConfirmUpdateVison(GameObject btn)
    {
        OnCloseWarningTips(btn);
        // AppStoreUrl wins; the redirect is used only when it is null or empty, and if both are,
        // nothing opens.
        string url = ServerSetting.Instance.AppStoreUrl;
        if (string.IsNullOrEmpty(url))
        {
            url = ServerSetting.Instance.AppDownloadRedirect;
        }
        if (!string.IsNullOrEmpty(url))
        {
            Application.OpenURL(url);
        }
        else
        {
            TLog.Trace("沒有可用的更新地址!");
        }
    }

    /// <summary>
    /// Base-class cancel runs before the dialog closes.
    /// </summary>
    void _OnCancleUpdateVison(GameObject btn)
    {
        OnCancelUpdateApplication();
        OnCloseWarningTips(btn);
        
    }

    /// <summary>
    /// Both GUIBridge calls are needed: the delegate handles the button's dialog and
    /// CloseSystemTips closes the system tips layer.
    /// </summary>
    void OnCloseWarningTips(GameObject btn)
    {
        GUIBridge.Instance._OnCloseWarningTipsDelegate(btn);
        GUIBridge.Instance.CloseSystemTips();
    }

    void _OnRestartApp(GameObject btn)
    {
        OnCloseWarningTips(btn);
        OnApplicationRestart();
    }

    /// <summary>
    /// Restart happens only through the SDK; without an SDK object, confirming the restart dialog
    /// only closes it.
    /// </summary>
    protected override void OnApplicationRestart()
    {
        if (AppBridge.Instance.SDKBridge != null)
        {
            AppBridge.Instance.SDKBridge.RestartApp();
        }
    }

    /// <summary>
    /// Reports the logout to the SDK and clears mail right away, but the actual reset waits for the
    /// user to confirm the dialog, which calls OnLogout.
    /// </summary>
    public void Logout(string content, string title = "")
    {
        if (string.IsNullOrEmpty(title))
        {
            title = LTLocalization.Get(920190003);
        }

        if (AppBridge.Instance.SDKBridge != null)
        {
            AppBridge.Instance.SDKBridge.adevent_Logout();
        }

        if (CommonMailApp.Instance != null)
        {
            CommonMailApp.Instance.Clear();
        }

        GUIBridge.Instance.ShowConfirmTips(content, title, OnLogout);
    }

    /// <summary>
    /// Full reset: SDK logout, then the main camera is turned off so it stops rendering during the
    /// switch, then the launcher scene is reloaded.
    /// </summary>
    public void OnLogout(GameObject btn)
    {
        LogListener.Log("OnLogout has been called");
        if (AppBridge.Instance.SDKBridge != null)
        {
            AppBridge.Instance.SDKBridge.JapanSDKLogout();
        }
        if (Camera.main != null)
        {
            Camera.main.enabled = false;
        }
        SceneManager.LoadScene(SceneBridge.AppLaucher);
        // GAME_ROOT was set to DontDestroyOnLoad, so without this it would survive the reload next
        // to a new launcher's root.
        GameObject.DestroyImmediate(Launcher.GAME_ROOT);
    }

    /// <summary>
    /// Stores the stage and runs its side effects; called by the login button (Connect), the
    /// platform-login and verify-token replies (Login) and external code (Disconnect).
    /// </summary>
    public void OnStateChange(LaucherState state)
    {
        mState = state;
        switch (mState)
        {
            case LaucherState.Connect:
                // The SDK login starts only while the server reports the Run state; otherwise the
                // server status value itself is used as the localization key for the message.
                if (ServerSetting.Instance.ServStatus == (int)Server.ServerState.Run)
                {
                    if (AppBridge.Instance.SDKBridge != null)
                    {
                        AppBridge.Instance.SDKBridge.JapanSDKLogin();
                    }
                }
                else
                {
                    string mMsg = LTLocalization.Get(ServerSetting.Instance.ServStatus);
                    string mBtnTile = LTLocalization.Get(920010005);
                    GUIBridge.Instance.ShowConfirmTips(mMsg, mBtnTile, OnCloseWarningTips);
                }
                break;
            case LaucherState.Login:
                // Without player prefs there is no player to enter the game with, so the step
                // stops before the ping and scene load.
                if (PlayerPrefsBridge.Instance == null)
                {
                    return;
                }
                NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.Ping());
                if (AppBridge.Instance.SDKBridge != null)
                {
                    int friendCount = PlayerPrefsBridge.Instance.FriendCount;
                    int level = 0;
                    var buildingInfo = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.T_COK);
                    if (buildingInfo != null)
                    {
                        level = buildingInfo.Level;
                    }
                    // The SDK gets the player's index, name, VIP, gold, friend count and the T_COK
                    // building level, which is 0 when that building is missing.
                    AppBridge.Instance.SDKBridge.Login(PlayerPrefsBridge.Instance.PlayerIdx,
                        PlayerPrefsBridge.Instance.PlayerName, "no_occupation", 2,PlayerPrefsBridge.Instance.VIP, level,
                        PlayerPrefsBridge.Instance.Gold, friendCount);

                    AppBridge.Instance.SDKBridge.adevent_Login();

                    // Purchaser is read from the SDK object in Awake and is used here without a
                    // null check.
                    AppBridge.Instance.Purchaser.InitPurchaser();
                }

                // An empty player name sends the player to the new-guide scene, with a log record
                // sent first; a named player goes to the lobby with the background music stopped.
                if (!string.IsNullOrEmpty(PlayerPrefsBridge.Instance.PlayerName))
                {
                    LocalAppSetting.Instance.StopBGM();
                    SceneBridge.Instance.OnLoadLevel(SceneBridge.Lobby, LevelType.LobbyApp);
                }
                else
                {
                    NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.LogRecord("EnterNewGuideApp"));
                    SceneBridge.Instance.OnLoadLevel(SceneBridge.NewGuide, LevelType.NewGuideApp);
                }

                // 连接成功
                if (mUILoginLogic != null)
                {
                    mUILoginLogic.ClosedUI(0);
                    mUILoginLogic = null;
                }
                else
                {
                    LogListener.LogError("mUILoginLogic is null");
                }

                if (mUIPathLogic != null)
                {
                    mUIPathLogic.ClosedUI(1f);
                    mUIPathLogic = null;
                }
                else
                {
                    LogListener.LogError("mUIPathLogic is null");
                }

                // 关闭公告
                if (mNoticeView != null)
                {
                    mNoticeView.ClosedUI(0);
                    mNoticeView = null;
                }

                if (mLegalTreatyView != null)
                {
                    mLegalTreatyView.CloseUI();
                    mLegalTreatyView = null;
                }

                AppBridge.Instance.GuideBridge.InitGuideUI();
                AppBridge.Instance.ADBridge.Load();

                break;
            case LaucherState.Playing:
                break;
            case LaucherState.Disconnect:
                Logout(LTLocalization.Get(920850001), string.Empty);
                break;
        }
    }

    /// <summary>
    /// VERIFY_ACCOUNT reply: a false S_VerifyAccount means the account has not accepted the terms,
    /// so the login and patch windows are hidden and the legal window shown; otherwise the platform
    /// login goes ahead.
    /// </summary>
    void S2C_VerifyAccount(BinaryReader ios)
    {
        VerifyAccount req = ProtocolBridge.Instance.VerifyAccount(ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2f);

        //账号第一次登录需显示用户协议
        if (!req.S_VerifyAccount)
        {
            if (mUIPathLogic != null)
            {
                mUIPathLogic.HideUI(false);
            }
            if (mUILoginLogic != null)
            {
                mUILoginLogic.HideUI(false);
            }
            OpenLegalTreaty();
            return;
        }


        if (AppBridge.Instance.SDKBridge != null)
        {
            AppBridge.Instance.SDKBridge.C2S_LoginPlatform();
            GUIBridge.Instance.SetMsgColliderState(true, 20);
        }
    }

    /// <summary>
    /// LOGIN reply, the final handshake step: the token is stored before OnStateChange, so the
    /// Login stage runs with the new token.
    /// </summary>
    void S2C_LoginPlatform(BinaryReader ios)
    {
        LoginPlatform reqMsg = ProtocolBridge.Instance.LoginPlatform(ios);
        PlayerPrefsBridge.Instance.Token = reqMsg.S_Token;

        GUIBridge.Instance.SetMsgColliderState(false);
        GUIBridge.Instance.HideWaitingBar(false);

        OnStateChange(LaucherState.Login);

        // 平台绑定
        if (reqMsg.S_IsNew && AppBridge.Instance.SDKBridge != null)
        {
            AppBridge.Instance.SDKBridge.adevent_RegistSuccess();
        }
    }

    /// <summary>
    /// VERIFY_TOKEN reply, used both during launch and during play; the login timer and waiting UI
    /// are reset for both.
    /// </summary>
    public void S2C_VerifyToken(BinaryReader ios)
    {
        AppBridge.Instance.VerifyLoginTime = 0;
        GUIBridge.Instance.HideWaitingBar(false);
        GUIBridge.Instance.SetMsgColliderState(false);

        LogListener.Log("S2C_VerifyLogin has been called");
        VerifyToken reqMsg = ProtocolBridge.Instance.VerifyToken(ios);
        PlayerPrefsBridge.Instance.Token = reqMsg.Token;

        // Still on the launcher (no BaseApp, build index 0): with an SDK the account check is sent
        // next, and without one the flow skips straight to Login. In game, only a failed
        // verification matters, and it forces a logout.
        if (SceneBridge.Instance.BaseApp == null && SceneManager.GetActiveScene().buildIndex == 0)
        {
            if (AppBridge.Instance.SDKBridge != null)
            {
                string thirdUName = AppBridge.Instance.SDKBridge.ThirdUname;
                NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.VerifyAccount(thirdUName));
                AppBridge.Instance.SDKBridge.SendCyvaRixMessgae("ClickStartGame");
                GUIBridge.Instance.SetMsgColliderState(true,2);
            }
            else
            {
                OnStateChange(LaucherState.Login);
            }
        }
        else
        {
            if (!reqMsg.S_Verify)
            {
                LogListener.Log("S2C_VerifyLogin has been called, and prepare to logout");
                Logout(LTLocalization.Get(920850001), string.Empty);
            }
        }
    }

    /// <summary>
    /// Creates the legal-terms window on first use and only shows it again afterwards. Both close
    /// callbacks and the decline action go to HideLawUI, while agreeing goes to AgreeLaw.
    /// </summary>
    void OpenLegalTreaty()
    {
        if (mLegalTreatyView == null)
        {
            GameObject uiObject = GUIBridge.Instance.OpenUISync(GUIBridge.UI_LegalTreaty, GUIBridge.UI_Root);
            if (uiObject != null)
            {
                // This list is fetched but not passed to the view, which only receives the
                // PT_BasicU entry.
                List<WelbeDex.Classes.DataDesc.Serialize.Law> laws = Law.LawFetcher.GetAllLaw();
                mLegalTreatyView = uiObject.AddComponent<UI_LegalTreaty_Logic>();
                mLegalTreatyView.OpenUI(HideLawUI, HideLawUI);
                mLegalTreatyView.SetOneLegal((int)Law.Type.PT_BasicU, true, AgreeLaw, HideLawUI);
            }
        }
        else
        {
            mLegalTreatyView.ShowUI(true);
        }
    }

    /// <summary>
    /// Agreeing continues the handshake exactly as a verified account does in S2C_VerifyAccount;
    /// without an SDK, nothing happens.
    /// </summary>
    void AgreeLaw(GameObject btn)
    {
        if (AppBridge.Instance.SDKBridge != null)
        {
            AppBridge.Instance.SDKBridge.C2S_LoginPlatform();
            GUIBridge.Instance.SetMsgColliderState(true, 20);
        }
    }

    /// <summary>
    /// Closing or declining the terms hides that window and brings back the login window, or
    /// creates it with the extra flag if it does not exist yet, so the player can try again.
    /// </summary>
    void HideLawUI(GameObject btn)
    {
        if (mLegalTreatyView != null)
        {
            mLegalTreatyView.HideUI(true);
        }

        // UI_Login
        if (mUILoginLogic == null)
        {
            GameObject uiObject = GUIBridge.Instance.OpenUISync(GUIBridge.UI_Login, GUIBridge.UI_Root);
            if (uiObject != null)
            {
                mUILoginLogic = uiObject.AddComponent<UI_Login_Logic>();
                mUILoginLogic.OpenUI(OnConnectDelegate, true);
            }
        }
        else
        {
            mUILoginLogic.ShowUI(true);
        }
    }

    void OnConnectDelegate(GameObject btn)
    {
        OnStateChange(LaucherState.Connect);
    }

    /// <summary>
    /// Chat system messages are shown as notifications right away, with no version check or stored
    /// state.
    /// </summary>
    public void S2C_Notices(BinaryReader ios)
    {
        Notices noticeResp = ProtocolBridge.Instance.Notices(ios);
        GUIBridge.Instance.ShowNotification(noticeResp.Content, 0);
    }

    /// <summary>
    /// Clears mShowNotice and asks for the notice text again; the reply goes through the same
    /// version check, so an already seen version is not shown again.
    /// </summary>
    public void ShowNotice()
    {
        mShowNotice = false;
        HttpRequest.StartHttpRequest(ServerSetting.Instance.NoticeURL, Http_GetNotice, Http_GetNotice, HttpRequest.RequestMethod.GET);
    }

    /// <summary>
    /// The closed view stays in mNoticeView, so Http_GetNotice will not open another notice window
    /// while this field is set.
    /// </summary>
    void _OnClosedNoticeDelegate(GameObject btn)
    {
        if (mNoticeView != null)
        {
            mNoticeView.ClosedUI(0f);
            mShowNotice = true;
        }
    }

    /// <summary>
    /// Expected text is "version|title#body#title#body…"; e.g. "7|News#Hello" gives version 7 and
    /// one notice, titled News, with body Hello. Text without "|" is treated as no notice.
    /// </summary>
    public void Http_GetNotice(WWWRequest www)
    {
        if (string.IsNullOrEmpty(www.Text))
        {
            return;
        }

        if (!www.Text.Contains("|"))
        {
            mShowNotice = true;
            return;
        }

        var strs = www.Text.TrimStart().Split('|');
        var version = strs[0];
        var strBody = strs[1].Split('#');
        // An odd piece count would leave a title without a body and overrun the pairing loop
        // below, so it is rejected.
        if (strBody.Length % 2 != 0)
        {
            LogListener.LogError("公告的格式有问题!缺少公告分隔符");
            mShowNotice = true;
            return;
        }
        var settingKey = "NoticeVersion";
        // The last version shown is kept in PlayerPrefs and defaults to 0, so on first run any
        // version above 0 is shown; it is saved before the window opens, so each version appears
        // once.
        var resultVersion = PlayerPrefs.GetInt(settingKey, 0);
        var newVersion = int.Parse(version);
        if (newVersion > resultVersion && mNoticeView == null)
        {
            PlayerPrefs.SetInt(settingKey, newVersion);
            GameObject uiObject = GUIBridge.Instance.OpenUISync(GUIBridge.UI_Notice, GUIBridge.UI_Root);
            if (uiObject != null)
            {
                mNoticeView = uiObject.AddComponent<UI_Notice_Logic>();
                mNoticeView.OpenUI(_OnClosedNoticeDelegate);
                List<UI_Notice_Logic.Notice> list = new List<UI_Notice_Logic.Notice>();
                // Steps two pieces per item, title then body; the even count checked above keeps
                // both reads in range.
                for (var i = 0; i < strBody.Length;)
                {
                    var node = new UI_Notice_Logic.Notice
                    {
                        title = strBody[i++],
                        content = strBody[i++]
                    };
                    list.Add(node);
                }
                mNoticeView.InitNotice(list);
            }
        }
        else
        {
            mShowNotice = true;
        }
    }

    /// <summary>
    /// Going to the background saves the time and schedules local notifications; coming back
    /// cancels them and reconnects if a known player, with an index above 0, has lost the
    /// connection.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)//返回桌面
        {
            AppBridge.Instance.BackgroundTime = TUtils.CurrentTimeMillis;
            SendNotification();
        }
        else//返回游戏
        {
            NativeNotification.Instance.CancelNotification();
            if (NetworkApp.Instance != null && !NetworkApp.Instance.IsNetConnected &&
                PlayerPrefsBridge.Instance != null && PlayerPrefsBridge.Instance.PlayerIdx > 0)
            {
                NetworkApp.Instance._OnReConnect(null);
            }
            AppBridge.Instance.BackgroundTime = 0;
        }
    }

    /// <summary>
    /// Pending notifications are cancelled before new ones are scheduled, so quitting does not
    /// leave the old ones in place alongside the new.
    /// </summary>
    void OnApplicationQuit()
    {
        NativeNotification.Instance.CancelNotification();
        SendNotification();
    }

    /// <summary>
    /// Notifications are only scheduled for a player with a name and with notifications turned on
    /// in the app settings.
    /// </summary>
    void SendNotification()
    {
        if (PlayerPrefsBridge.Instance == null || string.IsNullOrEmpty(PlayerPrefsBridge.Instance.PlayerName))
        {
            return;
        }

        if (LocalAppSetting.Instance == null || !LocalAppSetting.Instance.IsOpenNotify)
        {
            return;
        }

        if (PlayerPrefsBridge.Instance != null)
        {
            // Walks every enum value from Research to COK inclusive and skips entries that are
            // missing or have no alarm time.
            for (Notification.NType n = Notification.NType.Research;n <= Notification.NType.COK;n++)
            {
                Notification nv = PlayerPrefsBridge.Instance.GetLastNotification(n);
                if (nv != null && nv.AlarmTime > 0)
                {
                    NativeNotification.Instance.SendNotification(nv);
                }                    
            }
            // The vigor notification is always sent once the checks above pass, using the stored
            // ReceiveVigorTime as its end time.
            VigorNotification vv = new VigorNotification();
            vv.EndTime = PlayerPrefsBridge.Instance.ReceiveVigorTime;
            NativeNotification.Instance.SendNotification(vv);
        }
    }
}
