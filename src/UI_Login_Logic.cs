/*
 * Drives the main login window. OpenUI registers handlers for Login protocol codes 7 and 4, binds
 * the view's buttons and restores saved credentials. Username and Password read whichever panel is
 * visible, so panel visibility decides which fields a request uses. A login sends a request, and
 * S2C_OnLogin stores the token, saves the credentials and calls the caller's delegate.
 * Registration goes through the legal-treaty view before _SendRunMessage sends it; SC_RegistUser
 * then copies the fields and logs in. Update slides the visible panel up while the on-screen
 * keyboard is shown.
 */
using System.Collections;
using System.Text;
using System.IO;
using TCom;
using Framework;
using System;
using System.Security.Cryptography;
using Framework.ExpressionParse;
using Framework.LogicExpression;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.Net.Protocol.NetPacket;
using WelbeDex.Classes.Net.Protocol.ServPacket;
using com.u2d;
using WelbeDex.Game.MessageCenter;
using UnityEngine;

/// <summary>
/// 登陆窗口逻辑
/// </summary>
public class UI_Login_Logic : BaseUIView
{
    private UI_Login_View mLoginView;

    private ArrayList<GameObject> mNotices;

    private float mSpaceHeight;
    private float mTitleHalfHeight;
    /// <summary>
    /// Bottom position is read from LoginInputBox at OpenUI and the top position lies 400 units
    /// above it; both LoginInputBox and RegistePanel are tweened between these two points.
    /// </summary>
    private Vector3 mLoginInputBoxBottomPos;
    private Vector3 mLoginInputBoxTopPos;
    /// <summary>
    /// Tracks whether the panel is raised, so Update starts a tween only when keyboard visibility
    /// changes, not on every frame.
    /// </summary>
    private bool mIsTOP;

    /// <summary>
    /// Deadline set 20000 ahead of TUtils.CurrentTimeMillis when a login is sent, reset to 0 when
    /// the login reply arrives.
    /// </summary>
    private long mWaitLoginTime;
    /// <summary>
    /// Set by _OnPressSwitchServerBtn: true while the hidden button is held; the time is zeroed on
    /// each press change.
    /// </summary>
    private bool mPressSwitchServerState;
    private float mPressSwitchServerTime;

    /// <summary>
    /// Created on first need in _OnShowLegal and reused afterwards.
    /// </summary>
    private UI_LegalTreaty_Logic mLegalTreatyView;

    /// <summary>
    /// Called after a login reply and on enter-game clicks; may be null, as when SetDispTitle
    /// reopens the window.
    /// </summary>
    private UIEventListener.VoidDelegate mOnLoginDelegate;

    public void OpenUI(UIEventListener.VoidDelegate onLoginDelegate, bool validated = false, UIEventListener.VoidDelegate intitleDelegate = null)
    {
        base.OpenUI();
        this.mOnLoginDelegate = onLoginDelegate;

        mLoginView = gameObject.GetComponent<UI_Login_View>();

        //注册登陆消息
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Login, (short)7, new ServPacketHander(SC_RegistUser));

