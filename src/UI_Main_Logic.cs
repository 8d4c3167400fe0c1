/*
 * Runs the main lobby screen. OpenUI must run first: it finds the UI_Main_View, binds the icon and
 * button handlers, and chains each ring's position tweens; every other method reads that view. The
 * lock states, tips, chat line, mail and message badges, friend badge and questionnaire icon are
 * all set by outside calls. The wheel menu is two rings of chained TweenPositions: Play starts one
 * tween per ring, and each finished tween calls PlayNext1 or PlayNext2 to start the next. When the
 * outer ring has reversed past its first tween, the dial is hidden and the callback stored by
 * HideCircleAni runs once. FixedUpdate polls the next chest time and switches the time chest icon
 * between three states.
 */
using UnityEngine;
using System.Collections;
using MuGame;
using Welrovo.Util;


using WelbeDex.Classes.DataDesc.Serialize;

using WelbeDex.Classes.Net.Protocol;
using Welrovo.DeviceInfo;
using System.Collections.Generic;

public class UI_Main_Logic : BaseUIView
{
    /// <summary>
    /// Set by OpenUI from a component on the same GameObject; every method except OpenUI
    /// dereferences it without a check.
    /// </summary>
    UI_Main_View mView;

    /// <summary>
    /// Callback type for HideCircleAni; it is called with the triggering button's name and a null
    /// listener.
    /// </summary>
    public delegate void VoidDelegate(string str, UIEventListener.VoidDelegate callback);

    private GameObject mOpenActivityTipsEffect = null;

    /// <summary>
    /// Current tween index in the inner (index1) and outer (index2) ring. Play sets them through
    /// StartTweens, and the PlayNext methods step them one at a time. When a chain runs out they
    /// end one past the last tween or at -1.
    /// </summary>
    int index1 = 0;
    int index2 = 0;
    /// <summary>
    /// Direction shared by Play, StartTweens, PlayNext1, PlayNext2 and PlayNextTween.
    /// </summary>
    bool IsForward = false;

    /// <summary>
    /// Sprite names that ShowEmptyMailTips and ShowNewMailTips put on the mail icon.
    /// </summary>
    private string mEmptyMailIcon = "youjian01";
    private string mNewMailIcon = "youjian02";

    /// <summary>
    /// Outline colours for unlocked and locked labels, given as 0–255 components divided by 255
    /// because Unity colours use 0..1; for example 114/255 is about 0.447.
    /// </summary>
    private Color mUnlockEffect = new Color(114f / 255, 73f / 255, 31f / 255);
    private Color mLockEffect = new Color(104f / 255, 104f / 255, 104f / 255);

    /// <summary>
    /// Keeps PlayNext2 from hiding the dial and firing the callback more than once in a run; Play
    /// resets it.
    /// </summary>
    private bool mCallOnce = false;

    /// <summary>
    /// Pending callbacks stored by the two HideCircleAni overloads. Only one runs: AniCallBack1 is
    /// checked first, and each is cleared after it is called.
    /// </summary>
    VoidDelegate AniCallBack1 = null;
    UIEventListener.VoidDelegate AniCallBack2 = null;
    /// <summary>
    /// The button that asked to close the wheel; its name, or the button itself, is passed to the
    /// pending callback.
    /// </summary>
    GameObject TriggerObj = null;

    //时光宝盒
    private UI_Main_LobbyIcon_View mTimeChestView = null;
    /// <summary>
    /// The tweeners under ActivsBtn. OpenUI disables them, and ShowActivs and CloseActivsTween
    /// drive them.
    /// </summary>
    private UITweener[] mActivTweens = null;
    private List<GameApp.LobbyFunction> mFreeFuncList;
    /// <summary>
    /// The last state written by SetTimeChest.
    /// </summary>
    private TimeChestState mChestState;
    //时光宝盒状态
    enum TimeChestState
    {
        /// <summary>
        /// None: no chest time is set; Wait: a countdown is running; CanGet: the chest time has
        /// passed.
        /// </summary>
        None,
        Wait,
        CanGet
    }

