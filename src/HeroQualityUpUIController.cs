/*
 * Runs the hero star-up flow in three steps: start an upgrade task, pay to shorten its remaining
 * time, and claim the result. Each step sends a client message, and one of three server handlers
 * registered in Awake receives the reply. Pending tasks are UP_HERO notifications from
 * PlayerPrefsBridge, matched to a hero when the first HeroPos entry equals the hero's IndexOfHero
 * position. Almost every path reads the training controller stored by InIt, so InIt must run
 * first. Replies refresh the on-hook manager UI when it is active, otherwise the hero training
 * page.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Proto.Remote;
using WelbeDex.Classes.Utils;

public class HeroQualityUpUIController : MonoBehaviour
{
    private GameApp mGameApp;
    /// <summary>
    /// Set by OpenHeroQualityUp; while it is set and its UI is active, replies refresh and reopen
    /// it instead of the training page.
    /// </summary>
    private OnHookUIController mOnHookUIController;
    private HeroTrainingUIController mHeroTrainingUIController;
    /// <summary>
    /// Closing paths skip it when null, and _OpenExpeditionUI and CloseHeroQualityUp set it to null
    /// after closing it.
    /// </summary>
    public UI_HeroQualityUp_InfoPage_Logic mHeroQualityUpView;
    /// <summary>
    /// A new component is added for each result page opened after a claim reply.
    /// </summary>
    public UI_HeroQualityUp_ResultPage_Logic mHeroQualityUpResultPage;
    // C2S发送效果阶段参数
    private int UpHeroBotIdx = 0;
    /// <summary>
    /// Hero position taken from the widget in OnShortenUpHeroCD and read back in
    /// C2S_ShortenUpHeroCD, so only one shorten request is tracked at a time.
    /// </summary>
    private int upHeroPos = 0;
    void Awake()
    {
        // The handlers dereference fields that InIt sets, so requests should only be sent after
        // InIt has run.
        NetworkApp.Instance.RegisterProtocolHandler(default(ProtocolCategory), (short)11, S2C_UpgradeHeroQuality);
        NetworkApp.Instance.RegisterProtocolHandler(default(ProtocolCategory), (short)12, S2C_ShortenUpHeroCD);
        NetworkApp.Instance.RegisterProtocolHandler(default(ProtocolCategory), (short)13, S2C_ReceiveUpHeroBot);
    }
    public void InIt(GameApp app, HeroTrainingUIController heroTrainingUIController)
    {
        mGameApp = app;
        mHeroTrainingUIController = heroTrainingUIController;
        // The same view object the training controller holds, so closing it here affects that
        // controller's page as well.
        mHeroQualityUpView = heroTrainingUIController.mHeroQualityUpView;
    }
    public void OpenHeroQualityUp(OnHookUIController obj)
    {
        mOnHookUIController = obj;
    }
    public void OnUpgradeHeroQuality(GameObject btn)
    {
        // 判断是否已经开始了升星间谍任务
        bool heroIsUp = false;
        // Looks for a pending task on the selected hero by comparing its position with HeroPos[0].
        int heroPos = PlayerPrefsBridge.Instance.IndexOfHero(mHeroTrainingUIController.mRecruitHero.Current.Idx);
        List<Notification> upHeroBotList = PlayerPrefsBridge.Instance.GetNotificationList(Notification.NType.UP_HERO);
        UpHeroBotting downInfo = null;
        for (int i = 0; i < upHeroBotList.Count; i++)
        {
            downInfo = upHeroBotList[i] as UpHeroBotting;
            if (downInfo.HeroPos[0] == heroPos)
            {
                heroIsUp = true;
                break;
            }
        }
        // Closes the warning tips dialog in both branches below.
        GUIBridge.Instance._OnCloseWarningTipsDelegate(null);
        if (heroIsUp)
        {
            // An existing task only logs; no request is sent.
            LogListener.LogError("正在升星中，在升星界面做正升星表现");
        }
        else
        {
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.UpgradeHeroQuality(heroPos));
            // Each S2C handler turns this collider state off again when its reply arrives.
            GUIBridge.Instance.SetMsgColliderState(true, 2f);
        }
    }
    private void S2C_UpgradeHeroQuality(BinaryReader ios)
    {
        // The packet is read first, so the stream is consumed even when this component is gone.
        NetPacket.UpgradeHeroQuality info = ProtocolBridge.Instance.UpgradeHeroQuality(ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2f);
        // Unity's overloaded equality makes a destroyed component compare equal to null, so a late
        // reply stops here, after the collider has been released.
        if (this == null) return;
        int pos = PlayerPrefsBridge.Instance.IndexOfHero(mHeroTrainingUIController.mRecruitHero.Current.Idx);
        Hero curHero = PlayerPrefsBridge.Instance.GetHeroByPos(pos);
        if (mHeroTrainingUIController != null && mHeroTrainingUIController.HeroQualityUpView != null)
        {
            // downInfo stays null when the hero has no task, and UpdatePage receives that null.
            List<Notification> upHeroBotList = PlayerPrefsBridge.Instance.GetNotificationList(Notification.NType.UP_HERO);
            UpHeroBotting downInfo = null;
            for (int i = 0; i < upHeroBotList.Count; i++)
            {
                if ((upHeroBotList[i] as UpHeroBotting).HeroPos[0] == pos)
                {
                    downInfo = upHeroBotList[i] as UpHeroBotting;
                    break;
                }
            }
            // Hands the page OnUpgradeTimeOver and OnShortenUpHeroCD as button callbacks, so the
            // claim and shorten flows start from this page.
            mHeroTrainingUIController.HeroQualityUpView.UpdatePage(curHero, downInfo, new UIEventListener.VoidDelegate(OnUpgradeTimeOver), new UIEventListener.VoidDelegate(OnShortenUpHeroCD));
            GUIBridge.Instance._OnCloseWarningTipsDelegate(null);
        }
        // Runs even without a training page, so player info refreshes after every upgrade reply.
        GUIBridge.Instance.TopController.UpdatePlayerInfo();
    }
    /// <summary>
    /// Button-shaped overload used as the result page's close callback while the on-hook UI is
    /// active; it reopens the quality-up task tab.
    /// </summary>
    private void _OpenExpeditionUI(GameObject btn)
    {
        _OpenExpeditionUI(UI_OnHookManager_Logic.StayType.QualityUpTask);
    }
    private void _OpenExpeditionUI(UI_OnHookManager_Logic.StayType openType)
    {
        // An active on-hook UI is reused and switched to the given tab; otherwise GameApp opens
        // the hook manager on that tab.
        if (mOnHookUIController != null && mOnHookUIController.IsUIActive)
        {
            mOnHookUIController.ShowOnHookUI();
            mOnHookUIController.RefeshOnHookUI(openType);
        }
        else
        {
            mGameApp.OpenHookManagerByType(openType);
        }
        if (mHeroQualityUpView != null)
        {
            mHeroQualityUpView.CloseUI(0f);
            mHeroQualityUpView = null;
        }
        GUIBridge.Instance._OnCloseWarningTipsDelegate(null);
    }

    private void _OnEnsureUpgradeHero(GameObject btn)
    {
        // The button name must be an integer notification Idx; int.Parse throws otherwise.
        int id = int.Parse(btn.name);
        UpHeroBotting downInfo = null;
        List<Notification> upHeroBotList = PlayerPrefsBridge.Instance.GetNotificationList(Notification.NType.UP_HERO);
        for (int i = 0; i < upHeroBotList.Count; i++)
        {
            if (id == upHeroBotList[i].Idx)
            {
                downInfo = upHeroBotList[i] as UpHeroBotting;
                break;
            }
        }
        Hero heroInfo = null;
        if (downInfo != null)
        {
            heroInfo = PlayerPrefsBridge.Instance.GetHeroByPos(downInfo.HeroPos[0]);
        }
        else if (mHeroTrainingUIController.mRecruitHero != null)
        {
            heroInfo = mHeroTrainingUIController.mRecruitHero.Current;
        }
        else
        {
            // With no matching task and no selected recruit hero, it returns before the warning
            // dialog is closed.
            return;
        }
        // States that belong to another activity open the matching on-hook tab, and some states
        // show a localized tip. Normal and IN_WANTED touch the collider state only when a task was
        // found. Unlisted states do nothing beyond closing the dialog.
        switch (heroInfo.HeroState)
        {
            case Hero.State.Normal:
            case Hero.State.IN_WANTED:
                if (downInfo != null)
                    GUIBridge.Instance.SetMsgColliderState(true, 2f);
                break;
            case Hero.State.IN_KITCHEN:
                _OpenExpeditionUI(UI_OnHookManager_Logic.StayType.Kitchen);
                break;
            case Hero.State.IN_QUALITYUP:
                // IN_QUALITYUP and IN_COWARD show the same tip.
                GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928010088), null, false);
                break;
            case Hero.State.IN_COWARD:
                GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928010088), null, false);
                break;
            case Hero.State.IN_BOTTING:
                _OpenExpeditionUI(UI_OnHookManager_Logic.StayType.ChapterBotting);
                break;
            case Hero.State.IN_WALL:
                _OpenExpeditionUI(UI_OnHookManager_Logic.StayType.Endless);
                break;
            case Hero.State.IN_EXERCISE:
                GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928010137), null, false);
                break;
            case Hero.State.IN_TEAMTASK:
                _OpenExpeditionUI(UI_OnHookManager_Logic.StayType.TeamTask);
                break;
            case Hero.State.IN_GUILDBOTTING:
                _OpenExpeditionUI(UI_OnHookManager_Logic.StayType.Guild);
                break;
        }
        GUIBridge.Instance._OnCloseWarningTipsDelegate(null);
    }
    /// <summary>
    /// 在升星界面点缩减时间
    /// </summary>
    public void OnShortenUpHeroCD(GameObject btn)
    {
        // The expedition widget above the button supplies both the hero position and the task
        // info.
        UI_Expedition_QualityUp qualityUpUI = NGUITools.FindInParents<UI_Expedition_QualityUp>(btn);
        if (qualityUpUI == null)
        {
            LogListener.LogError("没有在父级找到脚本UI_Expedition_QualityUp， btn.name = " + btn.name); 
            return;
        }
        upHeroPos = qualityUpUI.heroPos;
        long timeRemain = qualityUpUI.BotInfo.EndTime - GameClient.ServerTime;
        // Nothing happens once EndTime is not after server time.
        if (timeRemain > 0)
        {
            // 要在具体的升星任务上加速，UpHeroBotIdx是具体升星任务的Idx
            UpHeroBotIdx = qualityUpUI.BotInfo.Idx;
            // Scales the remaining time by the cost pair and adds 1. For example, 250 remaining
            // with a pair of 60 and 5 gives 250/60*5 = 20.83 or 20 after truncation, so 21 either
            // way.
            int num = (int)(timeRemain / GameSetting.Instance.ShortUpQualityCost[0] * GameSetting.Instance.ShortUpQualityCost[1]) + 1;

            string nameColor = LTLocalization.Get(928010145);
            string titleColor = LTLocalization.Get(928010141, new object[] { nameColor });
            string content = LTLocalization.Get(928010142, new object[] { num });
            string messageColor = string.Empty;
            // Confirming calls C2S_ShortenUpHeroCD; the other button just closes the dialog.
            GUIBridge.Instance.ShowWarningTips(titleColor, content, messageColor, LTLocalization.Get(928010143), LTLocalization.Get(928010015), C2S_ShortenUpHeroCD, GUIBridge.Instance._OnCloseWarningTipsDelegate);
        }
    }
    private void C2S_ShortenUpHeroCD(GameObject btn)
    {
        GUIBridge.Instance._OnCloseWarningTipsDelegate(null);
        // Starts from the stored task Idx, but the list index of the first entry whose HeroPos[0]
        // equals upHeroPos replaces it. The Idx is sent only when no entry matches.
        int idx = UpHeroBotIdx;
        List<Notification> upHeroBotList = PlayerPrefsBridge.Instance.GetNotificationList(Notification.NType.UP_HERO);
        for (int i = 0; i < upHeroBotList.Count; i++)
        {
            UpHeroBotting upHeroBotting = upHeroBotList[i] as UpHeroBotting;
            if (upHeroBotting.HeroPos[0] == upHeroPos)
            {
                idx = i;
                break;
            }
        }
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ShortenUpHeroCD(idx));
        GUIBridge.Instance.SetMsgColliderState(true, 2f);
    }
    private void S2C_ShortenUpHeroCD(BinaryReader ios)
    {
        // Matches the task by the stored UpHeroBotIdx, not by position, writes the server's new
        // end time into it, and resets the field to 0.
        NetPacket.ShortenUpHeroCD info = ProtocolBridge.Instance.ShortenUpHeroCD(ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2f);
        if (this == null) return;
        List<Notification> upHeroBotList = PlayerPrefsBridge.Instance.GetNotificationList(Notification.NType.UP_HERO);
        UpHeroBotting downInfo = null;
        for (int i = 0; i < upHeroBotList.Count; i++)
        {
            if (UpHeroBotIdx == upHeroBotList[i].Idx)
            {
                downInfo = upHeroBotList[i] as UpHeroBotting;
                downInfo.EndTime = info.S_NewTime;
                UpHeroBotIdx = 0;
                break;
            }
        }
        // downInfo is null here when no task matched, and the training page receives it as is.
        if (mOnHookUIController != null && mOnHookUIController.IsUIActive)
        {
            mOnHookUIController.RefeshOnHookUI(UI_OnHookManager_Logic.StayType.QualityUpTask);
        }
        else if (mHeroTrainingUIController != null)
        {
            mHeroTrainingUIController.HeroQualityUpView.UpdatePage(mHeroTrainingUIController.mRecruitHero.Current, downInfo, new UIEventListener.VoidDelegate(OnUpgradeTimeOver), new UIEventListener.VoidDelegate(OnShortenUpHeroCD));
        }
    }
    /// <summary>
    /// 升星时间结束，领取升星结果，本质上是和一和下线挂机一样，资源不会自动加上去需要核对发过来的bot，
    /// </summary>
    public void OnUpgradeTimeOver(GameObject btn)
    {
        // Claims the result for the widget's hero by sending the list index of its task, or -1
        // when no task matches.
        UI_Expedition_QualityUp qualityUpUI = NGUITools.FindInParents<UI_Expedition_QualityUp>(btn);
        if (qualityUpUI == null)
        {
            LogListener.LogError("没有在父级找到脚本UI_Expedition_QualityUp， btn.name = " + btn.name);
            return;
        }
        List<Notification> upHeroBotList = PlayerPrefsBridge.Instance.GetNotificationList(Notification.NType.UP_HERO);
        int upIdx = -1;
        for (int i = 0; i < upHeroBotList.Count; i++)
        {
            UpHeroBotting upHeroBotting = upHeroBotList[i] as UpHeroBotting;
            if (upHeroBotting.HeroPos[0] == qualityUpUI.heroPos)
            {
                upIdx = i;
                break;
            }
        }
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ReceiveUpHeroBot(upIdx));
        GUIBridge.Instance.SetMsgColliderState(true, 2f);
    }
    private void S2C_ReceiveUpHeroBot(BinaryReader ios)
    {
        NetPacket.ReceiveUpHeroBot info = ProtocolBridge.Instance.ReceiveUpHeroBot(ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2f);
        if (this == null) return;
        // An unknown hero position logs a localized error and leaves the collider released with no
        // result page.
        Hero hero = PlayerPrefsBridge.Instance.GetHeroByPos(info.S_HeroPos);
        if (hero == null)
        {
            LogListener.LogError(LTLocalization.Get(928010089));
            return;
        }
        // Rebuilds the selected recruit hero from the returned hero, so the result page and
        // training controller show that hero.
        mHeroTrainingUIController.mRecruitHero = GameUtils.GetRecruitHero(hero.Idx, HeroTrainingUIController.WarriorQueueType.Hero, -1);

        // Only a success reselects the hero and rechecks the Bot and Achievement tips; DailyTask
        // is rechecked either way.
        if (info.S_Success)
        {
            mHeroTrainingUIController.OnSelectHero(null);
            mGameApp.CheckInfoTipsByType(GameApp.RedStateType.Bot, true);
            mGameApp.CheckInfoTipsByType(GameApp.RedStateType.Achievement, true);
        }
        GUIBridge.Instance.TopController.UpdatePlayerInfo();
        // The result page opens for both success and failure.
        _OnShowQuilityUpResult(info.S_Success);
        mGameApp.CheckInfoTipsByType(GameApp.RedStateType.DailyTask, true);
    }
    /// <summary>
    /// 展开升星结果界面
    /// </summary>
    /// <param name="isSuccess">true 代表升星成功</param>
    private void _OnShowQuilityUpResult(bool isSuccess)
    {
        // Chooses where closing the result page leads: with the on-hook UI active,
        // _OpenExpeditionUI after hiding that UI; otherwise the training controller's close
        // delegate. With neither, no result page opens.
        UIEventListener.VoidDelegate boDelegate = null;
        if (mOnHookUIController != null && mOnHookUIController.IsUIActive)
        {
            boDelegate = _OpenExpeditionUI;
            mOnHookUIController.HideOnHookUI();
        }
        else if (mHeroTrainingUIController != null && mHeroTrainingUIController.HeroQualityUpView != null)
        {
            boDelegate = mHeroTrainingUIController.OnClosedHeroQualityUpDelegate;
        }
        else
        {
            LogListener.LogError("挂机界面和勇士详情界面都为空，检查操作是否有问题");
            return;
        }

        if (mHeroTrainingUIController.HeroQualityUpView != null)
        {
            // 关闭之前的升星详情界面
            mHeroTrainingUIController.HeroQualityUpView.gameObject.SetActive(false);
        }
        // 进入升星结果界面
        GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_HeroQualityUp_ResultPage, GUIBridge.UI_Root);
        mHeroQualityUpResultPage = go.AddComponent<UI_HeroQualityUp_ResultPage_Logic>();
        // QuitHeroQualityUpResultPage is the close callback and reverses the hiding done above.
        mHeroQualityUpResultPage.OpenUI(mHeroTrainingUIController.mRecruitHero.Current, isSuccess, QuitHeroQualityUpResultPage);
    }
    /// <summary>
    /// 退出升星结果界面
    /// </summary>
    void QuitHeroQualityUpResultPage(GameObject go)
    {
        // Reshows the on-hook UI only if it is still active, undoing the hide in
        // _OnShowQuilityUpResult.
        mHeroQualityUpResultPage.CloseUI();
        mHeroTrainingUIController.OnClosedHeroQualityUpDelegate(go);
        if (mOnHookUIController != null && mOnHookUIController.IsUIActive)
        {
            mOnHookUIController.ShowOnHookUI();
        }
    }
    /// <summary>
    /// Also closes the hook manager and forgets it when its UI is active; OnDestroy calls this.
    /// </summary>
    public void CloseHeroQualityUp()
    {
        if (mHeroQualityUpView != null)
        {
            mHeroQualityUpView.CloseUI(0.0f);
            mHeroQualityUpView = null;
        }
        if (mOnHookUIController != null && mOnHookUIController.IsUIActive)
        {
            mGameApp.OnCloseHookManager(null);
            mOnHookUIController = null;
        }
    }
    /// <summary>
    /// After cleanup, replies that still reach this instance stop at the this == null checks.
    /// </summary>
    void OnDestroy()
    {
        CloseHeroQualityUp();
        mHeroTrainingUIController = null;
        mGameApp = null;
    }
}