        // Code 7 above routes the registration reply to SC_RegistUser; code 4 routes the login
        // reply to S2C_OnLogin.
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Login, (short)4, new ServPacketHander(S2C_OnLogin));

        UIEventListener.Get(mLoginView.LoginBtnListener).onClick = _OnLoginDelegate;
        UIEventListener.Get(mLoginView.EnSureRegestBtn).onClick = _OnRegisterDelegate;
        UIEventListener.Get(mLoginView.ServerSwitchHiddenBtn).onPress = _OnPressSwitchServerBtn;
        UIEventListener.Get(mLoginView.SwitchTestServerBtn).onClick = _OnSelectServerDelegate;
        UIEventListener.Get(mLoginView.SwitchOfficialServerBtn).onClick = _OnSelectServerDelegate;
        UIEventListener.Get(mLoginView.RandomNameBtnListener).onClick = _RandomNameDelegate;
        UIEventListener.Get(mLoginView.RegestBtnListener).onClick = _OnClickRegister;
        // LegalBtnListener and ChangeAccount may be absent from the view, so they are bound only
        // when present.
        if (mLoginView.LegalBtnListener != null)
        { UIEventListener.Get(mLoginView.LegalBtnListener).onClick = _OnShowLegal; }
        UIEventListener.Get(mLoginView.BackBtn).onClick = _OnClickBack;
        // The caller's delegate is bound as given; passing null clears the button's click handler.
        UIEventListener.Get(mLoginView.IntitleBtnListener).onClick = intitleDelegate;
        UIEventListener.Get(mLoginView.ContactGMBtn).onClick = _ContactGM;
        if (mLoginView.ChangeAccount != null)
        { UIEventListener.Get(mLoginView.ChangeAccount).onClick = _ChangeAccount; }

        // GetInt yields 0 when "Debug" was never saved, so the test-server tip is hidden by
        // default; any value other than 0 or 1 leaves the tip as it was.
        int mode = PlayerPrefs.GetInt("Debug");
        if (mode == 1)
        { mLoginView.TestServerModeTips.SetActive(true); }
        else if (mode == 0)
        { mLoginView.TestServerModeTips.SetActive(false); }

        mPressSwitchServerState = false;
        mPressSwitchServerTime = 0.0F;

        mLoginInputBoxBottomPos = mLoginView.LoginInputBox.transform.localPosition;
        // Example: a bottom position of (0,-100,0) gives a top position of (0,300,0).
        mLoginInputBoxTopPos = mLoginInputBoxBottomPos + Vector3.up * 400F;
        mIsTOP = false;

        // 账号密码输入框默认提示文字
        mLoginView.AccountInput.defaultText = (LTLocalization.Get(920020012));
        mLoginView.PasswordInput.defaultText = (LTLocalization.Get(920020013));
        mLoginView.RegestAccountInput.defaultText = (LTLocalization.Get(920020012));
        mLoginView.RegestPasswordInput.defaultText = (LTLocalization.Get(920020013));
        // 昵称输入框的默认提示文字
        mLoginView.DispTitleInput.defaultText = LTLocalization.Get(920020015);



        UIEventListener.Get(mLoginView.EnterGameObject).onClick = _OnEnterGameDelegate;
        // Restores the pair saved by S2C_OnLogin; GetString yields an empty string when no pair
        // was saved.
        mLoginView.AccountInput.value = PlayerPrefs.GetString("Username");
        mLoginView.PasswordInput.value = PlayerPrefs.GetString("Password");


        // Validated, or an SDK bridge being present, shows the enter-game button; only the SDK
        // case also sends "ShowStartGame" to the bridge. Otherwise the account input box is shown.
        if (validated)
        {
            mLoginView.EnterGameObject.SetActive(true);
            mLoginView.LoginInputBox.SetActive(false);
        }
        else if (AppBridge.Instance.SDKBridge != null)
        {
            mLoginView.EnterGameObject.SetActive(true);
            mLoginView.LoginInputBox.SetActive(false);
            AppBridge.Instance.SDKBridge.SendCyvaRixMessgae("ShowStartGame");
        }
        else
        {
            mLoginView.EnterGameObject.SetActive(false);
            mLoginView.LoginInputBox.SetActive(true);
        }

        mLoginView.ContactGMBtn.SetActive(true);
    }

    /// <summary>
    /// Reopens the window with no login delegate, then switches to the nickname panel.
    /// </summary>
    public void SetDispTitle(UIEventListener.VoidDelegate intitleDelegate)
    {
        OpenUI(null, false, intitleDelegate);
        ShowIntitleUI();
    }

    protected override void Update()
    {
        base.Update();
        // 输入框上移/下移
        if (TouchScreenKeyboard.visible && mIsTOP == false)
        {
            MoveToTop();
            mIsTOP = true;
        }
        else if (TouchScreenKeyboard.visible == false && mIsTOP == true)
        {
            MoveToBottom();
            mIsTOP = false;
        }

    }

    #region 登陆协议

    /// <summary>
    /// Closes the treaty view first and passes 1 to the base regardless of delay. Only five click
    /// handlers are cleared; the other handlers stay bound until OpenUI binds them again.
    /// </summary>
    public override void ClosedUI(float delay = 0)
    {
        if (mLegalTreatyView != null)
        {
            mLegalTreatyView.CloseUI();
        }
        gameObject.SetActive(false);
        base.ClosedUI(1);
        UIEventListener.Get(mLoginView.LoginBtnListener).onClick = null;
        UIEventListener.Get(mLoginView.IntitleBtnListener).onClick = null;
        UIEventListener.Get(mLoginView.RandomNameBtnListener).onClick = null;
        UIEventListener.Get(mLoginView.EnSureRegestBtn).onClick = null;
        UIEventListener.Get(mLoginView.RegestBtnListener).onClick = null;
    }

    #region 网络协议处理

    //登陆成功返回消息
    /// <summary>
    /// 玩家登陆游戏
    /// </summary>
    /// <param name="ios"></param>
    public void S2C_OnLogin(BinaryReader ios)
    {
        // Clears the login deadline and the waiting and warning UI before the reply is parsed.
        mWaitLoginTime = 0;
        GUIBridge.Instance.HideWaitingBar();
        GUIBridge.Instance._OnCloseWarningTipsDelegate(null);
        //获取登陆返回信息
        Login login = ProtocolBridge.Instance.Login(ios);
        PlayerPrefsBridge.Instance.Token = login.S_Token;

        // Turns off the message collider state that _OnLoginDelegate turned on.
        GUIBridge.Instance.SetMsgColliderState(false, 2);

        // Read from whichever panel is active now; after SC_RegistUser the login box is active, so
        // the copied registration values are saved.
        PlayerPrefs.SetString("Username", Username);
        PlayerPrefs.SetString("Password", Password);

        if (mOnLoginDelegate != null)
        {
            mOnLoginDelegate.Invoke(null);
        }
    }

    #endregion

    #region 按钮处理

    public void _OnLoginDelegate(GameObject btn)
    {
        // Checks run in order: both fields present, then the account characters, then the password
        // characters. Each failure shows its own tip and returns without sending.
        if (string.IsNullOrEmpty(Username) || string.IsNullOrEmpty(Password))
        {
            GUIBridge.Instance.ShowSystemTips(Vector3.up * 200, LTLocalization.Get(920020023), null, true);
            return;
        }

        if (!CheckInputValid(Username))
        {
            GUIBridge.Instance.ShowSystemTips(Vector3.up * 200, LTLocalization.Get(920020025), null, true);
            return;
        }
        if (!CheckInputValid(Password))
        {
            GUIBridge.Instance.ShowSystemTips(Vector3.up * 200, LTLocalization.Get(920020026), null, true);
            return;
        }


        // Example: with CurrentTimeMillis at 1,000,000 the deadline becomes 1,020,000.
        mWaitLoginTime = TUtils.CurrentTimeMillis + 20000;
        //发送登陆协议
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.Login(Username, Password, NetworkApp.Instance.Ip));
        GUIBridge.Instance.SetMsgColliderState(true, 20);

    }

    private void _OnLoginTimeoutDelegate(GameObject btn)
    {
        GUIBridge.Instance._OnCloseWarningTipsDelegate(null);
    }

    private void _OnRegisterDelegate(GameObject btn)
    {
        
        // Uses the same checks as login, but success opens the legal treaty instead of sending;
        // the registration is sent only from the treaty's confirm callback.
        if (string.IsNullOrEmpty(Username) || string.IsNullOrEmpty(Password))
        {
            GUIBridge.Instance.ShowSystemTips(Vector3.up * 200, LTLocalization.Get(920020023), null, true);
            return;
        }

        if (!CheckInputValid(Username))
        {
			GUIBridge.Instance.ShowSystemTips(Vector3.up * 200, LTLocalization.Get(920020025), null, true);
            return;
        }
        if (!CheckInputValid(Password))
        {
			GUIBridge.Instance.ShowSystemTips(Vector3.up * 200, LTLocalization.Get(920020026), null, true);
            return;
        }

        _OnShowLegal(btn);
    }

    private void _SendRunMessage(GameObject btn)
    {
        // Sends the current Username and Password with the fixed arguments "Elmero" and 0.
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.RegistUser(Username, Password, "Elmero", 0));
        GUIBridge.Instance.SetMsgColliderState(true, 2);
    }

    private void _OnClickLegalClose( GameObject btn )
    {
        // Reverses _OnShowLegal: hides the treaty view and shows the login window again.
        mLegalTreatyView.gameObject.SetActive(false);
        gameObject.SetActive(true);
    }
    
    private void _OnShowLegal( GameObject btn )
    {
        // True for any caller other than the legal button, such as the register path. That case
        // shows the treaty with a confirm that sends registration; from the legal button the
        // treaty shows with no callbacks.
        bool showOne = mLoginView.LegalBtnListener != btn;

        // The treaty GameObject is opened once, given a new logic component and hidden. If
        // OpenUISync returns null, nothing opens and the login window stays visible.
        if (mLegalTreatyView == null)
        {
			GameObject treatyGameObject = GUIBridge.Instance.OpenUISync(GUIBridge.UI_LegalTreaty, GUIBridge.UI_Root);
			if (treatyGameObject != null)
			{
				mLegalTreatyView = treatyGameObject.AddComponent<UI_LegalTreaty_Logic>();
                mLegalTreatyView.gameObject.SetActive(false);
                if (mLoginView.LegalBtnName != null)
                {
                    mLoginView.LegalBtnName.text = (mLegalTreatyView.GetBtnName(0));
                }
			}
        }
        if ( mLegalTreatyView != null )
        {
            gameObject.SetActive(false);
            mLegalTreatyView.OpenUI(_OnClickLegalClose, _OnClickLegalClose);
            if (showOne)
            { mLegalTreatyView.SetOneLegal(0, true, _SendRunMessage, _OnClickLegalClose); }
            else mLegalTreatyView.SetOneLegal(0, false, null, null);
        }

       
    }


    private void _OnRegisterPlayerDelegate( GameObject btn )
	{
        // An empty nickname shows a tip; any other value is sent as the display title.
        if (string.IsNullOrEmpty(mLoginView.DispTitleInput.value))
        { GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920020024) + string.Empty, null, false); }
        else
        {
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.SetDispTitle(mLoginView.DispTitleInput.value));

            GUIBridge.Instance.SetMsgColliderState(true, 2);
        }
    }

    private void _OnEnterGameDelegate( GameObject btn )
	{
		if(mOnLoginDelegate!=null)
		{
			mOnLoginDelegate(null);
		}

	}


    /// <summary>
    /// Pressing sets the state to true and releasing sets it to false; each change restarts the
    /// hold time at zero.
    /// </summary>
    private void _OnPressSwitchServerBtn(GameObject btn, Boolean pressState)
    {
        if (pressState == true)
        {
            mPressSwitchServerState = true;
        }
        else
        {
            mPressSwitchServerState = false;
        }
		mPressSwitchServerTime = 0.0F;
    }

    public void ShowSwitchServerTips()
    {
        mLoginView.SwitchServerTips.SetActive(true);
        // Scales the tip from zero to full size over 0.2 seconds with no delay.
        GUIBridge.Instance.UIAnimScale(mLoginView.SwitchServerTips, Vector3.zero, Vector3.one, 0.0f, 0.2f, iTween.EaseType.easeOutCubic);
    }

    private void _OnSelectServerDelegate(GameObject btn)
    {
        // Buttons are matched by GameObject name, so the two buttons need distinct names; a button
        // matching neither one only hides the tip.
        if (btn.name == mLoginView.SwitchTestServerBtn.name)
        {
            PlayerPrefs.SetInt("Debug", 1);
            mLoginView.TestServerModeTips.SetActive(true);
        }
        else if (btn.name == mLoginView.SwitchOfficialServerBtn.name)
        {
            PlayerPrefs.SetInt("Debug", 0);
            mLoginView.TestServerModeTips.SetActive(false);
        }
        mLoginView.SwitchServerTips.SetActive(false);

    }


    #region LoginInput
    public string Username
    {
        get
        {
            // When the login box is hidden (registration, nickname or enter-game state), the
            // registration field is read. A missing input yields an empty string, which login and
            // register reject.
            if ( mLoginView.LoginInputBox.activeSelf )
            {
                return mLoginView.AccountInput != null ? mLoginView.AccountInput.value : string.Empty;
            }
            else
            {
                return mLoginView.RegestAccountInput != null ? mLoginView.RegestAccountInput.value : string.Empty;
            }          
        }
    }

    /// <summary>
    /// Chooses its field the same way as Username, so both values always come from the same panel.
    /// </summary>
    public string Password
    {
        get
        {
			if ( mLoginView.LoginInputBox.activeSelf )
            {
                return mLoginView.PasswordInput != null ? mLoginView.PasswordInput.value : string.Empty;
            }
            else
            {
                return mLoginView.RegestPasswordInput != null ? mLoginView.RegestPasswordInput.value : string.Empty;
            }  
        }
    }
    #endregion

    /// <summary>
    /// Tweens whichever panel is visible to the raised position in local space over 0.3 seconds.
    /// </summary>
    public void MoveToTop()
    {
        Hashtable targetAtt = new Hashtable();
        targetAtt.Add("position", mLoginInputBoxTopPos);
        targetAtt.Add("islocal", true);
        targetAtt.Add("time", 0.3F);
        targetAtt.Add("easetype", iTween.EaseType.easeOutBack);

        if (mLoginView.LoginInputBox.activeSelf)
        {
            iTween.MoveTo(mLoginView.LoginInputBox, targetAtt);
        }
        else
        {
            iTween.MoveTo(mLoginView.RegistePanel, targetAtt);
        }
    }

    /// <summary>
    /// Mirrors MoveToTop, returning the visible panel to the captured bottom position.
    /// </summary>
    public void MoveToBottom()
    {
        Hashtable targetAtt = new Hashtable();
        targetAtt.Add("position", mLoginInputBoxBottomPos);
        targetAtt.Add("islocal", true);
        targetAtt.Add("time", 0.3F);
        targetAtt.Add("easetype", iTween.EaseType.easeOutBack);

        if (mLoginView.LoginInputBox.activeSelf)
        {
            iTween.MoveTo(mLoginView.LoginInputBox, targetAtt);
        }
        else
        {
            iTween.MoveTo(mLoginView.RegistePanel, targetAtt);
        }
    }

    private void _OnClickAutoLoadBtn(GameObject obj)
    {
        // Toggles the check sprite between shown and hidden.
        if (mLoginView.CheckSprite.activeSelf)
        {
            mLoginView.CheckSprite.SetActive(false);
        }
        else
        {
            mLoginView.CheckSprite.SetActive(true);
        }
    }

    private void _OnClickRegister(GameObject btn)
    {
        mLoginView.SetNameWnd.SetActive(false);
        mLoginView.LoginInputBox.SetActive(false);
        mLoginView.RegistePanel.SetActive(true);
    }

    public void BcakToLoginPanel( bool isMsgBack = true )
    {
        // Runs while the login box may still be hidden, so Username and Password return the
        // registration fields and copy them into the login fields. If the login box is already
        // active, the assignment changes nothing.
        if(isMsgBack)
        {
            mLoginView.AccountInput.value = Username;
            mLoginView.PasswordInput.value = Password;
        }
        mLoginView.SetNameWnd.SetActive(false);
        mLoginView.LoginInputBox.SetActive(true);
        mLoginView.RegistePanel.SetActive(false);
    }

    private void _OnClickBack(GameObject obj)
    {
        // Gives the same visibility as BcakToLoginPanel(false) without copying any fields.
        mLoginView.SetNameWnd.SetActive(false);
        mLoginView.LoginInputBox.SetActive(true);
        mLoginView.RegistePanel.SetActive(false);
    }

    public void _RandomNameDelegate(GameObject btn)
    {
        mLoginView.DispTitleInput.value = ConfigDatabase.Instance.GetRandomName;
    }

    private void SC_RegistUser(BinaryReader ios)
    {
        RegistUser rege = ProtocolBridge.Instance.RegistUser(ios);

        // The login box must be active before _OnLoginDelegate runs, so that Username and Password
        // read the login fields just filled from the registration fields.
        mLoginView.AccountInput.value = mLoginView.RegestAccountInput.value;
        mLoginView.PasswordInput.value = mLoginView.RegestPasswordInput.value;
        mLoginView.SetNameWnd.SetActive(false);
        mLoginView.LoginInputBox.SetActive(true);
        mLoginView.RegistePanel.SetActive(false);
        _OnLoginDelegate(null);


    }

    // 校验输入的帐号是否合法
    public bool CheckInputValid(string str)
    {
        bool ret = true;
        if (string.IsNullOrEmpty(str))
        {
            return false;
        }

        char c = ' ';
        for (int i = 0; i < str.Length; ++i)
        {
            c = str[i];
            if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9'))
            {
                continue;
            }
            else
            {
                ret = false;
                break;
            }
        }

        return ret;
    }

    public void ShowIntitleUI()
    {
        // Hides the whole parent of ContactGMBtn, so any siblings under that parent are hidden
        // too.
        mLoginView.SetNameWnd.SetActive(true);
        mLoginView.EnterGameObject.SetActive(false);
        mLoginView.LoginInputBox.SetActive(false);
        mLoginView.ContactGMBtn.transform.parent.gameObject.SetActive(false);
    }

    public string GetUserName()
    {
        // Returns the nickname field, not the account name.
        return mLoginView.DispTitleInput.value;
    }

    private void _ContactGM(GameObject btn)
    {
        AppBridge.Instance.SendEmail();
    }

    private void _ChangeAccount( GameObject btn )
    {
        GUIBridge.Instance.OpenTokenTipsUI(false, null);
    }
    #endregion

    #endregion
}