    /// <summary>
    /// Binds the lobby handlers and must be called before any other method here. If there is no
    /// UI_Main_View on this GameObject it returns at once, so nothing is bound and mView stays
    /// null.
    /// </summary>
    public void OpenUI(UIEventListener.VoidDelegate mainIconDelegate, UIEventListener.VoidDelegate settingDelegate,
        UIEventListener.VoidDelegate friendDelegate, UIEventListener.VoidDelegate showChatDelegate)
    {
        mView = gameObject.GetComponent<UI_Main_View>();
        if (mView == null)
        {
            return;
        }
        GUIBridge.Instance.ResetFontSize(mView.MainBodyFont, mView.TitleFont);
        // Every icon except Questionnaire shares mainIconDelegate, which tells icons apart by the
        // GameObject it receives. If several icons are of type TimeChest, the last one is kept.
        for (int i = 0; i < mView.Icons.Length; i++)
        {
            if (mView.Icons[i].Type != UI_Main_LobbyIcon_View.IconType.Questionnaire)
                UIEventListener.Get(mView.Icons[i].gameObject).onClick = mainIconDelegate;
            else UIEventListener.Get(mView.Icons[i].gameObject).onClick = _OnClickQuestionDeligate;

            if (mView.Icons[i].Type == UI_Main_LobbyIcon_View.IconType.TimeChest)
                mTimeChestView = mView.Icons[i];
        }

        UIEventListener.Get(mView.Setting).onClick = settingDelegate;

        // The Twitter button is optional in the view, so it is bound only when present.
        if (mView.Twitter != null) UIEventListener.Get(mView.Twitter).onClick = _OnClickTwitterDeligate;

        UIEventListener.Get(mView.Friend).onClick = friendDelegate;
        UIEventListener.Get(mView.Chat).onClick = showChatDelegate;

        mView.QQGroup.SetActive(false);

        // ClickBack and BottomWheel both drive the same two-ring chain through Play, in opposite
        // directions.
        UIEventListener.Get(mView.ClickBack).onClick = PlayRevert;//关闭转盘按钮
        UIEventListener.Get(mView.BottomWheel).onClick = PlayForward;//转动转盘

        //小
        TweenPosition[] tpArray = mView.InSideCircle.GetComponentsInChildren<TweenPosition>(true);
        // InitTween links each ring's tweens end to start and routes their finish events: the
        // inner ring to PlayNext1, the outer ring to PlayNext2.
        InitTween(tpArray, true);
        //大
        TweenPosition[] tpArray1 = mView.OutSideCircle.GetComponentsInChildren<TweenPosition>(true);
        InitTween(tpArray1, false);

        //活动盘
        if (mView.ActivsBtn != null)
        {
            // These tweeners are disabled so they stay still until ShowActivs plays them.
            mActivTweens = mView.ActivsBtn.transform.GetComponentsInChildren<UITweener>();
            for (var i = 0; i < mActivTweens.Length; i++)
            {
                mActivTweens[i].enabled = false;
            }
        }

        // Calls the inherited parameterless OpenUI, after all handlers are bound.
        OpenUI();
    }
    /// <summary>
    /// Wheel scale tween, looked up lazily by OpenDial. While it is null, CloseDial hides the dial
    /// at once instead of animating.
    /// </summary>
    TweenScale mWheelTween = null;
    /// <summary>
    /// Deactivates the screen, calls the base with a fixed delay of 1 whatever delay is passed, and
    /// then clears the handlers OpenUI set on the icons, ClickBack, Setting, Friend and Chat.
    /// </summary>
    public override void ClosedUI(float delay = 0)
    {
        gameObject.SetActive(false);
        base.ClosedUI(1);
        for (int i = 0; i < mView.Icons.Length; i++)
        {
            UIEventListener.Get(mView.Icons[i].gameObject).onClick = null;
        }
        UIEventListener.Get(mView.ClickBack).onClick = null;
        UIEventListener.Get(mView.Setting).onClick = null;
        UIEventListener.Get(mView.Friend).onClick = null;
        UIEventListener.Get(mView.Chat).onClick = null;
    }

    /// <summary>
    /// Maps the unlocked function list onto the lobby icons. BranchActivity, LuckHero and
    /// MutiAdventure are always locked with no tip, and Champions is always unlocked. Every other
    /// icon is unlocked only if its function is in freeFuncList. For example, a list holding
    /// Kitchen but not PVP gives a white Kitchen icon and a black PVP icon with its lock and red
    /// tip shown.
    /// </summary>
    public void UpdateFuncUnlockState(List<GameApp.LobbyFunction> freeFuncList)
    {
        bool isFree = false;
        string tips = string.Empty;

        isFree = false;
        SetFunctionIconState(isFree, UI_Main_LobbyIcon_View.IconType.BranchActivity, tips);

        isFree = freeFuncList.Contains(GameApp.LobbyFunction.Kitchen);
        tips = SetFunctionDes(GameApp.LobbyFunction.Kitchen);
        SetFunctionIconState(isFree, UI_Main_LobbyIcon_View.IconType.Kitchen, tips);

        isFree = freeFuncList.Contains(GameApp.LobbyFunction.DrawCard);
        tips = SetFunctionDes(GameApp.LobbyFunction.DrawCard);
        SetFunctionIconState(isFree, UI_Main_LobbyIcon_View.IconType.DrawCard, tips);

        isFree = freeFuncList.Contains(GameApp.LobbyFunction.EndlessTowar);
        tips = SetFunctionDes(GameApp.LobbyFunction.EndlessTowar);
        SetFunctionIconState(isFree, UI_Main_LobbyIcon_View.IconType.EndlessTowar, tips);

        isFree = freeFuncList.Contains(GameApp.LobbyFunction.PVP);
        tips = SetFunctionDes(GameApp.LobbyFunction.PVP);
        SetFunctionIconState(isFree, UI_Main_LobbyIcon_View.IconType.PVP, tips);

        isFree = freeFuncList.Contains(GameApp.LobbyFunction.Smithy);
        tips = SetFunctionDes(GameApp.LobbyFunction.Smithy);
        SetFunctionIconState(isFree, UI_Main_LobbyIcon_View.IconType.Smithy, tips);

        isFree = true;
        tips = string.Empty;
        SetFunctionIconState(isFree, UI_Main_LobbyIcon_View.IconType.Champions, tips);

        isFree = false;
        tips = string.Empty;
        SetFunctionIconState(isFree, UI_Main_LobbyIcon_View.IconType.LuckHero, tips);

        isFree = freeFuncList.Contains(GameApp.LobbyFunction.Building);
        tips = SetFunctionDes(GameApp.LobbyFunction.Building);
        SetFunctionIconState(isFree, UI_Main_LobbyIcon_View.IconType.Building, tips);

        isFree = false;
        tips = string.Empty;
        SetFunctionIconState(isFree, UI_Main_LobbyIcon_View.IconType.MutiAdventure, tips);

        isFree = freeFuncList.Contains(GameApp.LobbyFunction.Guild);
        tips = SetFunctionDes(GameApp.LobbyFunction.Guild);
        SetFunctionIconState(isFree, UI_Main_LobbyIcon_View.IconType.Guild, tips);
    }

