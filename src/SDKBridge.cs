/*
 * Connects the Unity game to two Android Java SDK objects, called through JNI, and to the Adjust
 * library, and sends game and device events to them. StartElmeroSDK takes the current Unity
 * activity, starts JapanSDK (accounts) and CyvaRix (BI events) with AndroidJavaProxy listeners,
 * starts Adjust and registers handlers for INFO protocols 142 and 143. A successful JapanSDK login
 * stores the third-party uid and name and sets State.CanLogin. Update then connects with a
 * VerifyToken request and moves to LoginOK. Token handoff parses "|"-separated strings into server
 * requests, and the S2C handlers update the UI. String getters turn empty or literal "null" values
 * into empty strings.
 */
using System;
using UnityEngine;
using ElvaZoEngine.Utils;
using WelbeDex.Classes.Net;
using com.adjust.sdk;
using WelbeDex.Classes.Net.Protocol;
using System.Collections.Generic;


public class SDKBridge : MonoBehaviour
{
    AndroidJavaObject UnityActivity;

    #region 字段
    /// <summary>
    /// Counts failed login callbacks and is not reset in this class. Every 20th failure shows a
    /// dialog instead of retrying at once.
    /// </summary>
    int mLoginFailedTimes = 0;
    /// <summary>
    /// Counts failed init callbacks. After more than 20, init is no longer retried.
    /// </summary>
    int mInitFailedTimes = 0;
    /// <summary>
    /// Set by a successful login callback or by SetTokenCallBack. Read through ThirdUname.
    /// </summary>
    string mThirdUname = string.Empty;
    /// <summary>
    /// Remains 0 until a login or token callback sets it. CreateAccount and CreateRole send it as
    /// "tid".
    /// </summary>
    int mThirdIdx = 0;
    /// <summary>
    /// Filled by the Adjust Google ad id callback. DeviceId also returns this value.
    /// </summary>
    string mGoogleAdId = string.Empty;
    string mAdjustid = string.Empty;
    string Idfa;

    /// <summary>
    /// appversion through platform are filled only by GetDeviceAttribute. Any key missing from the
    /// attribute string leaves its field empty.
    /// </summary>
    string appversion = string.Empty;
    string sysversion = string.Empty;
    string mac = string.Empty;
    string phone = string.Empty;
    string platform = string.Empty;
    /// <summary>
    /// Overwritten from mGoogleAdId on every DeviceId read.
    /// </summary>
    string deviceId = string.Empty;

    Adjust mAdjust = null;

    /// <summary>
    /// Set only by GetTokenCallBack. Read through Token.
    /// </summary>
    string mToken = string.Empty;
    #endregion

    /// <summary>
    /// Moves None, then CanLogin (login callback), then LoginOK (Update after connecting).
    /// </summary>
    State mLoginState = State.None;
    public State LoginState
    {
        get { return mLoginState; }
        set { mLoginState = value; }
    }
    /// <summary>
    /// Passed to the CyvaRix Init call as its debug flag.
    /// </summary>
    public bool isdebug = true;
    /// <summary>
    /// Added as "channel" to every CyvaRix payload built here.
    /// </summary>
    public string Channel = "googleplay";

    public enum State
    {
        None,                                       //未进行登录操作
        CanLogin,                                   //可以接收并发送客户端优化的协议
        LoginOK,                                    //已经验证了客户端token
    }

