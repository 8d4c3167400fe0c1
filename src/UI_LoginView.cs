/*
 * Drives the login screen by switching which GameObject is active: the login box, the registration
 * panel, the character-name window or the enter-game tip. OpenUI must run first. It binds the
 * caller's button delegates, fills in saved credentials, and records the login box's resting and
 * raised local positions. Update then raises the active panel while the on-screen keyboard is
 * visible and lowers it when the keyboard hides. Update also times a held press on a hidden button
 * and reveals the server-switch tips after three seconds. The Username and Password getters read
 * whichever form is showing, so they return the registration inputs whenever the login box is
 * inactive.
 */
using UnityEngine;
using static WelbeDex.Classes.DataDesc.Serialize.RandomName;
using System.Collections;

public class UI_LoginView : BaseUIView
{
    public GameObject LoginInputBox;
    public GameObject SetNameWnd;
    public GameObject RegistePanel;

    public GameObject CheckSprite;
    public UIInput AccountInput;
    public UIInput PasswordInput;
    public UIInput DispTitleInput;
    public UIInput RegestAccountInput;
    public UIInput RegestPasswordInput;
    public UILabel Versions;

    public UILabel EnterGameTip;

    public GameObject LoginBtnListener;
    public GameObject IntitleBtnListener;
    public GameObject RandomNameBtnListener;
    public GameObject RegestBtnListener;
    public GameObject AutoLoadBtn;
    public GameObject EnSureRegestBtn;
    public GameObject BackBtn;

    public GameObject ServerSwitchHiddenBtn;
    public GameObject TestServerModeTips;
    public GameObject SwitchServerTips;
    public GameObject SwitchOfficialServerBtn;
    public GameObject SwitchTestServerBtn;

    private ArrayList<GameObject> mNotices;        //公告

    private float mSpaceHeight;
    private float mTitleHalfHeight;
    private Vector3 mLoginInputBoxBottomPos;
    private Vector3 mLoginInputBoxTopPos;
    /// <summary>
    /// True while the active panel sits at the raised position. Update compares it with keyboard
    /// visibility, so each move starts once per show or hide rather than every frame.
    /// </summary>
    private bool mIsTOP;

    /// <summary>
    /// Set while the hidden server-switch button is held. Update adds frame time to
    /// mPressSwitchServerTime only while this is true.
    /// </summary>
    private bool mPressSwitchServerState = false;
    private float mPressSwitchServerTime = 0.0f;

    #region 初始化数据
    protected override void Update()
    {
        if (TouchScreenKeyboard.visible && !mIsTOP)
        {
            MoveToTop();
            mIsTOP = true;
        }
        else if (!TouchScreenKeyboard.visible && mIsTOP)
        {
            MoveToBottom();
            mIsTOP = false;
        }

        // The hold fires on the first frame where the summed deltaTime reaches 3.0. Clearing the
        // flag makes the tips open once per press instead of on every later frame.
        if (mPressSwitchServerState)
        {
            mPressSwitchServerTime += Time.deltaTime;
            if (mPressSwitchServerTime >= 3f)
            {
                mPressSwitchServerState = false;
                ShowSwitchServerTips();
            }
        }
    }