    /// <summary>
    /// 设置功能开关状态
    /// </summary>
    /// <param name="isFree"></param>
    /// <param name="iType"></param>
    /// <param name="tips"></param>
	public void SetFunctionIconState(bool isFree, UI_Main_LobbyIcon_View.IconType iType, string tips)
    {
        for (int i = 0; i < mView.Icons.Length; i++)
        {
            if (mView.Icons[i].Type == iType)
            {
                mView.Icons[i].MainIcon.color = isFree ? Color.white : Color.black;

                mView.Icons[i].Label.effectColor = isFree ? mUnlockEffect : mLockEffect;

                mView.Icons[i].LockIcon.SetActive(!isFree);
                if (mView.Icons[i].TipsLabel != null)
                {
                    mView.Icons[i].TipsLabel.gameObject.SetActive(!isFree);
                    // The tip text is the function description followed by a localised suffix;
                    // when SetFunctionDes found no entry, only the suffix is shown.
                    mView.Icons[i].TipsLabel.text = tips + LTLocalization.Get(920640036);
                }
				if(mView.Icons[i].MainIcon.GetComponent<UIButtonColor>()) mView.Icons[i].MainIcon.GetComponent<UIButtonColor>().enabled=isFree;
            }
        }
    }
    /// <summary>
    /// 获得系统开放描述
    /// </summary>
    /// <param name="freeFunc"></param>
    /// <returns></returns>
    string SetFunctionDes(GameApp.LobbyFunction freeFunc)
    {
        WelbeDex.Classes.DataDesc.Serialize.Heirloom heriloom =
            (WelbeDex.Classes.DataDesc.Serialize.Heirloom)WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy((int)freeFunc);
        if (heriloom != null)
        { 
            return "[ff0000]" + heriloom.Description3 + "[-]";
        }
        return string.Empty;
    }

    public void UpdateLastChatTips(string curChat, UI_GuildChat_Logic.ChatType chatType)
    {
        // An empty message clears the chat label and skips the channel formatting.
        if (curChat == string.Empty)
        {
            mView.ChatLabel.text = curChat;
            return;
        }
        // For chat types other than the three handled below, head stays empty and the label is
        // cleared.
        string head = string.Empty;
        if (chatType == UI_GuildChat_Logic.ChatType.WorldChat)
        {
            // Formatting the template with an empty argument leaves just the channel prefix. A
            // message that already contains it is shown as is, so a prefix is never added twice.
            head = LTLocalization.Get(920560008, head);
            if (curChat.Contains(head))
            {
                head = curChat;
            }
            else
            {
                head = LTLocalization.Get(920560008, GUIBridge.SimplifyChatContent(curChat));
            }
        }
        else if (chatType == UI_GuildChat_Logic.ChatType.GuildChat)
        {
            head = LTLocalization.Get(920560009, head);
            if (curChat.Contains(head))
            {
                head = curChat;
            }
            else
            {
                head = LTLocalization.Get(920560009, GUIBridge.SimplifyChatContent(curChat));
            }
        }
        else if (chatType == UI_GuildChat_Logic.ChatType.CampsiteChat)
        {
            head = LTLocalization.Get(920560011, head);
            if (curChat.Contains(head))
            {
                head = curChat;
            }
            else
            {
                head = LTLocalization.Get(920560011, GUIBridge.SimplifyChatContent(curChat));
            }
        }
        mView.ChatLabel.text = head;
    }

