/*
 * Root application component that creates and exposes the game's bridge services. Awake stores
 * itself as the shared instance and adds the network, log, scene, guide, GUI and native components
 * to its own GameObject. FriendBridge, ChatUIBridge and ADBridge are added only when their
 * properties are first read. Init must then be called with the launcher: it keeps the root alive
 * across scene loads and registers the snapshot-time and app-evaluation handlers. The remaining
 * members forward waiting-bar and logout requests, open a support mail draft and set the global
 * time scale.
 */
using UnityEngine;
using System;
using ElvaZoEngine.Game.Notification;
using WelbeDex.Classes.Net;

using ElvaZoEngine.Utils;
using System.IO;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Game.Bridge;
using ElvaZoEngine.Pojo.Notification;


public class AppBridge : GameClient
{
    private LogListener mLogListener;
    private ConfigDatabase mConfigDatabase;
    private SceneBridge mSceneBridge;
    private GUIBridge mGuiBridge;
    private AssetsBridge mAssetsBridge;
    private AssetsLoader mAssetsLoader;
    private NewGuideBridge mNewGuideBridge;
    private StatusMessageHandlerAdapter mStatusMessageHandlerAdapter;
    private SDKBridge mSDKBridge;
    private Purchaser mPurchaser;
    private PlayerPrefsBridge mPlayerBridge;
    private FriendBridge mFriendBridge;
    private ChatUIBridge mChatUIBridge;
    private AppLaucher mGameLaucher;
    private NetworkApp mNetworkApp;
    private NativeBridge mNativeBridge;
    private ADBridge mADBridge;
    private NativeNotification mLocalNotification;

    /// <summary>
    /// When the app last went to the background (ms, TUtils.CurrentTimeMillis); 0 while in front.
    /// </summary>
    public long BackgroundTime { get; set; }

    public AppBridge()
    {

    }

    /// <summary>
    /// Returns the object that Awake stored in the base mInstance field, so it is only valid after
    /// this component's Awake has run.
    /// </summary>
    public static AppBridge Instance
    {
        get
        {
            return (AppBridge)mInstance;
        }
    }