    public void OpenUI(string userName, string pwd, float gameVer, int buildVer,
                       UIEventListener.VoidDelegate loginDelegate, UIEventListener.VoidDelegate intitleDelegate, UIEventListener.VoidDelegate regestDelegate, UIEventListener.VoidDelegate switchServerDelegate)
    {
        UIEventListener.Get(LoginBtnListener).onClick = loginDelegate;
        UIEventListener.Get(IntitleBtnListener).onClick = intitleDelegate;
        UIEventListener.Get(EnSureRegestBtn).onClick = regestDelegate;
        // Only this button uses onPress, so both press-down and release reach
        // _OnPressSwitchServerBtn, which lets Update time the hold.
        UIEventListener.Get(ServerSwitchHiddenBtn).onPress = _OnPressSwitchServerBtn;
        // Both server buttons share one delegate, and the caller tells them apart by the
        // GameObject it receives.
        UIEventListener.Get(SwitchTestServerBtn).onClick = switchServerDelegate;
        UIEventListener.Get(SwitchOfficialServerBtn).onClick = switchServerDelegate;

        UIEventListener.Get(RandomNameBtnListener).onClick = _RandomNameDelegate;
        UIEventListener.Get(RegestBtnListener).onClick = _OnClickRegister;
        if (BackBtn != null) { UIEventListener.Get(BackBtn).onClick = _OnClickBack; }
        if (AutoLoadBtn != null) { UIEventListener.Get(AutoLoadBtn).onClick = _OnClickAutoLoadBtn; }
        // A null name or password leaves the input's current text untouched, while an empty string
        // clears it.
        if (userName != null) { AccountInput.value = userName; }
        if (pwd != null) { PasswordInput.value = pwd; }

        // 根据 "Debug" 的值来判断是否是在测试服模式打开游戏的 0正式 1测试
        int mode = PlayerPrefs.GetInt("Debug");
        // PlayerPrefs.GetInt returns 0 for a missing key, so the test-server tip is hidden by
        // default. A stored value other than 0 or 1 leaves the tip in whatever state it already
        // had.
        if (mode == 1)
        {
            TestServerModeTips.SetActive(true);
        }
        else if (mode == 0)
        {
            TestServerModeTips.SetActive(false);
        }

        // The bottom position is taken from LoginInputBox's own local position, and it is later applied to
        // LoginInputBox or RegistePanel as a local position. The top position is the bottom raised
        // by 400 units on y.
        mLoginInputBoxBottomPos = LoginInputBox.transform.localPosition;
        mLoginInputBoxTopPos = mLoginInputBoxBottomPos + Vector3.up * 400f;
        // Reset to match the bottom position just recorded. If it stayed true, Update would not
        // raise the panel while a keyboard was already showing.
        mIsTOP = false;

        mPressSwitchServerState = false;
        mPressSwitchServerTime = 0.0f;

        base.OpenUI();
    }

    public override void ClosedUI(float delay = 0f)
    {
        // The view is deactivated before base.ClosedUI, which always gets a 1-second delay
        // whatever value the caller passes.
        gameObject.SetActive(false);
        base.ClosedUI(1f);
        // Only these five click handlers are cleared. The back, auto-login and server-switch
        // handlers stay bound until the next OpenUI overwrites them.
        UIEventListener.Get(LoginBtnListener).onClick     = null;
        UIEventListener.Get(IntitleBtnListener).onClick   = null;
        UIEventListener.Get(RandomNameBtnListener).onClick = null;
        UIEventListener.Get(EnSureRegestBtn).onClick      = null;
        UIEventListener.Get(RegestBtnListener).onClick    = null;
    }

    public void ShowIntitleUI()
    {
        // Only the login box is hidden here; the registration panel keeps whatever state it had.
        SetNameWnd.SetActive(true);
        LoginInputBox.SetActive(false);
    }

    /// <summary>
    /// 显示进入游戏按钮
    /// </summary>
    public void ShowEnterGameTips(UIEventListener.VoidDelegate enterGame)
    {
        // Assigns the caller's handler to the tip label and hides every input panel, leaving only
        // the tip to tap.
        UIEventListener.Get(EnterGameTip.gameObject).onClick = enterGame;
        EnterGameTip.gameObject.SetActive(true);
        LoginInputBox.SetActive(false);
        SetNameWnd.SetActive(false);
        RegistePanel.SetActive(false);
    }

    /// <summary>
    /// 关闭进入游戏的按钮
    /// </summary>
    public void ClosedEnterGameTips()
    {
        EnterGameTip.gameObject.SetActive(false);
        // Hides the tip and all three panels, so nothing from the login flow stays visible.
        LoginInputBox.SetActive(false);
        SetNameWnd.SetActive(false);
        RegistePanel.SetActive(false);
    }

    public void _RandomNameDelegate(GameObject btn)
    {
        // Random.Range with int bounds excludes the upper bound, so the value runs from 0 to
        // GetLength() - 1 and is passed to GetRandomNameCopy as isGender.
        int isGender = Random.Range(0, RandomNameFetcher.GetLength());
        DispTitleInput.value = RandomNameFetcher.GetRandomNameCopy(isGender);
    }

    /// <summary>
    /// 注册账号
    /// </summary>
    /// <param name="btn"></param>
    private void _OnClickRegister(GameObject btn)
    {
        SetNameWnd.SetActive(false);
        LoginInputBox.SetActive(false);
        RegistePanel.SetActive(true);
    }

    /// <summary>
    /// 再回到了登陆界面
    /// </summary>
    /// <param name="isMsgBack">If set to <c>true</c> is login back.</param>
    public void BcakToLoginPanel(bool isMsgBack = true)
    {
        // Username and Password are read before the panels are toggled. While the registration
        // panel is still showing, they return the registration inputs, and those values are copied
        // into the login fields. When the login box is already active, this just rewrites its own
        // values.
        if (isMsgBack)
        {
            AccountInput.value = Username;
            PasswordInput.value = Password;
        }
        SetNameWnd.SetActive(false);
        LoginInputBox.SetActive(true);
        RegistePanel.SetActive(false);
    }

