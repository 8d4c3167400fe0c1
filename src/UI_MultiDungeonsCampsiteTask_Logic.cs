/*
 * Manages the campsite commission task window: a main page with the current task, a slot list and
 * a create button, plus a detail page that slides in over it. OpenUI wires the quit and create
 * buttons and calls UpdatePage. UpdatePage rebuilds the countdown, current task, slot list and
 * create button state from the given data and can be called again to refresh in place. Slot
 * widgets are cloned from a template spawned per update and kept in mTaskList for reuse. While the
 * configured slot maximum is not reached, one extra slot is shown as locked. Update ticks the
 * countdown every second frame.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 营地委派任务界面 Logic
/// </summary>
public class UI_MultiDungeonsCampsiteTask_Logic : BaseUIView
{
    /// <summary>
    /// Per-task data supplied by callers. A null entry in the task list stands for a slot waiting
    /// for refresh.
    /// </summary>
    public class CampsiteTaskData
    {
        public string Desc;
        public UI_MultiDunCampsiteTask_Task_Logic.TaskState CurState;
        public string RewardIcon;
        public int[] CompleteInfo;
        public int ActiveNeedGold;
    }

    /// <summary>
    /// 任务逻辑对应的view
    /// </summary>
    private UI_MultiDungeonsCampsiteTask_View mView;
    /// <summary>
    /// 刷新下次委派任务的时间
    /// </summary>
    private long mRefreshTaskTime;
    /// <summary>
    /// 任务列表
    /// </summary>
    private List<UI_MultiDunCampsiteTask_Task_Logic> mTaskList;
    /// <summary>
    /// 当前任务
    /// </summary>
    private UI_MultiDunCampsiteTask_Task_Logic mCurTask;
    /// <summary>
    /// 隐藏当前任务详情时的界面位置
    /// </summary>
    private Vector3 mHideCurTaskWndPos = Vector3.down * 430;

    /// <summary>
    /// mView is fetched here rather than in Awake, so Update stays idle until OpenUI or
    /// ShowCurTaskTips runs.
    /// </summary>
    public void OpenUI(int taskMaxCount, long refreshTime, int createTaskCostDiamond, CampsiteTaskData curTaskInfo, List<CampsiteTaskData> taskListInfo, UIEventListener.VoidDelegate quitDelegate, UIEventListener.VoidDelegate createTaskDelegate, UIEventListener.VoidDelegate activeTaskDelegate, UIEventListener.VoidDelegate unlockTaskSlotDelegate)
    {
        //储存Wnd中的控件引用
        mView = gameObject.GetComponent<UI_MultiDungeonsCampsiteTask_View>();

        //设置按钮操作时给的回调
        UIEventListener.Get(mView.CreateTaskBtn).onClick = createTaskDelegate;
        UIEventListener.Get(mView.QuitBtn).onClick = quitDelegate;

        // The main page is shown and the detail page hidden on every open.
        mView.MainInfoParent.SetActive(true);
        mView.CurTaskInfoParent.SetActive(false);

        UpdatePage(taskMaxCount, refreshTime, createTaskCostDiamond, curTaskInfo, taskListInfo, quitDelegate, activeTaskDelegate, unlockTaskSlotDelegate);
        OpenUI();
    }

    public override void ClosedUI(float delayTime = 0)
    {
        // delayTime is ignored; base closing always gets 0.
        base.ClosedUI(0);
    }

    public void UpdatePage(int taskMaxCount, long refreshTime, int createTaskCostDiamond, CampsiteTaskData curTaskInfo, List<CampsiteTaskData> taskListInfo, UIEventListener.VoidDelegate quitDelegate, UIEventListener.VoidDelegate activeTaskDelegate, UIEventListener.VoidDelegate unlockTaskSlotDelegate)
    {
        // Counts UnactivedState entries; the result feeds both the countdown condition and the
        // create button state.
        int acceptableTaskCount = AcceptableTaskCount(taskListInfo);

        //更新刷新任务时间
        mRefreshTaskTime = refreshTime;
        bool showRefreshTime = (GameClient.ServerTime < mRefreshTaskTime && acceptableTaskCount < taskMaxCount);   //显示刷新时间：前提两个条件：1.刷新任务时间未到 2.未接受任务数小于总数
        if (showRefreshTime)
        {
            string refreshCostTime = GUIBridge.ConvertToTimeString(mRefreshTaskTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS);
            mView.RefreshTime.text = LTLocalization.Get(920910007, refreshCostTime);
        }
        // Once hidden here, the label is not shown again by Update; only another UpdatePage call
        // can re-show it.
        mView.RefreshTime.gameObject.SetActive(showRefreshTime);

        //当前任务
        UpdateCurTaskInfo(-1, curTaskInfo);

        //更新委派任务列表
        if (mTaskList == null)
        {
            // Created once; later updates reuse the same widgets.
            mTaskList = new List<UI_MultiDunCampsiteTask_Task_Logic>();
        }
        UpdateTaskList(taskMaxCount, taskListInfo, activeTaskDelegate, unlockTaskSlotDelegate);

        //更新创建委派任务的界面消息
        UpdateCreateTaskBtnState(createTaskCostDiamond, acceptableTaskCount, taskMaxCount);
    }

    /// <summary>
    /// 计算未接取的任务数目
    /// </summary>
    private int AcceptableTaskCount(List<CampsiteTaskData> taskList)
    {
        int acceptableTaskCount = 0;
        // taskList must not be null. Null entries are skipped, so they never count as acceptable.
        for (int i = 0; i < taskList.Count; i++)
        {
            CampsiteTaskData taskData = taskList[i];
            if (taskData != null && taskData.CurState == UI_MultiDunCampsiteTask_Task_Logic.TaskState.UnactivedState)
            {
                acceptableTaskCount++;
            }
        }

        return acceptableTaskCount;
    }

    protected override void Update()
    {
        if (mView == null)
        {
            // Returns early until OpenUI or ShowCurTaskTips has assigned mView.
            return;
        }

        //如果还未刷新任务，动态计算刷新时间
        if (mView.MainInfoParent.activeSelf && mView.RefreshTime.gameObject.activeSelf && Time.frameCount % 2 == 0)    //每隔2帧刷新时间
        {
            // When server time reaches the refresh time, the label is hidden. It stays hidden,
            // because this branch only runs while the label is active.
            if (GameClient.ServerTime < mRefreshTaskTime)
            {
                string refreshCostTime = GUIBridge.ConvertToTimeString(mRefreshTaskTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS);
                mView.RefreshTime.text = LTLocalization.Get(920910007, refreshCostTime);
            }
            else
            {
                mView.RefreshTime.gameObject.SetActive(false);
            }
        }

        base.Update();
    }

    /// <summary>
    /// 更新当前委派任务
    /// </summary>
    private void UpdateCurTaskInfo(int pos, CampsiteTaskData curTaskInfo)
    {
        // The current task widget is spawned once under CurTaskParent and reused. If the spawn
        // returns null, mCurTask stays null.
        if (mCurTask == null)
        {
            GameObject curTasklogicTemp = GUIBridge.Instance.OpenUISync(GUIBridge.UI_CampsiteTaskTemplate, transform);
            if (curTasklogicTemp != null)
            {
                curTasklogicTemp.transform.parent = mView.CurTaskParent;
                curTasklogicTemp.transform.localScale = Vector3.one;
                curTasklogicTemp.transform.localPosition = Vector3.zero;
                mCurTask = curTasklogicTemp.AddComponent<UI_MultiDunCampsiteTask_Task_Logic>();
            }
        }

        // A null current task hides the widget and shows the no-task tip instead.
        if (curTaskInfo == null)
        {
            mView.CurTaskParent.gameObject.SetActive(false);
            mView.CurNoTaskTips.gameObject.SetActive(true);
        }
        else
        {
            mView.CurTaskParent.gameObject.SetActive(true);
            mView.CurNoTaskTips.gameObject.SetActive(false);
            // The current task gets position -1, unlock cost 0 and null callbacks.
            mCurTask.SetTaskInfo(pos, curTaskInfo.CurState, curTaskInfo.Desc, curTaskInfo.RewardIcon, curTaskInfo.CompleteInfo, curTaskInfo.ActiveNeedGold, PlayerPrefsBridge.Instance.Gold, 0, null, null);
        }
    }

    /// <summary>
    /// 更新委派任务列表
    /// </summary>
    public void UpdateTaskList(int maxTaskCount, List<CampsiteTaskData> taskListInfo, UIEventListener.VoidDelegate activeTaskDelegate, UIEventListener.VoidDelegate unlockTaskSlotDelegate)
    {
        //task槽最大数量，默认开启X槽
        int taskSlotMaxCount = Mathf.Max(Setting.MultiSetting.CampDefaultTaskSlot, Setting.MultiSetting.CampMaxTaskSlot);
        // Max and Min keep the two settings consistent in either order, e.g. default 3 and max 5
        // give a slot maximum of 5 and a default of 3.
        int taskSlotDefaultCount = Mathf.Min(Setting.MultiSetting.CampDefaultTaskSlot, Setting.MultiSetting.CampMaxTaskSlot);
        // The price index is the number of slots beyond the default, clamped to [0, Length-1], so
        // the price table needs at least one entry. E.g. default 3 with a 3-entry table picks
        // index 1 for 4 tasks and index 2 for 10 tasks.
        int unlockNextSlotCostCount = Mathf.Min(Setting.MultiSetting.CampTaskSlotDiamond.Length - 1, Mathf.Max(0, taskListInfo.Count - taskSlotDefaultCount));
        int unlockNextSlotCost = Setting.MultiSetting.CampTaskSlotDiamond[unlockNextSlotCostCount];
        maxTaskCount = Mathf.Max(maxTaskCount, taskListInfo.Count); //Unlock逻辑会增加task数目，故此处需要取较大值

        int acceptableTaskCount = AcceptableTaskCount(taskListInfo);
        // Shows acceptable tasks over slots, e.g. "2/4".
        mView.TaskNumInfo.text = acceptableTaskCount + "/" + maxTaskCount;

        int playerGold = PlayerPrefsBridge.Instance.Gold;

        //克隆任务对象
        GameObject taskLogicTemp = GUIBridge.Instance.OpenUISync(GUIBridge.UI_CampsiteTaskTemplate, transform);
        // The template is a working copy parented to this window and destroyed after all clones
        // exist. Instantiated clones are independent of it.
        taskLogicTemp.transform.SetParent(transform);
        GameObject taskTemp = null;
        UI_MultiDunCampsiteTask_Task_Logic taskLogic = null;
        Vector3 taskDefaultPos = Vector3.zero;

        // Widgets are reused by index, and only indices past mTaskList.Count are cloned, so the
        // list grows but never shrinks.
        for (int i = 0; i < taskListInfo.Count; i++)
        {
            if (i >= mTaskList.Count)
            {
                taskTemp = (GameObject)Instantiate(taskLogicTemp);
                taskTemp.transform.parent = mView.TaskListParent.transform;
                taskTemp.transform.localScale = Vector3.one;
                taskTemp.transform.localPosition = Vector3.zero;
                taskLogic = taskTemp.AddComponent<UI_MultiDunCampsiteTask_Task_Logic>();
                mTaskList.Add(taskLogic);
            }
            else
            {
                taskLogic = mTaskList[i];
            }

            // A null entry becomes a WaitForRefreshState slot with empty strings and a two-element
            // zero array.
            if (taskListInfo[i] == null)
            {
                taskLogic.SetTaskInfo(i, UI_MultiDunCampsiteTask_Task_Logic.TaskState.WaitForRefreshState, "", "", new int[2], 0, playerGold, unlockNextSlotCost, activeTaskDelegate, unlockTaskSlotDelegate);
            }
            else
            {
                taskLogic.SetTaskInfo(i, taskListInfo[i].CurState, taskListInfo[i].Desc, taskListInfo[i].RewardIcon, taskListInfo[i].CompleteInfo, taskListInfo[i].ActiveNeedGold, playerGold, unlockNextSlotCost, activeTaskDelegate, unlockTaskSlotDelegate);
            }

            taskLogic.gameObject.SetActive(true);
            taskLogic.transform.localPosition = taskDefaultPos;
            // Stacks slots downward, e.g. cellHeight 120 gives y 0, -120 and -240. taskDefaultPos
            // ends one cell below the last task, where the lock slot goes.
            taskDefaultPos -= mView.TaskListParent.cellHeight * Vector3.up;
        }

        UI_MultiDunCampsiteTask_Task_Logic lockTaskLogic = null;
        //关闭多余槽
        if (taskListInfo.Count < mTaskList.Count)
        {
            // The first surplus widget is kept as the lock-slot candidate; every later surplus
            // widget is hidden.
            for (int i = taskListInfo.Count; i < mTaskList.Count; i++)
            {
                if (lockTaskLogic == null)
                {
                    lockTaskLogic = mTaskList[i];
                }
                else
                {
                    mTaskList[i].gameObject.SetActive(false);
                }
            }
        }

        //如果没有达到禁用槽的数量，更新第一个Locak的Info
        if (taskSlotMaxCount <= taskListInfo.Count)
        {
            // At or above the slot maximum there is no lock slot, so the candidate is hidden as
            // well.
            if (lockTaskLogic != null)
            {
                lockTaskLogic.gameObject.SetActive(false);
            }
        }
        else
        {
            // Below the maximum, a lock slot is cloned when no surplus widget exists. It joins
            // mTaskList, so a later update reuses it as a task slot or as the lock candidate.
            if (lockTaskLogic == null)
            {
                taskTemp = (GameObject)Instantiate(taskLogicTemp);
                taskTemp.transform.parent = mView.TaskListParent.transform;
                taskTemp.transform.localScale = Vector3.one;
                taskTemp.transform.localPosition = taskDefaultPos;
                lockTaskLogic = taskTemp.AddComponent<UI_MultiDunCampsiteTask_Task_Logic>();
                mTaskList.Add(lockTaskLogic);
            }

            if (lockTaskLogic != null)
            {
                // The lock slot gets position -100, LockState and the current unlock price with
                // both callbacks.
                lockTaskLogic.SetTaskInfo(-100, UI_MultiDunCampsiteTask_Task_Logic.TaskState.LockState, "", "", new int[2], 0, playerGold, unlockNextSlotCost, activeTaskDelegate, unlockTaskSlotDelegate);
                lockTaskLogic.gameObject.SetActive(true);
                lockTaskLogic.transform.localPosition = taskDefaultPos;
            }
        }

        //所有克隆对象设置完成了，模板已经没用，故可以删除
        DestroyImmediate(taskLogicTemp);
        taskLogicTemp = null;
    }

    /// <summary>
    /// 创建任务的按钮的状态
    /// </summary>
    /// <param name="createTaskCostDiamond">创建任务需要消耗的钻石</param>
    /// <param name="curTaskCount">当前任务数量</param>
    /// <param name="maxTaskCount">可创建任务的最大值</param>
    private void UpdateCreateTaskBtnState(int createTaskCostDiamond, int curTaskCount, int maxTaskCount)
    {
        // The cost is shown with a leading minus, e.g. 50 becomes "-50".
        mView.CreateTaskCostDiamond.text = "-" + createTaskCostDiamond;

        bool taskNumIsMax = (curTaskCount >= maxTaskCount);  //任务数目是否已经到上限
        bool costDiamondIsEnough = (PlayerPrefsBridge.Instance.TotalDiamond >= createTaskCostDiamond);  //消耗钻石是否充足

        // The max-reached tip depends only on the acceptable-task count, not on the diamond check.
        mView.TaskNumIsMax.gameObject.SetActive(taskNumIsMax);

        // Both conditions must hold to enable the button. Otherwise the button and its collider
        // are deactivated together.
        if (taskNumIsMax == false && costDiamondIsEnough)
        {
            GUIBridge.ActiveBtn(mView.CreateTaskBtn, true, Color.white);
            GUIBridge.ActiveCollider(mView.CreateTaskBtn);
        }
        else
        {
            GUIBridge.DeactiveBtn(mView.CreateTaskBtn, true, Color.white);
            GUIBridge.DeactiveCollider(mView.CreateTaskBtn);
        }
    }

    /// <summary>
    /// 显示当前任务详情
    /// </summary>
    public void ShowCurTaskTips(CampsiteTaskData curTaskData, UIEventListener.VoidDelegate quitDelegate)
    {
        //储存Wnd中的控件引用
        mView = gameObject.GetComponent<UI_MultiDungeonsCampsiteTask_View>();
        // This picks up the task widget already spawned under CurTaskParent by UpdateCurTaskInfo,
        // or null so that UpdateCurTaskInfo creates it later.
        mCurTask = mView.CurTaskParent.GetComponentInChildren<UI_MultiDunCampsiteTask_Task_Logic>(true);

        //设置按钮操作时给的回调
        UIEventListener.Get(mView.CurTaskInfo_QuitBtn).onClick = quitDelegate;

        // Any previous detail widget is destroyed before a new one is spawned, so repeated calls
        // do not stack widgets.
        UI_MultiDunCampsiteTask_Task_Logic oldTaskInfo = mView.CurTaskInfo_TaskParent.GetComponentInChildren<UI_MultiDunCampsiteTask_Task_Logic>(true);
        if (oldTaskInfo != null)
        {
            Destroy(oldTaskInfo.gameObject);
        }

        if (curTaskData != null)
        {
            GameObject curTaskTemp = GUIBridge.Instance.OpenUISync(GUIBridge.UI_CampsiteTaskTemplate, mView.CurTaskInfo_TaskParent);
            UI_MultiDunCampsiteTask_Task_Logic mCurTaskInfo = null;
            if (curTaskTemp != null)
            {
                curTaskTemp.transform.parent = mView.CurTaskInfo_TaskParent;
                curTaskTemp.transform.localScale = Vector3.one;
                curTaskTemp.transform.localPosition = Vector3.zero;
                mCurTaskInfo = curTaskTemp.AddComponent<UI_MultiDunCampsiteTask_Task_Logic>();
                // Like the main page's current task, the detail copy gets position -1, cost 0 and
                // no callbacks.
                mCurTaskInfo.SetTaskInfo(-1, curTaskData.CurState, curTaskData.Desc, curTaskData.RewardIcon, curTaskData.CompleteInfo, curTaskData.ActiveNeedGold, PlayerPrefsBridge.Instance.Gold, 0, null, null);
            }
        }

        // The page starts 430 units down and moves to local zero in 0.3 seconds. iTween then calls
        // ActiveCurTaskTipsCloseBtn on this object by name, so that method name must match the
        // oncomplete string.
        mView.CurTaskInfoParent.transform.localPosition = mHideCurTaskWndPos;
        Hashtable args = new Hashtable();
        args.Add("position", Vector3.zero);
        args.Add("islocal", true);
        args.Add("time", 0.3f);
        args.Add("easetype", iTween.EaseType.easeOutCirc);
        args.Add("oncomplete", "ActiveCurTaskTipsCloseBtn");
        args.Add("oncompletetarget", gameObject);
        iTween.MoveTo(mView.CurTaskInfoParent, args);
        // The main page is hidden while the detail page is shown. This also stops the countdown
        // refresh in Update.
        mView.MainInfoParent.SetActive(false);
        mView.CurTaskInfoParent.SetActive(true);
    }

    /// <summary>
    /// 激活关闭按钮
    /// </summary>
    void ActiveCurTaskTipsCloseBtn()
    {
        // Invoked by iTween when the slide-in completes, so the quit button appears only after the
        // page arrives.
        mView.CurTaskInfo_QuitBtn.SetActive(true);
    }

    /// <summary>
    /// 退出当前任务详情
    /// </summary>
    public void CloseCurTaskTips()
    {
        mView.CurTaskInfo_QuitBtn.SetActive(false);
        // Stopping iTween before the slide-out keeps an unfinished slide-in from completing and
        // re-showing the quit button.
        iTween.Stop(mView.CurTaskInfoParent);
        Hashtable args = new Hashtable();
        args.Add("position", mHideCurTaskWndPos);
        args.Add("islocal", true);
        args.Add("time", 0.28f);
        args.Add("easetype", iTween.EaseType.easeOutCirc);
        iTween.MoveTo(mView.CurTaskInfoParent, args); ;

        // ClosedUI is called right after the slide-out starts, not when it completes.
        ClosedUI();
    }
}