    #region 新消息提示
    /// <summary>
    /// 更新功能图标上消息的状态
    /// </summary>
    /// <param name="isShow"></param>
    /// <param name="iType"></param>
    public void UpdateIconMsgState(bool isShow, UI_Main_LobbyIcon_View.IconType iType)
    {
        bool isActiveRed = false;
        for (int i = 0; i < mView.Icons.Length; i++)
        {
            if (mView.Icons[i].Type == iType)
            {
                mView.Icons[i].NewMsgTips.gameObject.SetActive(isShow);
            }
            if (mView.Icons[i].Type == UI_Main_LobbyIcon_View.IconType.Activity || mView.Icons[i].Type == UI_Main_LobbyIcon_View.IconType.SevenDaySnatch
                || mView.Icons[i].Type == UI_Main_LobbyIcon_View.IconType.StrategyActivity)
            {
                if (mView.Icons[i].NewMsgTips.gameObject.activeSelf)
                {
                    isActiveRed = true;
                }
            }
        }

        for (int i = 0; i < mView.Icons.Length; i++)
        {
            if (mView.Icons[i].Type == UI_Main_LobbyIcon_View.IconType.Activs)
            {
                mView.Icons[i].NewMsgTips.gameObject.SetActive(isActiveRed);
            }
        }

    }

    /// <summary>
    /// 显示多人活动开放提示
    /// </summary>
    public void ShowMultiActivityOpenTips()
    {
        mView.OpenActivityTips.transform.localScale = Vector3.zero;
        mView.OpenActivityTips.SetActive(true);
        Hashtable args = new Hashtable();
        args.Add("scale", Vector3.one);
        args.Add("time", 0.35f);
        args.Add("oncomplete", "AfterShowMultiActivityOpenTips");
        args.Add("oncompletetarget", gameObject);
        iTween.ScaleTo(mView.OpenActivityTips, args);
    }