    /// <summary>
    /// 回退
    /// </summary>
    /// <param name="obj"></param>
    private void _OnClickBack(GameObject obj)
    {
        SetNameWnd.SetActive(false);
        LoginInputBox.SetActive(true);
        RegistePanel.SetActive(false);
    }

    private void _OnClickAutoLoadBtn(GameObject obj)
    {
        // CheckSprite's active state is the auto-login setting itself, and IsAutoLogin reads it
        // back, so no separate flag is kept.
        if (CheckSprite.activeSelf == true)
        {
            CheckSprite.SetActive(false);
        }
        else
        {
            CheckSprite.SetActive(true);
        }
    }

    private void _OnPressSwitchServerBtn(GameObject btn, bool pressState)
    {
        if (pressState)
        {
            mPressSwitchServerState = true;
        }
        else
        {
            mPressSwitchServerState = false;
        }

        // The timer restarts on both press and release. A hold released before 3 seconds never
        // reaches the threshold, and each new press counts from zero.
        mPressSwitchServerTime = 0.0f;
    }

    public void ShowSwitchServerTips()
    {
        SwitchServerTips.SetActive(true);
        GUIBridge.Instance.UIAnimScale(SwitchServerTips, Vector3.zero, Vector3.one, 0.0f, 0.2f, iTween.EaseType.easeOutCubic);
    }
    #endregion

    #region 外部接口
    public bool IsAutoLogin
    {
        get
        {
            return CheckSprite.activeSelf;
        }
    }
    /// <summary>
    /// 玩家账号
    /// </summary>
    /// <value>The username.</value>
    public string Username
    {
        get
        {
            // The login box's active state decides the source: login inputs when it is active,
            // otherwise the registration inputs. This includes the case where the name window or
            // enter-game tip is showing instead. An unassigned input yields an empty string rather
            // than null.
            if(LoginInputBox.activeSelf ==true)
            {
                return AccountInput == null ? string.Empty : AccountInput.value;
            }
            else
            {
                return RegestAccountInput == null ? string.Empty : RegestAccountInput.value;
            }
        }
    }

    /// <summary>
    /// 账号密码
    /// </summary>
    /// <value>The password.</value>
    public string Password
    {
        get
        {
            if(LoginInputBox.activeSelf ==true)
            {
                return PasswordInput == null ? string.Empty : PasswordInput.value;
            }
            else
            {
                return RegestPasswordInput == null ? string.Empty : RegestPasswordInput.value;
            }
        }
    }

    /// <summary>
    /// 角色名字
    /// </summary>
    /// <value>The disp title.</value>
    public string DispTitle
    {
        get
        {
            // Returns the name typed in the name window or filled in by _RandomNameDelegate, or
            // empty when the input is unassigned.
            return DispTitleInput == null ? string.Empty : DispTitleInput.value;
        }
    }

    /// <summary>
    /// 将位置Y轴偏移
    /// </summary>
    public void MoveToBottom()
    {
        // Tweens back to the resting local position captured in OpenUI over 0.3 s with
        // easeOutBack, which overshoots slightly before settling.
        Hashtable args = new Hashtable();
        args.Add("position", mLoginInputBoxBottomPos);
        args.Add("islocal", true);
        args.Add("time", 0.3f);
        args.Add("easetype", iTween.EaseType.easeOutBack);

        // Whichever of the login box or the registration panel is active gets moved. Both use the
        // positions measured from the login box, so the registration panel is placed at the login
        // box's coordinates.
        if(LoginInputBox.activeSelf ==true)
        {
            iTween.MoveTo(LoginInputBox, args);
        }
        else
        {
            iTween.MoveTo(RegistePanel, args);
        }
    }

    public void MoveToTop()
    {
        // Same tween as MoveToBottom, but towards the position 400 units higher. Update calls it
        // when the on-screen keyboard appears.
        Hashtable args = new Hashtable();
        args.Add("position", mLoginInputBoxTopPos);
        args.Add("islocal", true);
        args.Add("time", 0.3f);
        args.Add("easetype", iTween.EaseType.easeOutBack);

        if(LoginInputBox.activeSelf ==true)
        {
            iTween.MoveTo(LoginInputBox, args);
        }
        else
        {
            iTween.MoveTo(RegistePanel, args);
        }
    }
    #endregion
}