    public void Awake()
    {
    }
    /// <summary>
    /// Callback given to Adjust.getGoogleAdId in StartAdjust. It also reads the Adjust adid here.
    /// If that is still empty, the Adjustid getter fetches it again later.
    /// </summary>
    public void OnGetGoogleAdId(string adId)
    {
        this.mGoogleAdId = adId;
        this.mAdjustid = Adjust.getAdid();
        TLog.Trace("初始谷歌ID", "mAdjustid:{0} , Adjust GoogleAdId {1}",mAdjustid, adId);
    }
    #region 启动Rekoo SDK
    /// <summary>
    /// Order matters: UnityActivity must be set before the two SDK starts, because both pass it to
    /// Java init. StartCyvaRix also reads device attributes, which the later login report uses.
    /// </summary>
    public void StartElmeroSDK()
    {
        // Both SDK init calls receive UnityActivity, so it is read from
        // UnityPlayer.currentActivity before them.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        UnityActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        TLog.Trace("Init ElmeroSDK......");
        StartJapanSDK();
        StartCyvaRix(isdebug);
        StartAdjust();
        // Protocols 142 and 143 carry the server replies to the SetToken and ChangAccount requests
        // sent by the token callbacks below.
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.INFO, 142, S2C_SetToken);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.INFO, 143, S2C_ChangAccount);
    }
    #endregion

    #region Adjust

    void StartAdjust()
    {
        // Adjust is looked up on a child object. Without one, Adjust is not started, no Google ad
        // id arrives, and DeviceId stays empty.
        mAdjust = GetComponentInChildren<Adjust>();
        if (mAdjust != null)
        {
            mAdjust.StartAdjust();
            Adjust.getGoogleAdId(OnGetGoogleAdId);
        }
    }

    /// <summary>
    /// Each adevent_ method sends one Adjust event named by a fixed token string and logs it first.
    /// The charge events also attach callback parameters.
    /// </summary>
    public void adevent_GameStart()
    {
        string eventoken = string.Empty;
        eventoken = "ADJUST_EVENT_TOKEN_GAME_START";
        LogListener.Log("adevent_GameStart:eventoken = " + eventoken);
        AdjustEvent adjustevent = new AdjustEvent(eventoken);
        Adjust.trackEvent(adjustevent);
    }

    public void adevent_RegistSuccess()
    {
        string eventoken = string.Empty;
        eventoken = "ADJUST_EVENT_TOKEN_REGIST_SUCCESS";
        LogListener.Log("adevent_RegistSuccess:eventoken = " + eventoken);
        AdjustEvent adjustevent = new AdjustEvent(eventoken);
        Adjust.trackEvent(adjustevent);
    }

    public void adevent_CreateCharacter()
    {
        string eventoken = string.Empty;
        eventoken = "ADJUST_EVENT_TOKEN_CREATE_CHARACTER";
        LogListener.Log("adevent_CreateCharacter:eventoken = " + eventoken);
        AdjustEvent adjustevent = new AdjustEvent(eventoken);
        Adjust.trackEvent(adjustevent);
    }

    public void adevent_CompletedTutorial()
    {
        string eventoken = string.Empty;
        eventoken = "ADJUST_EVENT_TOKEN_COMPLETED_TUTORIAL";
        LogListener.Log("adevent_CompletedTutorial:eventoken = " + eventoken);
        AdjustEvent adjustevent = new AdjustEvent(eventoken);
        Adjust.trackEvent(adjustevent);
    }

    public void adevent_Login()
    {
        string eventoken = string.Empty;
        eventoken = "ADJUST_EVENT_TOKEN_LOGIN";
        LogListener.Log("adevent_Login:eventoken = " + eventoken);
        AdjustEvent adjustevent = new AdjustEvent(eventoken);
        Adjust.trackEvent(adjustevent);
    }

    public void adevent_Logout()
    {
        string eventoken = string.Empty;
        eventoken = "ADJUST_EVENT_TOKEN_LOGOUT";
        LogListener.Log("adevent_Logout:eventoken = " + eventoken);
        AdjustEvent adjustevent = new AdjustEvent(eventoken);
        Adjust.trackEvent(adjustevent);
    }

    public void adevent_OpenCharge(long orderID)
    {
        string eventoken = string.Empty;
        eventoken = "ADJUST_EVENT_TOKEN_OPEN_CHARGE";
        LogListener.Log("adevent_OpenCharge:eventoken = " + eventoken);
        AdjustEvent adjustevent = new AdjustEvent(eventoken);
        // The order id is sent as a string callback parameter.
        adjustevent.addCallbackParameter("orderID", orderID.ToString());
        Adjust.trackEvent(adjustevent);
    }

    public void adevent_TotalCharge(string amount,string orderID)
    {
        string eventoken = string.Empty;
        eventoken = "ADJUST_EVENT_TOKEN_TOTAL_CHARGE";
        LogListener.Log("adevent_TotalCharge:eventoken = " + eventoken);
        AdjustEvent adjustevent = new AdjustEvent(eventoken);
        // Both values are passed through as given, so amount formatting is up to the caller.
        adjustevent.addCallbackParameter("orderID", orderID);
        adjustevent.addCallbackParameter("amount", amount);
        Adjust.trackEvent(adjustevent);
    }

    public void adevent_Charge(string orderID)
    {
        string eventoken = string.Empty;
        eventoken = "ADJUST_EVENT_TOKEN_CHARGE";
        LogListener.Log("adevent_Charge:eventoken = " + eventoken);
        AdjustEvent adjustevent = new AdjustEvent(eventoken);
        adjustevent.addCallbackParameter("orderID", orderID);
        Adjust.trackEvent(adjustevent);
    }
    #endregion

    #region CyvaRix

    /// <summary>
    /// Callback from Java CyvarixBi code!!!!!
    /// </summary>
    private class CyvaRixListener : AndroidJavaProxy
    {
        /// <summary>
        /// Java calls SendBiEventCallBack by name through the interface given to base, so that
        /// method name must match the Java side.
        /// </summary>
        Action<string> callback;
        public CyvaRixListener(Action<string> pcallback) : base("com.cyvarix.zdxbi.SendBiEventCallBack")
        {
            callback = pcallback;
        }
        public void SendBiEventCallBack(string sss)
        {
            if (callback != null)
                callback(sss);
        }
    }

    /// <summary>
    /// Creates the Java BI object only once and initialises it with a listener, the activity and
    /// the debug flag. It then reads device attributes. GetDeviceAttribute has no null check, so it
    /// relies on the object created here.
    /// </summary>
    void StartCyvaRix(bool isdebug)
    {
        if (CyvaRixBiActivity == null)
        {
            CyvaRixBiActivity = new AndroidJavaObject("com.cyvarix.zdxbi.CyvaRixBiActivity");
        }
        CyvaRixListener joylister = new CyvaRixListener(CyvaRixCallback);
        if (CyvaRixBiActivity != null)
            CyvaRixBiActivity.Call("Init", joylister, UnityActivity, isdebug);

        LogListener.Log("joytea启动！");
        GetDeviceAttribute();
    }

    void SendCyvaRixMessgae(string action,Dictionary<string,object> dic)
    {
        // The payload is sent as compact JSON built by AdjustUtils, and Java receives the action
        // name and that JSON string.
        string result = AdjustUtils.GetJsonResponseCompact(dic);
        if (CyvaRixBiActivity != null)
            CyvaRixBiActivity.Call("sendBiEvent", action,result);
    }

    public void SendCyvaRixMessgae(string action)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("channel", Channel);
        SendCyvaRixMessgae(action, dic);
    }
    
    /// <summary>
    /// SendChannelInfo sends member names through ToString as action names, so renaming a member
    /// changes the event name sent.
    /// </summary>
    public enum ActionType
    {
        Launch,                                  //游戏安装包启动游戏时候调用
        InstallStart,                            //安装游戏时候调用
        InstallFinish,                           //安装游戏完成时调用
        LoadStart,                               //加载游戏启动时调用
        LoadFinish,                              //加载游戏完成时调用
        DisplayAccountScene,                     //进入登录界面
        DisplayUserScene                         //进入选人界面
    }

    public void SendChannelInfo(ActionType action)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("channel", Channel);
        SendCyvaRixMessgae(action.ToString(), dic);
    }

    public void CreateAccount(int accid, string createtime)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        // The account type is always "self". tid is 0 if no SDK login has happened yet.
        string acctype = "self";
        int tid = ThirdIdx;
        dic.Add("accid", accid.ToString());
        dic.Add("acctype", acctype);
        dic.Add("tid", tid.ToString());
        dic.Add("createtime", createtime);
        dic.Add("channel", Channel);
        SendCyvaRixMessgae("CreateAccount", dic);
    }

    public void CreateRole(int role_id, int accid, int serverid,string createtime)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        int tid = ThirdIdx;
        dic.Add("role_id", role_id.ToString());
        dic.Add("accid", accid.ToString());
        dic.Add("serverid", serverid.ToString());
        dic.Add("tid", tid.ToString());
        dic.Add("createtime", createtime);
        dic.Add("channel", Channel);
        SendCyvaRixMessgae("CreateRole", dic);
    }

    public void Login(int role_id, string role_name,string occupation,int gender,int vip_level,int exp,int coin,int friends_num)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        // A null role name becomes empty; the other string arguments are added as given.
        if (role_name == null)
        {
            role_name = string.Empty;
        }
        dic.Add("role_id", role_id.ToString());
        dic.Add("role_name", role_name);
        dic.Add("occupation", occupation);
        dic.Add("gender", gender.ToString());
        dic.Add("vip_level", vip_level.ToString());
        dic.Add("exp", exp.ToString());
        dic.Add("coin", coin.ToString());
        dic.Add("friends_num", friends_num.ToString());
        dic.Add("channel", Channel);
        SendCyvaRixMessgae("Login", dic);
    }

    public void DisplayMainScene(int role_id,string scenename)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("role_id", role_id.ToString());
        dic.Add("scenename", scenename);
        dic.Add("channel", Channel);
        SendCyvaRixMessgae("DisplayMainScene", dic);
    }

    public void UserGuide(int role_id,bool isfinish)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        string action = string.Empty;
        // Example: isfinish false sends "StartUserGuide", and true sends "EndUserGuide".
        if (!isfinish)
            action = "StartUserGuide";
        else
            action = "EndUserGuide";
        dic.Add("role_id", role_id.ToString());
        dic.Add("channel", Channel);
        SendCyvaRixMessgae(action, dic);
    }

    public void LevelUp(int role_id,int level,int exp,int coin)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("role_id", role_id.ToString());
        dic.Add("level", level.ToString());
        dic.Add("exp", exp.ToString());
        dic.Add("coin", coin.ToString());
        dic.Add("channel", Channel);
        SendCyvaRixMessgae("LevelUp", dic);
    }

    public void GetItem(int role_id,int itemid,string itemname)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("role_id", role_id.ToString());
        dic.Add("itemid", itemid.ToString());
        dic.Add("itemname", itemname);
        dic.Add("channel", Channel);
        SendCyvaRixMessgae("GetItem", dic);
    }

    /// <summary>
    /// Parses the attribute string from Java into a key/value dictionary. Example:
    /// "{appversion=1.2, mac=ab}" has its braces and spaces removed, becoming
    /// "appversion=1.2,mac=ab", and is then split on "," and "=". Spaces inside values are removed
    /// too. A part with no "=" is skipped. "k=a=b" keeps only "a". A repeated key makes
    /// Dictionary.Add throw.
    /// </summary>
    void GetDeviceAttribute()
    {
        string result = CyvaRixBiActivity.Call<string>("GetAttribute");
        Dictionary<string, string> dic = new Dictionary<string, string>();
        result = result.Replace("{", string.Empty);
        result = result.Replace("}", string.Empty);
        result = result.Replace(" ", string.Empty);
        string[] msg = result.Split(',');
        for (int i = 0; i < msg.Length; ++i)
        {
            string[] record = msg[i].Split('=');
            if (record.Length > 1)
            {
                dic.Add(record[0], record[1]);
            }
        }

        if (dic.ContainsKey("appversion"))
        {
            appversion = dic["appversion"];
        }

        if (dic.ContainsKey("sysversion"))
        {
            sysversion = dic["sysversion"];
        }

        if (dic.ContainsKey("mac"))
        {
            mac = dic["mac"];
        }

        if (dic.ContainsKey("phone"))
        {
            phone = dic["phone"];
        }

        if (dic.ContainsKey("platform"))
        {
            platform = dic["platform"];
        }
    }

    void CyvaRixCallback(string sss)
    {
        LogListener.Log("JoyTea回调:" + sss);
    }

    /// <summary>
    /// Unity calls this on pause and resume, and it forwards each change to the BI object.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (CyvaRixBiActivity != null)
        {
            if (pause)
            {
                CyvaRixBiActivity.Call("onPauseBi");
            }
            else
            {
                CyvaRixBiActivity.Call("onResumeBi");
            }
        }
    }
    #endregion

    #region JNI
    /// <summary>
    /// Both objects stay null until StartElmeroSDK creates them. Public calls check for null before
    /// using them.
    /// </summary>
    AndroidJavaObject CyvaRixBiActivity;
    AndroidJavaObject JapanSDKActivity;

    #region JapanSDK
    /// <summary>
    /// Maps the four Java interface methods (log, init, login, logout) onto C# delegates. The
    /// method names must match the Java interface.
    /// </summary>
    private class JapanSDKListener : AndroidJavaProxy
    {
        Action<string> logcallback;
        Action<bool> initcallback;
        Action<bool> logincallback;
        Action<bool> logoutcallback;

        public JapanSDKListener(Action<string> lcallback ,Action <bool> icallback, Action<bool> l_incallback ,Action<bool> l_outcallback) : base("com.cyvarix.japansdk.EnventCallBack")
        {
            logcallback = lcallback;
            initcallback = icallback;
            logincallback = l_incallback;
            logoutcallback = l_outcallback;
        }

        public void LogCallBack(string info)
        {
            if (logcallback != null)
                logcallback(info);
        }

        public void InitCallBack(bool sucess)
        {
            if (initcallback != null)
                initcallback(sucess);
        }

        public void LoginCallBack(bool sucess)
        {
            if (logincallback != null)
                logincallback(sucess);
        }

        public void LogoutCallBack(bool sucess)
        {
            if (logoutcallback != null)
                logoutcallback(sucess);
        }
    }

    /// <summary>
    /// On a retry, the existing Java object is reused, and a new listener is created and passed to
    /// init.
    /// </summary>
    void StartJapanSDK()
    {
        if (JapanSDKActivity == null)
        {
            JapanSDKActivity = new AndroidJavaObject("com.cyvarix.japansdk.MainActivity");
        }
        JapanSDKListener joylister = new JapanSDKListener(JapanSDKCallback, JapanInitCallBack,JapanLoginCallBack, JapanLogoutCallBack);
        if (JapanSDKActivity != null)
            JapanSDKActivity.Call("init", UnityActivity, joylister);
    }

    /// <summary>
    /// Only requests the login. The result arrives later through JapanLoginCallBack.
    /// </summary>
    public void JapanSDKLogin()
    {
        if (JapanSDKActivity != null)
            JapanSDKActivity.Call("login");
        else
            TLog.Trace("SDK 没有初始化");
    }

    public void JapanSDKLogout()
    {
        if (JapanSDKActivity != null)
            JapanSDKActivity.Call("logout");
    }

    void JapanSDKCallback(string sss)
    {
        LogListener.Log("JapanSDK回调:" + sss);
    }


    /// <summary>
    /// A successful init does nothing more here. Failures 1 to 20 each call StartJapanSDK again.
    /// The 21st logs an error and stops retrying.
    /// </summary>
    void JapanInitCallBack(bool sucess)
    {
        if (sucess)
        {
        }
        else
        {
            mInitFailedTimes++;
            if (mInitFailedTimes > 20)
            {
                LogListener.LogError("无法启动JapanSDK!请退出游戏重试！");
                return;
            }
            StartJapanSDK();
        }
    }

    void JapanLoginCallBack(bool sucess)
    {
        if (sucess)
        {
            // Uid and name are read from Java after success. The uid string is parsed to an int,
            // so it must be numeric.
            string struid = JapanSDKActivity.Call<String>("GetUid");
            string stunname = JapanSDKActivity.Call<String>("GetUname");
            int thirdid = int.Parse(struid);
            this.mThirdIdx = thirdid;
            this.mThirdUname = stunname;
            // The network connect is not made here. Update sees CanLogin on a later frame and does
            // it.
            mLoginState = State.CanLogin;
            TLog.Trace("获取SDK uid = {0} uname = {1}", thirdid, stunname);
        }
        else
        {
            mLoginFailedTimes++;
            // Failures 1 to 19 retry at once. Failure 20, and then 40, 60 and so on, hide the
            // waiting bar and show a warning whose button retries through
            // OnLoginConfirmedDelegate.
            if (mLoginFailedTimes % 20 == 0)
            {
                GUIBridge.Instance.HideWaitingBar();
                GUIBridge.Instance.ShowWarningTips(LTLocalization.Get(920020031), LTLocalization.Get(920020032), LTLocalization.Get(920020008), OnLoginConfirmedDelegate);
            }
            else
                JapanSDKLogin();
        }
    }
    /// <summary>
    /// Asks Java for the token and turns the message collider on with 120. S2C_SetToken turns it
    /// off again.
    /// </summary>
    public void OnGetToken()
    {
        if (JapanSDKActivity != null)
        {
            JapanSDKActivity.Call("GetToken");
        }
        GUIBridge.Instance.SetMsgColliderState(true,120);
    }
    /// <summary>
    /// Expects "token|uname|thirdid". For example, "t1|user|42" stores t1 as mToken and sends
    /// SetToken with the third id still as the string "42". Otherwise a system tip is shown.
    /// </summary>
    void GetTokenCallBack(string msg)
    {
        ElvaZoEngine.Utils.TLog.Trace("GetTokenCallBack", "msg received");
        string[] results = msg.Split('|');
        if (results.Length > 1)
        {
            string token = results[0];
            string uname = results[1];
            string thirdid = results[2];
            mToken = token;

            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.SetToken(token, uname, thirdid));
        }
        else
        {
            GUIBridge.Instance.ShowSystemTips(Vector3.zero,LTLocalization.Get(920030025));
        }
    }

    /// <summary>
    /// Server reply to SetToken: turns the collider off and gives GUIBridge the Token getter value,
    /// which is the mToken stored above.
    /// </summary>
    private void S2C_SetToken(System.IO.BinaryReader ios)
    {
        NetPacket.SetToken receiveMsg = ProtocolBridge.Instance.SetToken(ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2f);
        GUIBridge.Instance.SetTokenId(this.Token);
        GUIBridge.Instance.ShowSystemTips(Vector3.zero,LTLocalization.Get(920030043));
    }

    /// <summary>
    /// Passes a token to Java SetToken and turns the message collider on with 120. S2C_ChangAccount
    /// turns it off.
    /// </summary>
    public void OnChangeAccount(string token)
    {
        TLog.Trace("OnSetToken","token received");
        if (JapanSDKActivity != null)
        {
            JapanSDKActivity.Call("SetToken",token);
        }
        GUIBridge.Instance.SetMsgColliderState(true, 120f);
    }

    /// <summary>
    /// Expects "token|playeridx|thirdidx". For example, "t1\n|7|42" gives token "t1", playidx 7 and
    /// thirdidx 42. The user name is then read from Java, not from the message.
    /// </summary>
    void SetTokenCallBack(string msg)
    {
        TLog.Trace("SetTokenCallBack", "msg received");
        string[] results = msg.Split('|');
        if (results.Length > 1)
        {
            string token = results[0].Replace("\n", string.Empty);
            int playidx = int.Parse(results[1]);
            int thirdidx = int.Parse(results[2]);
            mThirdIdx = thirdidx;

            string uname = JapanSDKActivity.Call<String>("GetUname");
            mThirdUname = uname;
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ChangAccount(token, playidx, thirdidx, uname));
        }
        else
        {
            GUIBridge.Instance.ShowSystemTips(Vector3.zero,LTLocalization.Get(920030026));
        }
    }

    /// <summary>
    /// After the account change, the token UI is closed and the client reconnects with VerifyToken
    /// using the PlayerIdx and Token from PlayerPrefsBridge, not mToken.
    /// </summary>
    private void S2C_ChangAccount(System.IO.BinaryReader ios)
    {
        NetPacket.ChangAccount receiveMsg = ProtocolBridge.Instance.ChangAccount(ios);
        GUIBridge.Instance.SetMsgColliderState(false,2f);
        GUIBridge.Instance.CloseTokenTipsUI(null);
        GUIBridge.Instance.ShowSystemTips(Vector3.zero,LTLocalization.Get(920030042));
        NetworkApp.Instance.Connect(ProtocolBridge.Instance.VerifyToken(PlayerPrefsBridge.Instance.PlayerIdx, PlayerPrefsBridge.Instance.Token));
        
    }

    /// <summary>
    /// The warning dialog button restarts login. The failure counter is not cleared, so the next
    /// dialog comes after 20 more failures.
    /// </summary>
    void OnLoginConfirmedDelegate(GameObject btn)
    {
        JapanSDKLogin();
    }

    /// <summary>
    /// Only a successful SDK logout sends the Logout protocol to the server.
    /// </summary>
    void JapanLogoutCallBack(bool sucess)
    {
        if (sucess)
        {
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.Logout());
        }
    }

    /// <summary>
    /// Polls each frame. The connect happens only while in CanLogin and once PlayerPrefsBridge
    /// exists. Switching to LoginOK stops it from repeating.
    /// </summary>
    void Update()
    {
        if (mLoginState == State.CanLogin)
        {
            if (PlayerPrefsBridge.Instance != null)
            {
                NetworkApp.Instance.Connect(ProtocolBridge.Instance.VerifyToken(PlayerPrefsBridge.Instance.PlayerIdx, PlayerPrefsBridge.Instance.Token));
                GUIBridge.Instance.HideWaitingBar();
                mLoginState = State.LoginOK;
            }
        }
    }

    public void C2S_LoginPlatform()
    {
        // Sends nothing while the Adjust id is empty, and does not retry here. Reading Adjustid
        // may fetch it again.
        if (!string.IsNullOrEmpty(Adjustid))
        {
            int thirdid = this.ThirdIdx;     //int par 32位一定要设置为int类型
            string thirduname = this.ThirdUname;
            string platf = this.Platform;
            string osversion = this.Sysversion;
            // uidfv and idfa both come from DeviceId, which is the Google ad id. deviceid is the
            // Adjust id.
            string uidfv = this.DeviceId;
            string idfa = this.DeviceId;
            string deviceid = this.Adjustid;
            string macaddress = this.Mac;
            string telephone = this.Phone;
            string channel = this.Channel;
            Debug.Log(thirdid + "|" + thirduname + "|" + platf + "|" + osversion + "|" + uidfv + "|" + idfa + "|" + deviceid + "|" + channel + "|" + macaddress + "|" + telephone);
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.LoginPlatform(thirdid, thirduname, platf, osversion, uidfv, idfa, deviceid, channel, macaddress, telephone));
        }
    }

    public void RestartApp()
    {
        if (JapanSDKActivity != null)
        {
            JapanSDKActivity.Call("RestartApp");
        }
    }

    /// <summary>
    /// The getters from here on treat a literal "null" string the same as an empty one and return
    /// string.Empty for both.
    /// </summary>
    public string ThirdUname
    {
        get 
        {
            if (!string.IsNullOrEmpty(this.mThirdUname) && mThirdUname != "null")
                return this.mThirdUname; 
            return string.Empty;
        }
    }

    public int ThirdIdx
    {
        get { return this.mThirdIdx; }
    }

    public string Token
    {
        get 
        {
            if (!string.IsNullOrEmpty(this.mToken) && mToken != "null")
                return this.mToken;
            return string.Empty;
        }
    }

    public string GoogleAdId
    {
        get 
        {
            if (!string.IsNullOrEmpty(this.mGoogleAdId) && mGoogleAdId !="null")
                return this.mGoogleAdId;
            return string.Empty;
        }
    }

    public string Adjustid
    {
        get
        {
            // Fetches the adid again on each read while it is empty, and logs every attempt.
            if (string.IsNullOrEmpty(this.mAdjustid))
            {
                this.mAdjustid = Adjust.getAdid();
                LogListener.Log("重新获取Adjustid = " + this.mAdjustid);
            }
            if (!string.IsNullOrEmpty(this.mAdjustid) && mAdjustid != "null")
                return this.mAdjustid;
            return string.Empty;
        }
        set 
        {
            this.mAdjustid = value;
            LogListener.Log("Adjust初始化成功，获取Adjustid = " + this.mAdjustid);
        }
    }

    public string Appversion
    {
        get
        {
            if (!string.IsNullOrEmpty(this.appversion) && appversion != "null")
                return this.appversion;
            return string.Empty;
        }
    }

    public string Sysversion
    {
        get
        {
            if (!string.IsNullOrEmpty(sysversion) && sysversion !="null")
                return this.sysversion;
            return string.Empty;
        }
    }

    public string Mac
    {
        get
        {
            if (!string.IsNullOrEmpty(this.mac) && mac != "null")
                return this.mac;
            return string.Empty;
        }
    }

    public string Phone
    {
        get
        {
            if (!string.IsNullOrEmpty(this.phone) && phone != "null")
                return this.phone;
            return string.Empty;
        }
    }

    public string Platform
    {
        get
        {
            if (!string.IsNullOrEmpty(this.platform) && platform != "null")
                return this.platform;
            return string.Empty;
        }
    }

    public string DeviceId
    {
        get 
        {
            // Always mirrors mGoogleAdId, so DeviceId is empty until the Adjust callback has
            // delivered it.
            deviceId = this.mGoogleAdId;
            if (!string.IsNullOrEmpty(this.deviceId) && deviceId !="null")
                return this.deviceId;
            return string.Empty;
        }
    }

    public void CopyToClipboard(string str)
    {
        if (JapanSDKActivity != null)
        {
            JapanSDKActivity.Call("CopyTextToClipboard", str);
        }
    }
    #endregion
    #endregion
}