    /// <summary>
    /// Creates the effect once and keeps it under the tip for later showings. If creation returns
    /// null, the next showing tries again.
    /// </summary>
    void AfterShowMultiActivityOpenTips()
    {
        if (mOpenActivityTipsEffect == null)
        {
            mOpenActivityTipsEffect = GUIBridge.Instance.CreatEffect("Fx_ui_duorenhuodong_open");
            if (mOpenActivityTipsEffect != null)
            {
                mOpenActivityTipsEffect.transform.parent = mView.OpenActivityTips.transform;
                mOpenActivityTipsEffect.transform.localScale = Vector3.one;
                mOpenActivityTipsEffect.transform.localPosition = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// 隐藏多人活动开放提示
    /// </summary>
    public void HideMultiActivityOpenTips()
    {
        mView.OpenActivityTips.SetActive(false);
    }

    /// <summary>
    /// Reads the tip's own active flag, so it is true as soon as ShowMultiActivityOpenTips starts,
    /// even while the scale-in is still running.
    /// </summary>
    public bool isMultiActivityOpenTipsOpen()
    {
        return (mView.OpenActivityTips.activeSelf);
    }

    /// <summary>
    /// 显示有新邮件提示
    /// </summary>
    /// <param name="mailCount">邮件数</param>
    public void ShowNewMailTips(int mailCount)
    {
        for (int i = 0; i < mView.Icons.Length; i++)
        {
            if (mView.Icons[i].Type == UI_Main_LobbyIcon_View.IconType.Mail)
            {
                mView.Icons[i].MainIcon.spriteName = mNewMailIcon;
                mView.Icons[i].NewMsgTips.gameObject.SetActive(true);

                mView.Icons[i].Label.gameObject.SetActive(true);
                mView.Icons[i].Label.text = mailCount + string.Empty;
                break;
            }
        }
    }

    /// <summary>
    /// 显示没有新邮件提示
    /// </summary>
    public void ShowEmptyMailTips()
    {
        // Restores the empty-mail sprite and hides the badge and count on the first Mail icon
        // only.
        for (int i = 0; i < mView.Icons.Length; i++)
        {
            if (mView.Icons[i].Type == UI_Main_LobbyIcon_View.IconType.Mail)
            {
                mView.Icons[i].MainIcon.spriteName = mEmptyMailIcon;
                mView.Icons[i].NewMsgTips.gameObject.SetActive(false);
                mView.Icons[i].Label.gameObject.SetActive(false);
                break;
            }
        }
    }

    #endregion

    #region 好友请求提示

    /// <summary>
    /// Treats the Friend button's first child as its badge. Does nothing before OpenUI or when the
    /// button has no children.
    /// </summary>
    public void SetFriendTips(bool show)
    {
        if (mView != null && mView.Friend != null && mView.Friend.transform.childCount > 0)
        {
            mView.Friend.transform.GetChild(0).gameObject.SetActive(show);
        }
    }

    #endregion

    #region 界面动画

    /// <summary>
    /// 隐藏动画
    /// </summary>
    public void HideAnim()
    {
        // Hides through the inherited HideUI; UiName is optional in the view.
        HideUI(false);
        if (mView.UiName != null)
            mView.UiName.SetActive(false);
    }

    /// <summary>
    /// 显示动画
    /// </summary>
    public void ShowAnim()
    {
        ShowUI(false);

        if (mView.UiName != null) mView.UiName.SetActive(true);
    }

    /// <summary>
    /// 开启彩盘动画
    /// </summary>
    public void OpenDial(GameObject btn)
    {
        mView.CenterParent.SetActive(true);
        CloseActivsTween();
        if (mWheelTween == null)
            mWheelTween = mView.CenterParent.GetComponentInChildren<TweenScale>();
        if (mWheelTween != null)
        {
            mWheelTween.onFinished.Clear();
            mWheelTween.PlayForward();
        }

        // The top bar stays hidden while the dial is open; CloseDial shows it again.
        GUIBridge.Instance.TopController.MyVeiw.HideUI();
    }

    /// <summary>
    /// 关闭彩盘动画
    /// </summary>
    public void CloseDial(GameObject btn)
    {
        // Each call adds another HideDial finish handler; OpenDial clears them.
        if (mWheelTween != null)
        {
            mWheelTween.PlayReverse();
            mWheelTween.AddOnFinished(HideDial);
        }
        else
        {
            // Without a scale tween the dial is hidden at once, and any pending HideCircleAni
            // callback runs straight away.
            mView.CenterParent.SetActive(false);
            ClearTweenDial();
        }

        GUIBridge.Instance.TopController.MyVeiw.ShowUI();
    }

    void HideDial()
    {
        // The dial must be inactive before ClearTweenDial, because ClearTweenDial fires the
        // pending callback only when the dial is hidden.
        mView.CenterParent.SetActive(false);
        ClearTweenDial();
    }

    #region Tweenposition播放

    /// <summary>
    /// 播放动画正向
    /// </summary>
    /// <param name="btn"></param>
    void PlayForward(GameObject btn)
    {
        // CenterParent is activated before Play so that Play's hidden-dial check does not fire a
        // pending callback at the start of opening.
        CloseActivsTween();
        mView.CenterParent.SetActive(true);
        Play(true);

        GUIBridge.Instance.TopController.MyVeiw.HideUI();
    }

    /// <summary>
    /// 播放动画逆向
    /// </summary>
    /// <param name="btn"></param>
    void PlayRevert(GameObject btn)
    {
        // Reverses both rings; the dial is hidden by PlayNext2 once the outer ring has reversed
        // past its first tween.
        Play(false);

        GUIBridge.Instance.TopController.MyVeiw.ShowUI();
    }

    /// <summary>
    /// 给每一项tween添加播放完毕回调
    /// </summary>
    /// <param name="tweens"></param>
    void InitTween(TweenPosition[] tweens, bool isInside)
    {
        // Sets each tween's from to the previous tween's to, so a ring moves as a chain of
        // segments. For example, A ending at 1, B ending at 2 and C ending at 3 become A→1, 1→2,
        // 2→3. A tween with no finish handler gets a delegate added. One that already has a
        // handler has its first entry pointed at this component, by method name.
        if (tweens != null && tweens.Length > 0)
        {
            for (int i = 0; i < tweens.Length; i++)
            {
                if (i > 0)
                    tweens[i].from = tweens[i - 1].to;
                if (tweens[i].onFinished.Count <= 0)
                {
                    if (isInside)
                        EventDelegate.Add(tweens[i].onFinished, PlayNext1);
                    else
                        EventDelegate.Add(tweens[i].onFinished, PlayNext2);
                }
                else
                {
                    tweens[i].onFinished[0].target = this;
                    if (isInside)
                        tweens[i].onFinished[0].methodName = "PlayNext1";
                    else
                        tweens[i].onFinished[0].methodName = "PlayNext2";
                }
            }
        }
    }

    /// <summary>
    /// 点击转盘进入某关卡
    /// 添加检查是否满足开启条件
    /// </summary>
    /// <param name="callBack"></param>
    /// <param name="btn"></param>
    public void HideCircleAni(VoidDelegate callBack, GameObject btn)
    {
        // If JudgeCanOpen allows the button, stores the callback and button and reverses the
        // wheel. The callback runs when the outer ring finishes reversing, or at once if the dial
        // is already hidden. If it is refused, nothing is stored and the wheel does not move.
        if (JudgeCanOpen(btn.name))
        {
            AniCallBack1 = callBack;
            TriggerObj = btn;
            Play(false);
        }
        
    }


    /// <summary>
    /// Same as the overload above, for a listener-style callback. If both kinds are pending,
    /// AniCallBack1 runs and this one stays stored.
    /// </summary>
    public void HideCircleAni(UIEventListener.VoidDelegate callBack, GameObject btn)
    {
        if (JudgeCanOpen(btn.name))
        {
            AniCallBack2 = callBack;
            TriggerObj = btn;
            Play(false);
        }
    }

    /// <summary>
    /// Fires and clears the pending callback, but only when the dial is hidden.
    /// </summary>
    private void ClearTweenDial()
    {
        if (!mView.CenterParent.activeSelf)
        {
            if (AniCallBack1 != null)
            {
                AniCallBack1(TriggerObj.name, null);
                AniCallBack1 = null;
            }
            else if (AniCallBack2 != null)
            {
                AniCallBack2(TriggerObj);
                AniCallBack2 = null;
            }
        }
    }
    /// <summary>
    /// 点击按钮钮时判断是否能开启
    /// </summary>
    /// <param name="objname"></param>
    /// <returns></returns>
    bool JudgeCanOpen(string objname)
    {
        // Maps the button's object name to a lobby function and a message key. The comparison is
        // exact and case-sensitive. Names not listed here are always allowed, while "multiDun" and
        // "Branch" are always refused with the same message.
        GameApp.LobbyFunction lFunc;
        if (objname == "Card")
        {
            lFunc = GameApp.LobbyFunction.DrawCard;
            return IsCanOpenTips(lFunc,928010016);
        }
        else if (objname == "Kitchen")
        {
            lFunc = GameApp.LobbyFunction.Kitchen;
            return IsCanOpenTips(lFunc,928010017);
        }
        else if (objname == "Smithy")
        {
            lFunc = GameApp.LobbyFunction.Smithy;
            return IsCanOpenTips(lFunc,928010018);
        }
        else if (objname == "EndLessTower")
        {
            lFunc = GameApp.LobbyFunction.EndlessTowar;
            return IsCanOpenTips(lFunc,928010019);
        }
        else if (objname == "JJC")
        {
            lFunc = GameApp.LobbyFunction.PVP;
            return IsCanOpenTips(lFunc,928010020);
        }
        else if (objname == "multiDun")
        {
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928010021), null, false);
            return false;
        }
        else if (objname == "Branch")
        {
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928010021), null, false);
            return false;
        }
        else if (objname == "guild")
        {
            lFunc = GameApp.LobbyFunction.Guild;
            return IsCanOpenTips(lFunc,928010023);
        }
        else if (objname == "championship")
        {
            lFunc = GameApp.LobbyFunction.Champions;
            return IsCanOpenTips(lFunc,928010024);
        }
        return true;
    }

    /// <summary>
    /// 判断是否需要提示
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="key"></param>
    /// <returns></returns>
    private static bool IsCanOpenTips(GameApp.LobbyFunction obj,int key)
    {
        // The function counts as open when the player's data holds an heirloom with the function's
        // id. Otherwise a tip is shown: the message template for key is filled with the goods
        // description in red, or with a localised fallback if there is no goods entry.
        Heirloom lHeirloom = (Heirloom)PlayerPrefsBridge.Instance.GetHeirloomById((int)obj);
        if (lHeirloom == null)
        {
            lHeirloom = (Heirloom)WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy((int)obj);
            string func = lHeirloom == null?"[ff0000]" + LTLocalization.Get(928090021):"[ff0000]"+lHeirloom.Description3+"[-]";
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(key, func), null, false);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Starts the chain in each ring at its first tween (forward) or last tween (reverse); later
    /// tweens follow through the finish handlers. It fetches the same child lists InitTween used,
    /// inactive children included, so the indexes match.
    /// </summary>
    void Play(bool isForward)
    {
        mCallOnce = false;
        IsForward = isForward;
        TweenPosition[] tpArray1 = mView.InSideCircle.GetComponentsInChildren<TweenPosition>(true);
        TweenPosition[] tpArray2 = mView.OutSideCircle.GetComponentsInChildren<TweenPosition>(true);

        TweenPosition tp;
        if (tpArray1 != null && tpArray1.Length > 0)
        {
            index1 = StartTweens(tpArray1);
            tp = tpArray1[index1];
            if (IsForward)
                tp.PlayForward();
            else
                tp.PlayReverse();
        }
        if (tpArray2 != null && tpArray2.Length > 0)
        {
            index2 = StartTweens(tpArray2);
            tp = tpArray2[index2];
            if (IsForward)
                tp.PlayForward();
            else
                tp.PlayReverse();
        }

        // If the dial is already hidden, no animation will end the run, so the pending callback is
        // fired here.
        if (!mView.CenterParent.activeSelf)
        {
            if (AniCallBack1 != null)
            {
                AniCallBack1(TriggerObj.name, null);
                AniCallBack1 = null;
            }
            else if (AniCallBack2 != null)
            {
                AniCallBack2(TriggerObj);
                AniCallBack2 = null;
            }
        }
    }

    /// <summary>
    /// Forward: returns 0 and moves every tween object to the first one's position, so the ring
    /// starts stacked. Reverse: returns the last index and moves nothing. An empty or null array
    /// gives 0.
    /// </summary>
    int StartTweens(TweenPosition[] tweens)
    {
        int index = 0;
        if (tweens != null && tweens.Length > 0)
        {
            if (IsForward)
            {
                index = 0;
                TweenPosition first = tweens[index];
                for (int i = 0; i < tweens.Length; i++)
                {
                    tweens[i].transform.localPosition = first.transform.localPosition;
                }
            }
            else
            {
                index = tweens.Length - 1;
            }
        }
        return index;
    }

    /// <summary>
    /// 开启内圈播放
    /// </summary>
    void PlayNext1()
    {
        // Runs each time an inner tween finishes. It steps the index and plays the next tween in
        // the current direction. Once the index passes either end, nothing more is played and the
        // chain stops, though the menu sound still plays on that last call.
        TweenPosition[] tpArray1 = mView.InSideCircle.GetComponentsInChildren<TweenPosition>(true);
        index1 = PlayNextTween(tpArray1, index1);
        if (IsForward && index1 < tpArray1.Length)
            tpArray1[index1].PlayForward();
        else if (!IsForward && index1 >= 0)
            tpArray1[index1].PlayReverse();
        SoundBridge.Instance.PlayAudioClip(SoundBridge.Sound_Ui, "UI_menu", false, 1f);
    }

    /// <summary>
    /// 开启外圈播放
    /// </summary>
    void PlayNext2()
    {
        // Runs each time an outer tween finishes.
        TweenPosition[] tpArray2 = mView.OutSideCircle.GetComponentsInChildren<TweenPosition>(true);
        index2 = PlayNextTween(tpArray2, index2);
        if (IsForward && index2 < tpArray2.Length)
            tpArray2[index2].PlayForward();
        else if (!IsForward && index2 >= 0)
            tpArray2[index2].PlayReverse();
        SoundBridge.Instance.PlayAudioClip(SoundBridge.Sound_Ui, "UI_menu", false, 1f);

        // A reverse run ends here. With four outer tweens, Play starts at index 3; as each
        // finishes the index goes 2, 1, 0, and then -1, which hides the dial and fires the stored
        // callback once.
        if (index2 < 0 && !mCallOnce)
        {
            mCallOnce = true;
            mView.CenterParent.SetActive(false);
            if (AniCallBack1 != null)
            {
                AniCallBack1(TriggerObj.name, null);
                AniCallBack1 = null;
            }
            else if (AniCallBack2 != null)
            {
                AniCallBack2(TriggerObj);
                AniCallBack2 = null;
            }
        }
    }

    //播放下一个Tween
    int PlayNextTween(TweenPosition[] tweens, int index)
    {
        // Moves the index one step and places every later tween object at the new current tween's
        // position, so the remaining items travel together and drop off one by one. For example,
        // going forward with four tweens, index 0 becomes 1 and tweens 2 and 3 are moved to tween
        // 1's position.
        if (IsForward)
        {
            index++;
            for (int i = index; i < tweens.Length - 1; i++)
            {
                if (index < tweens.Length)
                    tweens[i + 1].transform.localPosition = tweens[index].transform.localPosition;
            }
        }
        else
        {
            index--;
            for (int i = index; i < tweens.Length - 1; i++)
            {
                // The guard skips the move once the index reaches -1, at the end of a reverse run.
                if (index >= 0)
                    tweens[i + 1].transform.localPosition = tweens[index].transform.localPosition;
            }
        }
        return index;
    }
    #endregion
    
    /// <summary>
    /// 生命周期函数Destroy
    /// </summary>
    public void OnDestroy()
    {
        // Unity calls this when the component is destroyed; clearing the callbacks means nothing
        // stored by HideCircleAni runs after that.
        mView = null;
        AniCallBack1 = null;
        AniCallBack2 = null;
    }
    /// <summary>
    /// 隐藏调查问卷图标
    /// </summary>
    internal void HideQuestionnaireIcon()
    {
        // Only the first Questionnaire icon is hidden.
        for (int i = 0; i < mView.Icons.Length; i++)
        {
            if (mView.Icons[i].Type == UI_Main_LobbyIcon_View.IconType.Questionnaire)
            {
                mView.Icons[i].gameObject.SetActive(false);
                break;
            }
        }
    }

    /// <summary>
    /// 显示调查问卷图标
    /// </summary>
    internal void ShowQuestionnaireIcon()
    {
        // Only the first Questionnaire icon is shown again.
        for (int i = 0; i < mView.Icons.Length; i++)
        {
            if (mView.Icons[i].Type == UI_Main_LobbyIcon_View.IconType.Questionnaire)
            {
                mView.Icons[i].gameObject.SetActive(true);
                break;
            }
        }
    }
    #endregion


    public void HideAchievementTaskIcon()
    {
        // Only the first AchievementTask icon is hidden.
        for (int i = 0; i < mView.Icons.Length; i++)
        {
            if (mView.Icons[i].Type == UI_Main_LobbyIcon_View.IconType.AchievementTask)
            {
                mView.Icons[i].gameObject.SetActive(false);
                break;
            }
        }
    }


    void _OnClickTwitterDeligate(GameObject go)
    {
        // Opens the configured link and then sends a "ClickURLTwitter" log record to the server.
        Application.OpenURL(GameSetting.Instance.TwitterURL);
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.LogRecord("ClickURLTwitter", string.Empty));
    }

    void _OnClickQuestionDeligate(GameObject go)
    {
        // The page is opened only when a URL is configured, but the "ClickQuestionnaire" log is
        // sent either way.
        var questionURLString = GameSetting.Instance.QuestionURL;
        if (questionURLString != null)
            Application.OpenURL(questionURLString);
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.LogRecord("ClickQuestionnaire", string.Empty));
    }

    void SetTimeChest(TimeChestState state, string timestr)
    {
        // Requires the TimeChest icon found in OpenUI. MainIcon shows in None and Wait and is
        // clickable only in Wait. MainIcon2 shows only in CanGet. The label gets the countdown or
        // status text.
        mChestState = state;
        if (mTimeChestView.MainIcon != null)
        {
            mTimeChestView.MainIcon.gameObject.SetActive(state != TimeChestState.CanGet);
            if (state == TimeChestState.Wait)
                GUIBridge.ActiveBtn(mTimeChestView.MainIcon.gameObject, false, Color.white);
            else
                GUIBridge.DeactiveBtn(mTimeChestView.MainIcon.gameObject, false, Color.white);
        }

        if (mTimeChestView.MainIcon2 != null)
            mTimeChestView.MainIcon2.gameObject.SetActive(state == TimeChestState.CanGet);

        if (mTimeChestView.Label != null)
        {
            mTimeChestView.Label.text = timestr;
        }
    }

    protected void FixedUpdate()
    {
        // Works only on frames whose frame count is a multiple of 3. FixedUpdate follows the
        // physics step, so a frame may run it zero or several times.
        if (Time.frameCount % 3 != 0) return;
        base.Update();
        // Zero or less means no chest time is set. A time later than server time gives a countdown
        // formatted with the MMSS option; otherwise the chest can be collected.
        if (PlayerPrefsBridge.Instance.NextChestTime <= 0)
            SetTimeChest(TimeChestState.None, LTLocalization.Get(920640037));
        else if (PlayerPrefsBridge.Instance.NextChestTime > GameClient.ServerTime)
        {
            string timestr = GUIBridge.ConvertToTimeString(PlayerPrefsBridge.Instance.NextChestTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.MMSS);
            SetTimeChest(TimeChestState.Wait, timestr);
        }
        else
            SetTimeChest(TimeChestState.CanGet, LTLocalization.Get(920160001));
    }

    public void ShowActivs(bool isShow)
    {
        // With no activity tweens it returns before the shown flag is touched.
        if(mActivTweens == null || mActivTweens.Length == 0)return;
        if (mView.ActivsBtn != null && mActivTweens != null)
        {
            // The flag follows the request at once, not when the animation ends.
            mIsActivsShow = isShow;
            if (isShow)
            {
                for (int i = 0; i < mActivTweens.Length; i++)
                {
                    // Clearing removes any CloseActivsTween queued by an earlier hide, so it
                    // cannot deactivate the items now being shown.
                    mActivTweens[i].onFinished.Clear();
                    mActivTweens[i].gameObject.SetActive(true);
                    mActivTweens[i].PlayForward();
                }
            }
            else
            {
                for (int i = 0; i < mActivTweens.Length; i++)
                {
                    mActivTweens[i].PlayReverse();
                    // Each finished reverse calls CloseActivsTween, which deactivates every item,
                    // so the first tween to finish hides them all.
                    mActivTweens[i].AddOnFinished(CloseActivsTween);
                }
            }

        }
    }

    /// <summary>
    /// Deactivates all activity items at once. OpenDial and PlayForward also call it so the items
    /// are hidden before the wheel opens. The flag is reset only when the array holds at least one
    /// tweener.
    /// </summary>
    public void CloseActivsTween()
    {
        if (mActivTweens != null)
        {
            for (int i = 0; i < mActivTweens.Length; i++)
            {
                mActivTweens[i].gameObject.SetActive(false);
                mIsActivsShow = false;
            }
        }
    }

    private bool mIsActivsShow;
    /// <summary>
    /// True from ShowActivs(true) until a hide request or CloseActivsTween.
    /// </summary>
    public bool IsActivsShow
    {
        get { return mIsActivsShow; }
    }

    /// <summary>
    /// Reads from the view, so it needs OpenUI to have run.
    /// </summary>
    public GameObject UIName
    {
        get { return mView.UiName; }
    }
}