    public void Init(AppLaucher gameLaucher)
    {
        // mAppRoot acts as a once-only guard: later calls do nothing and the first launcher is
        // kept.
        if (mAppRoot == null)
        {
            mStatusMessageHandlerAdapter = StatusMessageHandlerAdapter.Instance;
            mAssetsLoader = AssetsLoader.Instance;
            mConfigDatabase = ConfigDatabase.Instance;
            this.mGameLaucher = gameLaucher;
            mAppRoot = transform.root.gameObject;
            // DontDestroyOnLoad is applied to the whole root, so every component under it survives
            // scene changes.
            DontDestroyOnLoad(mAppRoot);

            NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.System, NetProtocol.C_S.SnapshotTime, new ServPacketHander(base.S2C_SnapshotTime));
            NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Operation, NetProtocol.C_S.EvaluateApp, new ServPacketHander(this.S2C_GotoEvaluate));
        }
    }

    /// <summary>
    /// 隐藏菊花
    /// </summary>
    public override bool HideWaitingBar()
    {
        return GUIBridge.Instance.HideWaitingBar(false);
    }

    /// <summary>
    /// 显示菊花
    /// </summary>
    public override void ShowWaitingBar()
    {
        GUIBridge.Instance.ShowWaitingBar();
    }   

    protected override void Awake()
    {
        base.Awake();

        // Assigned before the AddComponent calls because Unity runs each added component's Awake
        // at once, and those components can then already reach AppBridge.Instance.
        mInstance = this;

        mNetworkApp = gameObject.AddComponent<NetworkApp>();
        mLogListener = gameObject.AddComponent<LogListener>();
        mSceneBridge = gameObject.AddComponent<SceneBridge>();
        mNewGuideBridge = gameObject.AddComponent<NewGuideBridge>();
        mGuiBridge = gameObject.AddComponent<GUIBridge>();
        mNativeBridge = gameObject.AddComponent<NativeBridge>();

        mAssetsLoader = AssetsLoader.Instance;
        mAssetsBridge = AssetsBridge.Instance;
        mConfigDatabase = ConfigDatabase.Instance;

        mLocalNotification = NativeNotification.Instance;
    }

    private void S2C_GotoEvaluate(System.IO.BinaryReader ios)
    {
        // No evaluation prompt is opened when the server setting has an empty AppID.
        if (string.IsNullOrEmpty(ServerSetting.Instance.AppID)) return;

        if (mNativeBridge != null)
        {
            mNativeBridge.OnEvaluate();
        }
    }

    /// <summary>
    /// 跳转到邮件
    /// </summary>
    public void SendEmail()
    {
        if (NetworkApp.Instance != null && NetworkApp.Instance.IsNetConnected)
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.LogRecord("ClickContactGM"));

        // The address goes into the link as it is; only the subject and body pass through
        // MyEscapeURL.
        string emailAddress = LTLocalization.Get(920000017); // "客服邮箱";
        string emailsubject = MyEscapeURL(LTLocalization.Get(920030019));
        int userIdx = PlayerPrefs.GetInt("UserIdx");
        string playerName = PlayerPrefs.GetString("PlayerName");
        string line1 = LTLocalization.Get(920030020, userIdx, playerName);
        string line3 = MyEscapeURL(line1);
        Application.OpenURL("mailto:" + emailAddress + "?subject=" + emailsubject + "&body=" + line3);
    }

    private string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    public void OnConfirmDisconnect(string str, string title = "")
    {
        // Uses the launcher stored by Init, so Init must have run first.
        mGameLaucher.Logout(str, title);
    }

    public long VerifyLoginTime
    {
        set
        {
            // Write-only: the value goes straight into the base field mVerifyLoginTime.
            mVerifyLoginTime = value;
        }
    }

    /// <summary>
    /// 设置游戏的时间速度，游戏速度是会根据机器性能不同发生变化，按指定时间秒数计的游戏时间也会不一样，举例1秒钟的游戏时间，真实时间可能是0.8秒，也可能是1.2秒
    /// 当某段游戏需要设置游戏时间速度时可用到
    /// </summary>
    /// <param name="speed">1为正常速度，超过1的值则为加速，小于1的则为减速</param>
    public void SetGameSpeed(float speed) {
        // Accepts 0 through 32 inclusive. 0 stops time-scaled updates, 0.5 halves the speed and 2
        // doubles it. A value outside that range logs an error and leaves Time.timeScale
        // unchanged.
        if (speed > 32 || speed < 0)
        {
            TLog.Error("游戏速度倍率值非法");
            return;
        }
        Time.timeScale = speed;
    }

    public NewGuideBridge GuideBridge
    {
        get
        {
            return this.mNewGuideBridge;
        }
    }

    /// <summary>
    /// Not created here: this stays null until other code assigns it, and the same holds for
    /// Purchaser.
    /// </summary>
    public SDKBridge SDKBridge
    {
        get
        {
            return mSDKBridge;
        }
        set
        {
            mSDKBridge = value;
        }
    }

    public Purchaser Purchaser
    {
        get
        {
            return mPurchaser;
        }
        set
        {
            mPurchaser = value;
        }
    }

    public FriendBridge FriendBridge
    {
        get
        {
            // The component is added on the first read, and every later read returns that same
            // component.
            if (mFriendBridge == null)
            {
                mFriendBridge = gameObject.AddComponent<FriendBridge>();
            }
            return mFriendBridge;
        }
    }

    public ChatUIBridge ChatUIBridge
    {
        get
        {
            if (mChatUIBridge == null)
            {
                mChatUIBridge = gameObject.AddComponent<ChatUIBridge>();
            }
            return mChatUIBridge;
        }
    }

    public NativeBridge NativeBridge
    {
        get
        {
            return mNativeBridge;
        }
    }

    public ADBridge ADBridge
    {
        get
        {
            if (mADBridge == null)
            {
                // Adding the component runs ADBridge.Awake, which registers its push handler, but
                // it does not call Load.
                mADBridge = gameObject.AddComponent<ADBridge>();
            }
            return mADBridge;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Removes the System-category handler with id 19 when this root component is destroyed.
        NetworkApp.Instance.UnRegisterProtocolHandler(ProtocolCategory.System, 19);
    }
}
