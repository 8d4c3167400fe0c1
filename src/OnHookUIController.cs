/*
 * Runs the on-hook (idle task) manager panel: it decides which tabs are enabled, builds a
 * three-number summary for each tab, and sends tab clicks to the view's matching open method.
 * OpenOnHookManager stores the GameApp, the quality-up controller and the close callback, then
 * _OpenOnHookUI opens the panel, attaches the view logic, passes it the per-tab flags and
 * summaries, and selects the requested tab through RefeshOnHookUI. Every tab selection goes
 * through _OnSlectOnHookTag, which switches on the clicked button's GameObject name. Rake-map and
 * crusade helper controllers are added to this GameObject only when first needed. CloseOnHookUI
 * destroys them and closes the panel, and OnDestroy also calls it.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;

/// <summary>
/// All state lives in the fields below, and OpenOnHookManager fills them. It has to run before any
/// other public method, because several of those use mOnHookManagerView or mGameApp without
/// checking them.
/// </summary>
public class OnHookUIController : MonoBehaviour
{
    /// <summary>
    /// Source of the unlock list, building coefficients and locked-tab tip texts. OnDestroy clears
    /// it.
    /// </summary>
    private GameApp mGameApp;
    /// <summary>
    /// Called when the close button is accepted and before jumping to the kitchen. CloseOnHookUI
    /// resets it to null.
    /// </summary>
    private UIEventListener.VoidDelegate OnClosedDelegate;

    /// <summary>
    /// A non-null value is what IsUIActive reports as the panel being open.
    /// </summary>
    private UI_OnHookManager_Logic mOnHookManagerView;
    /// <summary>
    /// Created the first time ShowBtnTips runs and released by CloseOnHookUI.
    /// </summary>
    private UI_GameTips_Logic mPressTips;
    /// <summary>
    /// Added to this GameObject the first time a chapter item opens the rake map.
    /// </summary>
    private RakeMapUIController mRakeMapUIController;
    private CrusadeTaskUIController mCrusadeTaskUIController;//远征任务UI控制器
    private HeroQualityUpUIController mHeroQualityUpUIController;//英雄品阶提升界面控制器

    #region mOnHookManagerView Delegate
    /// <summary>
    /// openType picks the tab shown right after opening and defaults to ChapterBotting. The
    /// quality-up controller is kept only for the QualityUp tab.
    /// </summary>
    public void OpenOnHookManager(GameApp app, HeroQualityUpUIController heroQualityUpUIController, UIEventListener.VoidDelegate onClosedDelegate, UI_OnHookManager_Logic.StayType openType = UI_OnHookManager_Logic.StayType.ChapterBotting)
    {
        mGameApp = app;
        mHeroQualityUpUIController = heroQualityUpUIController;
        OnClosedDelegate = onClosedDelegate;
        _OpenOnHookUI(openType);
    }
    private void _OpenOnHookUI(UI_OnHookManager_Logic.StayType openType)
    {
        // If the panel prefab fails to open, go is null and nothing else happens.
        // mOnHookManagerView then keeps whatever value it had.
        GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_OnHookManager, GUIBridge.UI_Root);
        if (go != null)
        {
            mOnHookManagerView = go.AddComponent<UI_OnHookManager_Logic>();
            // info and isActiveArr are indexed by (int)item, so the StayType values must run from
            // 0 to Length-1 with no gaps.
            System.Array itemValue = System.Enum.GetValues(typeof(UI_OnHookManager_Logic.StayType));
            int[][] info = new int[itemValue.Length][];
            bool[] isActiveArr = new bool[itemValue.Length];
            List<GameApp.LobbyFunction> unlockFuncList = mGameApp.GetUnlockFuncList();
            foreach (UI_OnHookManager_Logic.StayType item in itemValue)
            {
                // Endless and TeamTask are always inactive and QualityUpTask is always active. The
                // other tabs depend on whether their lobby function is in the unlock list.
                switch (item)
                {
                    case UI_OnHookManager_Logic.StayType.ChapterBotting:
                        isActiveArr[(int)item] = unlockFuncList.Contains(GameApp.LobbyFunction.Dungeons);
                        break;
                    case UI_OnHookManager_Logic.StayType.Endless:
                        isActiveArr[(int)item] = false;
                        break;
                    case UI_OnHookManager_Logic.StayType.Kitchen:
                        isActiveArr[(int)item] = unlockFuncList.Contains(GameApp.LobbyFunction.Kitchen);
                        break;
                    case UI_OnHookManager_Logic.StayType.QualityUpTask:
                        isActiveArr[(int)item] = true;
                        break;
                    case UI_OnHookManager_Logic.StayType.Smithy:
                        isActiveArr[(int)item] = unlockFuncList.Contains(GameApp.LobbyFunction.Smithy);
                        break;
                    case UI_OnHookManager_Logic.StayType.TeamTask:
                        isActiveArr[(int)item] = false;
                        break;
                    case UI_OnHookManager_Logic.StayType.Guild:
                        {
                            isActiveArr[(int)item] = unlockFuncList.Contains(GameApp.LobbyFunction.Guild);
                            if (isActiveArr[(int)item])
                            {
                                // An unlocked guild tab is still turned off when the player's
                                // stored guild name is empty.
                                isActiveArr[(int)item] = !string.IsNullOrEmpty(PlayerPrefsBridge.Instance.GuildName);
                            }
                        }
                        break;
                }
                // Every tab gets a summary row, even an inactive one, but an inactive tab's row
                // stays all zeros.
                info[(int)item] = GetOnHookTaskInfo(item, isActiveArr[(int)item]);
            }
            // The view needs its data before RefeshOnHookUI runs, because that method selects a
            // tab button on this view.
            mOnHookManagerView.OpenUI(info, isActiveArr, _OnSlectOnHookTag, _OnCloseOnHookManagerDelegate);
            RefeshOnHookUI(openType);
        }
    }
    /// <summary>
    /// Returns {slots in use, capacity, finished slots}. Example: if there are three dungeon
    /// entries, two have a hero and one of those has reached its end time, and the barracks
    /// coefficient is 4, the result is {2, 4, 1}. If the function is closed, or the type is Smithy
    /// or Guild, the result is {0, 0, 0}.
    /// </summary>
    private int[] GetOnHookTaskInfo(UI_OnHookManager_Logic.StayType sType, bool isFunctionOpen)
    {
        List<Notification> list = null;
        Building building;
        int[] taskinfo = new int[3];
        if (isFunctionOpen)
        {
            switch (sType)
            {
                case UI_OnHookManager_Logic.StayType.ChapterBotting:
                    list = PlayerPrefsBridge.Instance.GetNotificationList(Notification.NType.Dungeons);
                    building = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.Barracks);
                    // Chapter capacity comes from the barracks coefficient, not from the number of
                    // entries in the list.
                    taskinfo[1] = mGameApp.GetBuildingCoff(building, Building.AttributeType.TroopsDispatchAmount);
                    for (int i = 0; i < list.Count; i++)
                    {
                        // A slot counts as in use when its first hero position is above zero. It
                        // also counts as finished once its end time is at or before the server
                        // time.
                        if (((ChapterBotting)list[i]).HeroPos[0] > 0)
                        {
                            ++taskinfo[0];
                            if (((ChapterBotting)list[i]).EndTime <= GameClient.ServerTime)
                            {
                                taskinfo[2] += 1;
                            }
                        }
                    }
                    break;
                case UI_OnHookManager_Logic.StayType.Endless:
                    list = PlayerPrefsBridge.Instance.GetNotificationList(Notification.NType.EndlessTower);
                    building = null;
                    int coff = mGameApp.GetBuildingCoff(building, Building.AttributeType.EndlessTowerAmount);

                    // Capacity comes from the coefficient's last three digits with the units digit
                    // dropped. For example, 1234 gives 234 and then 23.
                    int towerAmount = (coff % 1000) / 10;
                    // The capacity is capped at the list length, and only that many leading
                    // entries are counted.
                    taskinfo[1] = Mathf.Min(list.Count, towerAmount);
                    for (int i = 0; i < taskinfo[1]; i++)
                    {
                        if (((EndlessTowerBotting)list[i]).HeroPos[0] > 0)
                        {
                            ++taskinfo[0];
                            if (((EndlessTowerBotting)list[i]).EndTime <= GameClient.ServerTime)
                            {
                                taskinfo[2] += 1;
                            }
                        }
                    }
                    break;
                case UI_OnHookManager_Logic.StayType.Kitchen:
                    list = PlayerPrefsBridge.Instance.GetNotificationList(Notification.NType.MakingMeat);
                    // Kitchen capacity is the list length. A kitchen slot is in use when its goods
                    // amount is positive.
                    taskinfo[1] = list.Count;
                    for (int i = 0; i < list.Count; ++i)
                    {
                        if (((KitchenBotting)list[i]).GoodsAmount > 0)
                        {
                            ++taskinfo[0];
                            if (((KitchenBotting)list[i]).EndTime <= GameClient.ServerTime)
                            {
                                taskinfo[2] += 1;
                            }
                        }
                    }
                    break;
                case UI_OnHookManager_Logic.StayType.QualityUpTask:
                    list = PlayerPrefsBridge.Instance.GetNotificationList(Notification.NType.HeroQualityUp);
                    taskinfo[1] = list.Count;
                    for (int i = 0; i < list.Count; ++i)
                    {
                        // Only positive end times count as running. A negative end time marks a
                        // stored finished task, and such a task is counted in neither column.
                        if (((UpHeroBotting)list[i]).EndTime > 0)
                        {
                            ++taskinfo[0];
                            if (((UpHeroBotting)list[i]).EndTime <= GameClient.ServerTime)
                            {
                                taskinfo[2] += 1;
                            }
                        }
                    }
                    break;
                case UI_OnHookManager_Logic.StayType.Smithy:
                    break;
                case UI_OnHookManager_Logic.StayType.TeamTask:
                    list = PlayerPrefsBridge.Instance.GetNotificationList(Notification.NType.CrusadeBotting);
                    // Team task capacity is a fixed game setting rather than the list length.
                    taskinfo[1] = GameSetting.Instance.MaxCrusadeAmount;
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (((CrusadeBotting)list[i]).HeroPos[0] > 0)
                        {
                            ++taskinfo[0];
                            if (((CrusadeBotting)list[i]).EndTime <= GameClient.ServerTime)
                            {
                                taskinfo[2] += 1;
                            }
                        }
                    }
                    break;
                case UI_OnHookManager_Logic.StayType.Guild:
                    break;
            }
        }

        return taskinfo;
    }
    /// <summary>
    /// 打开Tab页面
    /// </summary>
    private void _OnSlectOnHookTag(GameObject btn)
    {
        // Chooses the tab from btn.name, so these case labels must match the names of the tab
        // button GameObjects. Any other name does nothing.
        List<Notification> list = null;
        int towerAmount = 0;
        Building building;
        int[] taskinfo = new int[3];
        List<GameApp.LobbyFunction> unlockFuncList = mGameApp.GetUnlockFuncList();

        // The task UI flag on GameApp is reset on every tab switch, before any branch runs.
        mGameApp.IsOpenTaskUI = false;

        switch (btn.name)
        {
            case "Union":
                {
                    // With isFunctionOpen fixed to false here, this tab only shows the locked tip.
                    bool isFunctionOpen = false;
                    if (!isFunctionOpen)
                    {
                        ShowBtnTips(btn, LTLocalization.Get(928010064, mGameApp.HeirloomTipList[GameApp.LobbyFunction.Guild]));
                    }
                }
                break;
            case "Team":
                {
                    // isFunctionOpen is set to false just above, so only the tip branch runs for
                    // this tab.
                    bool isFunctionOpen = false;

                    if (!isFunctionOpen)
                    {
                        ShowBtnTips(btn, LTLocalization.Get(928010066));
                    }
                    else
                    {
                        if (mCrusadeTaskUIController == null)
                        {
                            mCrusadeTaskUIController = gameObject.AddComponent<CrusadeTaskUIController>();
                            mCrusadeTaskUIController.Init(mGameApp, this);
                        }
                        list = PlayerPrefsBridge.Instance.GetNotificationList(Notification.NType.CrusadeBotting);
                        taskinfo = GetOnHookTaskInfo(UI_OnHookManager_Logic.StayType.TeamTask, isFunctionOpen);
                        long ti = PlayerPrefsBridge.Instance.RefreshCrusadeBottingTime;
                        mOnHookManagerView.OpenFormTeamTask(list, taskinfo, ti, GameSetting.Instance.CrusadeRefreshTime, mCrusadeTaskUIController.CreatCrusadeMission, mCrusadeTaskUIController.OnSelectCrusadeHeroDelegate, mCrusadeTaskUIController.OnReceiveCrusadeDelegate, GUIBridge.Instance.ShowGoodsInfo);
                    }
                }
                break;
            case "Smithy":
                {
                    ShowBtnTips(btn, LTLocalization.Get(928010066));
                }
                break;
            case "ChapterBotting":      //行营营地
                {
                    // A locked tab shows a tip built from the matching entry in GameApp's tip
                    // list. An unlocked tab opens its page.
                    bool isFunctionOpen = unlockFuncList.Contains(GameApp.LobbyFunction.Dungeons);
                    if (!isFunctionOpen)
                    {
                        ShowBtnTips(btn, LTLocalization.Get(928010067, mGameApp.HeirloomTipList[GameApp.LobbyFunction.Dungeons]));
                    }
                    else
                    {
                        list = PlayerPrefsBridge.Instance.GetNotificationList(Notification.NType.Dungeons);
                        building = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.Barracks);
                        // This passes the same barracks coefficient that GetOnHookTaskInfo puts in
                        // taskinfo[1].
                        towerAmount = mGameApp.GetBuildingCoff(building, Building.AttributeType.TroopsDispatchAmount);

                        taskinfo = GetOnHookTaskInfo(UI_OnHookManager_Logic.StayType.ChapterBotting, isFunctionOpen);
                        mOnHookManagerView.OpenChapterBotting(list, taskinfo, towerAmount, _HookRakeDelegate, _OnShowFreeChapterBotting);
                    }
                }
                break;
            case "EndLessTower":        //无尽远征
                ShowBtnTips(btn, LTLocalization.Get(928010066));
                break;
            case "QualityUp":   //升阶/进阶
                {
                    // The QualityUp tab is always treated as open.
                    bool isFunctionOpen = true;
                    if (!isFunctionOpen)
                    {
                        ShowBtnTips(btn, LTLocalization.Get(928010069, mGameApp.HeirloomTipList[GameApp.LobbyFunction.HeroQualityUp]));
                    }
                    else
                    {
                        // If no quality-up controller was supplied, the extra quality-up screen is
                        // not opened, but the panel page below is still filled.
                        if (mHeroQualityUpUIController != null)
                        {
                            mHeroQualityUpUIController.OpenHeroQualityUp(this);
                        }
                        list = PlayerPrefsBridge.Instance.GetNotificationList(Notification.NType.HeroQualityUp);
                        taskinfo = GetOnHookTaskInfo(UI_OnHookManager_Logic.StayType.QualityUpTask, isFunctionOpen);
                        mOnHookManagerView.OpenQualityUpTask(list, taskinfo, null, mHeroQualityUpUIController.OnUpgradeTimeOver, mHeroQualityUpUIController.OnShortenUpHeroCD);
                        //检查是否有储存的计时结束任务.
                        UpHeroBotting upHeroInfo = null;
                        // Only the first entry with a negative end time triggers the warning.
                        // Confirming it calls OnStopUpHeroBotting.
                        for (int i = 0; i < list.Count; ++i)
                        {
                            upHeroInfo = (UpHeroBotting)list[i];
                            if (upHeroInfo.EndTime < 0)
                            {
                                string title = LTLocalization.Get(928010070);
                                string tips = LTLocalization.Get(928010071);
                                string tips2 = LTLocalization.Get(928010072);

                                GUIBridge.Instance.ShowWarningTips(title, tips, tips2, LTLocalization.Get(928020062), OnStopUpHeroBotting);
                                break;
                            }
                        }
                    }
                }
                break;
            case "Kitchen":     //厨房肉品
                {
                    bool isFunctionOpen = unlockFuncList.Contains(GameApp.LobbyFunction.Kitchen);
                    if (!isFunctionOpen)
                    {
                        ShowBtnTips(btn, LTLocalization.Get(928010073, mGameApp.HeirloomTipList[GameApp.LobbyFunction.Kitchen]));
                    }
                    else
                    {
                        list = PlayerPrefsBridge.Instance.GetNotificationList(Notification.NType.MakingMeat);
                        taskinfo = GetOnHookTaskInfo(UI_OnHookManager_Logic.StayType.Kitchen, isFunctionOpen);
                        // The kitchen page gets the guide handler, which checks the info window
                        // and a heirloom before jumping to the kitchen.
                        mOnHookManagerView.OpenKitchenWnd(list, taskinfo, _HookManagerGuideDelegate, GUIBridge.Instance.ShowGoodsTips);
                    }
                }
                break;
        }
    }
    /// <summary>
    /// 选择公会任务英雄
    /// </summary>
    private void _OnSelectGuildTaskHero(GameObject btn)
    {
    }
    /// <summary>
    /// 选择公会任务
    /// </summary>
    private void _OnSelectGuildTask(GameObject btn)
    {
        int index;
        // TryParse sets index to 0 when the button name is not a number.
        int.TryParse(btn.name, out index);
        GUIBridge.Instance.SetMsgColliderState(true, 2);
    }
    /// <summary>
    /// 放弃任务
    /// </summary>
    private void _OnGiveUpGuildTask(GameObject btn)
    {
        GUIBridge.Instance.SetMsgColliderState(true, 2);
    }
    /// <summary>
    /// 更换任务
    /// </summary>
    private void _OnChangeGuildTask(GameObject btn)
    {
        LogListener.LogError("更换任务");
        // Changing a task reuses the give-up step after logging.
        _OnGiveUpGuildTask(btn);
    }
    #region 联盟任务
    /// <summary>
    /// 显示公会任务界面
    /// </summary>
    public void OpenGuildTaskPage(List<GuildTask> list, int guildlv, Guilds.GuildMember.GuildMemberType playerPost)
    {
        // This call has no IsUIActive check, so the panel must already be open.
        mOnHookManagerView.OpenGuildTaskPage(list, guildlv, playerPost, _OnSelectGuildTask);
    }
    #endregion
    /// <summary>
    /// 显示公会集结勋章
    /// </summary>
    public void InitGuildTask(int[] tasknum)
    {
        mOnHookManagerView.InitGuild(tasknum);
    }
    /// <summary>
    /// Does nothing once the panel is closed. A null button is passed because no button triggered
    /// the close.
    /// </summary>
    public void OnCloseQualityTaskBeginTips()
    {
        if (IsUIActive)
        {
            mOnHookManagerView._OnCloseQualityTaskBeginTips(null);
        }
    }
    public void OpenQualityTaskBeginTips(Hero oriHero, Hero newHero, UpHeroBotting bot, UIEventListener.VoidDelegate confirmDelegate)
    {
        // bot must have a CrusadeTask, because its probability is read here.
        mOnHookManagerView.OpenQualityTaskBeginTips(oriHero, newHero, bot.Idx, bot.CrusadeTask.Probability, confirmDelegate);
    }
    /// <summary>
    /// Confirm handler of the stored-task warning in the QualityUp tab. It closes the warning first
    /// and then removes the first stored finished task from the view.
    /// </summary>
    private void OnStopUpHeroBotting(GameObject btn)
    {
        GUIBridge.Instance._OnCloseWarningTipsDelegate(btn);

        List<Notification> list = PlayerPrefsBridge.Instance.GetNotificationList(Notification.NType.HeroQualityUp);
        UpHeroBotting upHeroInfo = null;
        for (int i = 0; i < list.Count; ++i)
        {
            upHeroInfo = (UpHeroBotting)list[i];
            // Uses < 0, so only a stored finished slot is removed and idle slots with EndTime 0
            // are skipped.
            if (upHeroInfo.EndTime < 0)
            {
                // The tab-selection handler goes to the view along with the index. The loop stops
                // after the first match, so at most one task is removed per confirmation.
                mOnHookManagerView.RemoveQualityUpTask(upHeroInfo.Idx, _OnSlectOnHookTag);
                break;
            }
        }
    }
    private void ShowBtnTips(GameObject btn, string description)
    {
        // Tips are created and shown only while mPressTips is null. After that, calls do nothing
        // until CloseOnHookUI clears the field.
        if (mPressTips == null)
        {
            GameObject pressTips = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GameTips, GUIBridge.UI_Root);
            if (pressTips != null)
            {
                mPressTips = pressTips.AddComponent<UI_GameTips_Logic>();
                mPressTips.OpenUI();
                mPressTips.ShowBuildingTips(btn, description, 0);
            }
        }
    }
    /// <summary>
    /// 显示免费推图界面
    /// </summary>
    private void _OnShowFreeChapterBotting(GameObject btn)
    {
        // Collects the Idx of every running dungeon task so the view gets them together with the
        // current chapter and the bot-able chapter list. selectLv is passed to the view as it
        // stands.
        int curChapterIndex = PlayerPrefsBridge.Instance.MainChapterIdx;

        int selectLv = 130130081;
        List<Notification> bontinglist = PlayerPrefsBridge.Instance.GetNotificationList(Notification.NType.Dungeons);

        List<int> chapteridx = new List<int>();
        for (int i = 0; i < bontinglist.Count; i++)
        {
            chapteridx.Add(bontinglist[i].Idx);
        }

        List<Chapters> botAbleChapterList = Chapters.ChaptersFetcher.GetBotChapters();
        mOnHookManagerView.CreateChapterBotting(curChapterIndex, selectLv, chapteridx, botAbleChapterList, _HookRakeDelegate);
    }
    #region 挂机委托
    private void _HookManagerGuideDelegate(GameObject btn)
    {
        // The kitchen jump needs the kitchen info window to be open and the listed heirloom to be
        // owned. Otherwise a system tip is shown and nothing else happens.
        if (mOnHookManagerView.KitchenInfoWndActiveState)
        {
            Heirloom heirloom = PlayerPrefsBridge.Instance.GetHeirloomById(130130061);
            if (heirloom == null)
            {
                GUIBridge.Instance.ShowSystemTips( Vector3.zero, LTLocalization.Get(928010017, mGameApp.HeirloomTipList[GameApp.LobbyFunction.Kitchen]), null, false);
            }
            else
            {
                _OnKitchenDelegate(null);
            }
        }
        else
        {
            GUIBridge.Instance.ShowSystemTips( Vector3.zero, LTLocalization.Get(928010074), null, false);
        }
    }
    /// <summary>
    /// The on-hook close callback runs before GameApp opens the kitchen. OnClosedDelegate must
    /// therefore still be set, which is not the case after CloseOnHookUI.
    /// </summary>
    private void _OnKitchenDelegate(GameObject btn)
    {
        OnClosedDelegate(null);
        mGameApp.OnKitchenDelegate(btn);
    }
    /// <summary>
    /// The clicked button may be the chapter item itself or a child of it, so the component is
    /// looked up on the button first and then in its parents. If neither has it, only an error is
    /// logged.
    /// </summary>
    private void _HookRakeDelegate(GameObject btn)
    {
        if (mRakeMapUIController == null)
        {
            mRakeMapUIController = gameObject.AddComponent<RakeMapUIController>();
        }
        UI_OnHook_ChapterBottingItem item = btn.GetComponent<UI_OnHook_ChapterBottingItem>();
        if (item == null)
        {
            item = NGUITools.FindInParents<UI_OnHook_ChapterBottingItem>(btn);
        }
        if (item != null)
        {
            mRakeMapUIController.OpenRakeMapUI(this, _OnCloseRakeMapUI, item.CurChapter);
        }
        else
        {
            LogListener.LogError("GetComponent<UI_OnHook_ChapterBottingItem>() 失败！");
        }
    }
    /// <summary>
    /// A null btn closes the rake map without touching this panel. A real button brings back the
    /// ChapterBotting tab, or reopens the whole panel if it was closed meanwhile.
    /// </summary>
    private void _OnCloseRakeMapUI(GameObject btn)
    {
        if (mRakeMapUIController != null && mRakeMapUIController.IsUIActive)
        {
            mRakeMapUIController.ClosedRakeMapUI();
            if (btn != null)
            {
                if (IsUIActive)
                {
                    ShowOnHookUI();
                    mOnHookManagerView.IsRakeMapPanelActive();
                    RefeshOnHookUI(UI_OnHookManager_Logic.StayType.ChapterBotting);
                }
                else
                {
                    _OpenOnHookUI(UI_OnHookManager_Logic.StayType.ChapterBotting);
                }
            }
        }
    }
    #endregion
    /// <summary>
    /// HideUI and ShowUI are called with false. Both methods do nothing once the panel has been
    /// closed.
    /// </summary>
    public void HideOnHookUI()
    {
        if (IsUIActive)
        {
            mOnHookManagerView.HideUI(false);
        }
    }
    public void ShowOnHookUI()
    {
        if (IsUIActive)
        {
            mOnHookManagerView.ShowUI(false);
        }
    }
    /// <summary>
    /// Reselects a tab by feeding its button to _OnSlectOnHookTag, which also rebuilds that tab's
    /// data. Smithy has no case here, so it falls to the default branch and is only logged.
    /// </summary>
    public void RefeshOnHookUI(UI_OnHookManager_Logic.StayType openType)
    {
        if (!IsUIActive)
        {
            LogListener.LogError("OnHookUI已经被销毁！");
            return;
        }

        switch (openType)
        {
            case UI_OnHookManager_Logic.StayType.ChapterBotting:
                _OnSlectOnHookTag(mOnHookManagerView.ChapterBottingTag.Btn);
                break;
            case UI_OnHookManager_Logic.StayType.QualityUpTask:
                _OnSlectOnHookTag(mOnHookManagerView.QualityUpTag.Btn);
                break;
            case UI_OnHookManager_Logic.StayType.TeamTask:
                _OnSlectOnHookTag(mOnHookManagerView.FormTeamTag.Btn);
                break;
            case UI_OnHookManager_Logic.StayType.Kitchen:
                _OnSlectOnHookTag(mOnHookManagerView.KitchenTag.Btn);
                break;
            case UI_OnHookManager_Logic.StayType.Endless:
                _OnSlectOnHookTag(mOnHookManagerView.EndlessTowerTag.Btn);
                break;
            case UI_OnHookManager_Logic.StayType.Guild:
                _OnSlectOnHookTag(mOnHookManagerView.UnionTag.Btn);
                break;
            default:
                LogListener.LogError("未处理的挂机类型OpenType = " + openType);
                break;
        }
    }
    /// <summary>
    /// True only while the view component reference is set. CloseOnHookUI clears it.
    /// </summary>
    public bool IsUIActive
    {
        get
        {
            return mOnHookManagerView != null;
        }
    }
    private void _OnCloseOnHookManagerDelegate(GameObject btn)
    {
        // A close request is ignored while the rake map panel reports itself active, so the close
        // callback does not run.
        if (!mOnHookManagerView.IsRakeMapPanelActive() )
        {
            OnClosedDelegate(btn);
        }
    }
    /// <summary>
    /// Each step is null-guarded, so a repeated call (for example, from OnDestroy after a manual
    /// close) does nothing more. The quality-up controller comes from the caller and is not
    /// destroyed here.
    /// </summary>
    public void CloseOnHookUI()
    {
        if (mRakeMapUIController != null)
        {
            Destroy(mRakeMapUIController);
            mRakeMapUIController = null;
        }
        if (mCrusadeTaskUIController!=null)
        {
            Destroy( mCrusadeTaskUIController );
            mCrusadeTaskUIController = null;
        }
        if (mPressTips != null)
        {
            mPressTips.ClosedUI(0);
            mPressTips = null;
        }
        if (mOnHookManagerView != null)
        {
            mOnHookManagerView.ClosedUI(0);
            mOnHookManagerView = null;
        }
        OnClosedDelegate = null;
    }
    #endregion
    /// <summary>
    /// Closing happens before mGameApp is cleared, so every reference this controller holds is
    /// released when its GameObject goes away.
    /// </summary>
    private void OnDestroy()
    {
        CloseOnHookUI();
        mGameApp = null;
    }
}
