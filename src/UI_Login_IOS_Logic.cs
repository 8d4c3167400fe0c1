/*
 * Runs an iOS variant of the login window. OpenUI caches the UI_Login_View on the same GameObject,
 * binds the enter-game and contact buttons, and shows the enter-game button only when validated;
 * the account input box is hidden in both cases. S2C_OnLogin parses a login reply and switches the
 * view to the same enter-game state. The enter-game handler unbinds itself, so the button responds
 * once per OpenUI.
 */
#region StartUp
using System.IO;
using TCom;
using Framework;
using System.Security.Cryptography;
using Framework.ExpressionParse;
using Framework.LogicExpression;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.Net.Protocol.NetPacket;
using WelbeDex.Classes.Net.Protocol.ServPacket;
using com.u2d;
using WelbeDex.Game.MessageCenter;
using UnityEngine;
#endregion

public class UI_Login_IOS_Logic : BaseUIView
{

    /// <summary>
    /// Assigned in OpenUI; every other member dereferences it, so OpenUI must run first.
    /// </summary>
    private UI_Login_View mLoginView;

    public void OpenUI(bool validated, UIEventListener.VoidDelegate intitleDelegate)
    {
        mLoginView = gameObject.GetComponent<UI_Login_View>();

        UIEventListener.Get(mLoginView.EnterGameObject).onClick = _OnEnterGameDelegate;
        UIEventListener.Get(mLoginView.ContactGMBtn).onClick = _OnContactGMBtnClickDelegate;

        // Only EnterGameObject depends on validated; both branches log at error level and hide
        // LoginInputBox.
        if (validated)
        {
            LogListener.LogError("验证成功");
            mLoginView.EnterGameObject.SetActive(true);
            mLoginView.LoginInputBox.SetActive(false);
        }
        else
        {
            LogListener.LogError("验证失败");
            mLoginView.EnterGameObject.SetActive(false);
            mLoginView.LoginInputBox.SetActive(false);
        }
        mLoginView.ContactGMBtn.SetActive(true);
        base.OpenUI();
    }

    #region 登陆协议

    public override void ClosedUI(float delay = 0)
    {
        gameObject.SetActive(false);
        base.ClosedUI();
    }

    #region 网络协议处理
    //登陆成功返回消息
    /// <summary>
    /// 玩家登陆游戏
    /// </summary>
    /// <param name="ios"></param>
    private void S2C_OnLogin(BinaryReader ios)
    {
        GUIBridge.Instance.HideWaitingBar();

        //获取登陆返回信息
        Login login = ProtocolBridge.Instance.Login(ios);
        // Reading the reply consumes it from ios before the view switches to the enter-game state.
        LogListener.LogError("S2C_OnLogin has been called");

        mLoginView.EnterGameObject.SetActive(true);
        mLoginView.LoginInputBox.SetActive(false);
    }
    #endregion
    #region 按钮处理

    private void _OnEnterGameDelegate(GameObject btn)
	{
		// Clearing onClick makes later clicks do nothing until OpenUI binds the handler again.
		UIEventListener.Get(btn).onClick=null;
	}

    private void _OnContactGMBtnClickDelegate(GameObject go)
    {
        LogListener.Log("_OnContactGMBtnClickDelegate has been called");
    }
    #endregion

    #endregion

    public override string ToString()
    {
		UnityEngine.Debug.Log ("ddddddddddddddddddd");
        return string.Format("[UI_Login_IOS_Logic] ver:{0}", "1.0");
    }
}
