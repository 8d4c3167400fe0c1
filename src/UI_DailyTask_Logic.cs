/*
 * Shows two tabbed task lists in a pooled scroll view. Tab 0 displays the list held in mDuideTask
 * and tab 1 the list held in mDailyTask. OpenUI stores the delegates and lists, then switches to
 * tab 0. _OnChangeTag swaps the tab states, saves and restores each tab's scroll position, and
 * rebuilds the rows through RefeshTaskList. Rows come from a pool in mTaskObjList: CreatTaskObj
 * clones a template, SetTaskVelue fills a row from task data, and SetObjSort reorders the rows by
 * completion state. RefeshTaskData only edits the stored lists and leaves the rows as they are.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_DailyTask_Logic : BaseUIView
{
    private UI_DailyTask_View mView;    //所有要赋值的游戏对象等会统一放在这里，写逻辑层时引用它
    UIEventListener.VoidDelegate mGetTaskRewardListener; //领取任务
    UIEventListener.VoidDelegate mTaskGuideListener;  // 跳转任务
    UIEventListener.BoolDelegate mPressIconDelegate;   //按压道具
    [HideInInspector]
    public UI_DailyTaskView_Task_Logic LastClickTask;
    /// <summary>
    /// Pool of row objects. Rows are hidden rather than destroyed, and the pool grows only through
    /// CreatTaskObj.
    /// </summary>
    private List<UI_DailyTaskView_Task_Logic> mTaskObjList;
    private List<GameApp.LobbyFunction> mUnlockFuncList;
    /// <summary>
    /// Inactive template row that CreatTaskObj clones. It is created once, on the first call.
    /// </summary>
    private UI_DailyTaskView_Task_Logic tempUI;
    private List<WelbeDex.Classes.DataDesc.Serialize.Task> mDailyTask = new List<WelbeDex.Classes.DataDesc.Serialize.Task>();   //每日任务
    private List<WelbeDex.Classes.DataDesc.Serialize.Task> mDuideTask = new List<WelbeDex.Classes.DataDesc.Serialize.Task>();  //指引任务

    string GotoPVPStr = "PVP";
    string GotoDrawCardStr = "DrawCard";
    string GotoEndlessTowerStr = "EndlessTower";
    string GotoKitchenStr = "CombainFood";

    private float mDailyBar = 0; //记录滑动条位置
    private float mDuideBar = 0; //记录滑动条位置

    int pos = -1;

    /// <summary>
    /// 打开每日任务View界面
    /// </summary>
    /// <param name="backBtnDelegate">Back按键指向方法</param>
    /// <param name="taskRewardDelegate">领取任务奖励</param>
    /// <param name="taskGuideDelegate">前往任务引导站</param>
    /// <param name="unlockFuncList">解锁功能按钮</param>
    public void OpenUI(UIEventListener.VoidDelegate backBtnDelegate, UIEventListener.VoidDelegate taskRewardDelegate, UIEventListener.VoidDelegate taskGuideDelegate, UIEventListener.BoolDelegate pressIconDelagete, List<GameApp.LobbyFunction> unlockFuncList, List<WelbeDex.Classes.DataDesc.Serialize.Task> dailyList, List<WelbeDex.Classes.DataDesc.Serialize.Task> duideList)
    {
        base.OpenUI();
        mView = this.gameObject.GetComponent<UI_DailyTask_View>();
        //返回按钮
        UIEventListener.Get(mView.Quit).onClick = backBtnDelegate;

        for (var i = 0; i < mView.TaskTag.Length; i++)
        {
            UIEventListener.Get(mView.TaskTag[i].gameObject).onClick = _OnChangeTag;
        }

        // The lists are kept by reference, so the Clear calls in CloseUI also empty the caller's
        // lists.
        mUnlockFuncList = unlockFuncList;   //解锁功能按钮
        mPressIconDelegate = pressIconDelagete;
        mGetTaskRewardListener = taskRewardDelegate;
        mTaskGuideListener = taskGuideDelegate;

        mDailyTask = dailyList;
        mDuideTask = duideList;    //任务内容

        // Tab 1 stays hidden until the player's main chapter index reaches the unlock setting. Tab
        // 0 is always shown and always selected on open.
        bool isShowDaily = PlayerPrefsBridge.Instance.MainChapterIdx >= GameSetting.Instance.EverydayTaskUnlock;
        mView.TaskTag[1].gameObject.SetActive(isShowDaily);
        _OnChangeTag(mView.TaskTag[0].gameObject);
    }

    /// <summary>
    /// 关闭每日任务View界面
    /// </summary>
    /// <param name="delay">延迟delay后执行</param>
    public void CloseUI(float delay = 0.0f)
    {
        // Must run after OpenUI, since mView and mUnlockFuncList are set only there.
        UIEventListener.Get(mView.Quit).onClick = null;    //返回按钮
        mGetTaskRewardListener = null;
        mTaskGuideListener = null;
        mPressIconDelegate = null;
        mUnlockFuncList.Clear();

        mDailyTask.Clear();
        mDuideTask.Clear();
        base.ClosedUI(delay);
    }

    /// <summary>
    ///点击TAB按钮
    /// </summary>
    /// <param name="btn"></param>
    private void _OnChangeTag(GameObject btn)
    {
        // Any button other than tab 0 counts as tab 1.
        bool isSelectDaily = (btn == mView.TaskTag[0].gameObject);
        int selectID = isSelectDaily ? 0 : 1;
        mView.TaskTag[selectID].SetSelectedState();
        int otherID = isSelectDaily ? 1 : 0;
        mView.TaskTag[otherID].SetUnselectedState();

        // The scroll value is read before the rows are rebuilt, so it belongs to the tab being
        // left. Choosing tab 0 saves it into mDailyBar, which is the slot read back when tab 1 is
        // chosen again.
        UIScrollBar dailyBar = mView.DailyTaskList.verticalScrollBar as UIScrollBar;
        if (dailyBar != null)
        {
            if (isSelectDaily)
                mDailyBar = dailyBar.value;
            else
                mDuideBar = dailyBar.value;
        }

        if (isSelectDaily)
        {
            RefeshTaskList(mDuideTask);
        }
        else
        {
            RefeshTaskList(mDailyTask);
        }
        // Reposition and ResetPosition move the view back to the top, so the saved value for the
        // newly selected tab is applied only after them.
        mView.DailyTaskParent.Reposition();
        mView.DailyTaskList.ResetPosition();

        var selectBar = isSelectDaily ? mDuideBar : mDailyBar;             //记录每日和指引的滑动栏
        if (dailyBar != null)
            dailyBar.value = selectBar;

        // Each tab's tips marker lights when its list holds a task whose FinishAmount is at or
        // above Objective1.
        mView.TaskTag[0].NewTips.SetActive(GetIsShowNewTips(mDuideTask));
        mView.TaskTag[1].NewTips.SetActive(GetIsShowNewTips(mDailyTask));
    }

    private void RefeshTaskList(List<WelbeDex.Classes.DataDesc.Serialize.Task> list)
    {
        // Every pooled row is hidden first. Only the rows filled below become visible again.
        if (mTaskObjList != null)
        {
            for (var i = 0; i < mTaskObjList.Count; i++)
            {
                mTaskObjList[i].ClearEff();
                mTaskObjList[i].gameObject.SetActive(false);
            }
        }

        UI_DailyTaskView_Task_Logic newTaskObj;
        for (int i = 0; i < list.Count; i++)
        {
            // Tasks whose unlock chapter is above the player's main chapter are skipped, but their
            // index is still consumed, so pooled row i is tied to list position i.
            if (list[i] == null || PlayerPrefsBridge.Instance.MainChapterIdx < list[i].UnlockChapterIdx)
                continue;
            WelbeDex.Classes.DataDesc.Serialize.Task task = list[i];
            if (task == null)
                continue;
            // A pooled row is reused when one exists at index i. Otherwise a new one is cloned and
            // appended.
            if (mTaskObjList != null && i < mTaskObjList.Count)
            {
                newTaskObj = mTaskObjList[i];
            }
            else
            {
                newTaskObj = CreatTaskObj();
            }

            SetTaskVelue(newTaskObj, list[i], mGetTaskRewardListener, mTaskGuideListener);
        }
        // Sorting also covers hidden pooled rows, because it walks the whole pool.
        SetObjSort();
    }

    // 每日任务用的-------------------------------
    /// <summary>
    /// TaskObjt设置赋值
    /// </summary>
    /// <param name="obj">TaskObjt</param>
    /// <param name="task">Task数据</param>
    void SetTaskVelue(UI_DailyTaskView_Task_Logic obj, WelbeDex.Classes.DataDesc.Serialize.Task task, UIEventListener.VoidDelegate taskRewardDelegate, UIEventListener.VoidDelegate taskGuideDelegate)
    {
        List<WelbeDex.Classes.DataDesc.Serialize.Goods> taskRewardGoods = new List<WelbeDex.Classes.DataDesc.Serialize.Goods>();
        WelbeDex.Classes.DataDesc.Serialize.Goods reward = null;
        // The chest's AppearanceIdx and AppearanceAmount arrays are read in parallel. Entries with
        // an index of 0 or below are skipped, and each goods copy gets its Count from the matching
        // amount.
        WelbeDex.Classes.DataDesc.Serialize.Chest rewardChest = (WelbeDex.Classes.DataDesc.Serialize.Chest)WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(task.RewardChestIdx);
        for (int a = 0; a < rewardChest.AppearanceIdx.Length; a++)
        {
            if (rewardChest.AppearanceIdx[a] > 0)
            {
                reward = WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(rewardChest.AppearanceIdx[a]);
                if (reward != null)
                {
                    reward.Count = rewardChest.AppearanceAmount[a];
                    taskRewardGoods.Add(reward);
                }
            }
        }

        // The goto button is enabled only when its target lobby function is unlocked.
        bool activeTaskGoto = TaskGotoBtnAcitve(task.Goto, mUnlockFuncList);
        Vector2 posTemp = new Vector2(0.79f, 0.35f);
        //创建任务实例
        obj.CreateTask(task.Name, task.Description, task.Objective1, task.FinishAmount, taskRewardGoods, task.Goto, (task.FinishAmount < 0), activeTaskGoto, posTemp, taskRewardDelegate, taskGuideDelegate, task);
        obj.SetRewardsDelegate(mPressIconDelegate);

        UI_DailyTaskView_Task_View taskView = obj.GetComponent<UI_DailyTaskView_Task_View>();
        if (taskView != null)
        {
            // Both buttons and the row are named after the task Idx, so the shared click
            // delegates, which receive only the clicked GameObject, can tell which task was
            // clicked.
            taskView.GotoBtnListener.gameObject.name = task.Idx.ToString();
            taskView.ReciveBtnListener.gameObject.name = task.Idx.ToString();
        }
        obj.gameObject.name = task.Idx.ToString();
        obj.gameObject.SetActive(true);
    }

    private UI_DailyTaskView_Task_Logic CreatTaskObj()
    {
        if (mTaskObjList == null)
        {
            mTaskObjList = new List<UI_DailyTaskView_Task_Logic>();
            // The template is opened under the parent of DailyTaskParent, not inside it, and is
            // deactivated so it never shows as a row. Its clones start inactive until SetTaskVelue
            // activates them.
            GameObject tempObj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_TaskElement, mView.DailyTaskParent.transform.parent);
            tempUI = tempObj.GetComponent<UI_DailyTaskView_Task_Logic>();
            if (tempUI == null)
                tempUI = tempObj.AddComponent<UI_DailyTaskView_Task_Logic>();
            tempUI.gameObject.SetActive(false);
        }
        UI_DailyTaskView_Task_Logic taskObj = GameObject.Instantiate(tempUI) as UI_DailyTaskView_Task_Logic;
        
        if (taskObj != null)
        {
            // Scale and position are reset after reparenting so the clone sits at the grid's local
            // origin before Reposition lays it out.
            taskObj.transform.parent = mView.DailyTaskParent.transform;
            taskObj.transform.localScale = Vector3.one;
            taskObj.transform.localPosition = Vector3.zero;
            mTaskObjList.Add(taskObj);
        }

        return taskObj;
    }

    public bool TaskGotoBtnAcitve(string gotoDir, List<GameApp.LobbyFunction> unlockFuncList)
    {
        // Only the PVP, DrawCard and kitchen targets are gated. Any other Goto value, including
        // the endless tower string, returns true.
        if (gotoDir == GotoPVPStr)
            return unlockFuncList.Contains(GameApp.LobbyFunction.PVP);
        if (gotoDir == GotoDrawCardStr)
            return unlockFuncList.Contains(GameApp.LobbyFunction.DrawCard);
        if (gotoDir == GotoKitchenStr)
            return unlockFuncList.Contains(GameApp.LobbyFunction.Kitchen);
        return true;
    }

    /// <summary>
    /// Sets sibling order in three groups: FinishAmount at or above Objective1 comes first, then
    /// FinishAmount of 0 or more, then negative FinishAmount. For example, with Objective1 = 5,
    /// rows with FinishAmount 5, 3 and -1 fall into the first, second and third groups. Within a
    /// group, rows keep their pool order.
    /// </summary>
    void SetObjSort()
    {
        if (mTaskObjList == null)
            return;

        List<UI_DailyTaskView_Task_Logic> unComplet = new List<UI_DailyTaskView_Task_Logic>();    //未完成
        List<UI_DailyTaskView_Task_Logic> uncliam = new List<UI_DailyTaskView_Task_Logic>();      //已完成，未领取
        List<UI_DailyTaskView_Task_Logic> cliamed = new List<UI_DailyTaskView_Task_Logic>();      //已完成，已领取

        for (int i = 0; i < mTaskObjList.Count; i++)
        {
            if (mTaskObjList[i].task.FinishAmount >= mTaskObjList[i].task.Objective1)
            {
                uncliam.Add(mTaskObjList[i]);
            }
            else if ( mTaskObjList[i].task.FinishAmount >= 0)
                unComplet.Add(mTaskObjList[i]);
            else
            {
                cliamed.Add(mTaskObjList[i]);
            }
        }

        int t = 0;
        for (int i = 0; i < uncliam.Count; i++)
        {
            uncliam[i].transform.SetSiblingIndex(t);
            t++;
        }
        for (int i = 0; i < unComplet.Count; i++)
        {
            unComplet[i].transform.SetSiblingIndex(t);
            t++;
        }
        for (int i = 0; i < cliamed.Count; i++)
        {
            cliamed[i].transform.SetSiblingIndex(t);
            t++;
        }
    }

    /// <summary>
    /// Linear search over the whole pool, hidden rows included. Returns the first row whose task
    /// Idx matches, or null when nothing matches or no row was ever created.
    /// </summary>
    public UI_DailyTaskView_Task_Logic GetTaskObjByID(int taskID)
    {
        if (mTaskObjList == null)
            return null;
        UI_DailyTaskView_Task_Logic tempTask = null;
        for (int i = 0; i < mTaskObjList.Count; i++)
        {
            if (mTaskObjList[i].task.Idx == taskID)
            {
                tempTask = mTaskObjList[i];
                break;
            }
        }
        return tempTask;
    }

    /// <summary>
    /// 刷新任务数据
    /// </summary>
    /// <param name="overTask">完成的任务数据，为空时刷新本地数据</param>
    public void RefeshTaskData(WelbeDex.Classes.DataDesc.Serialize.Task overTask)
    {
        // When a task is given, matching daily entries are replaced in place, while a matching
        // guide entry is removed from its list. When none is given, LastClickTask's task is
        // removed from both lists, so LastClickTask must be set before that call.
        if (overTask != null)
        {
            for (int i = 0; i < mDailyTask.Count; i++)      //每日任务
            {
                if (overTask.Idx == mDailyTask[i].Idx)
                {
                    mDailyTask[i] = overTask;
                }
            }
            for (int i = 0; i < mDuideTask.Count; i++)      //指引任务
            {
                if (overTask.Idx == mDuideTask[i].Idx)
                {
                    mDuideTask[i] = overTask;
                    mDuideTask.Remove(overTask);
                }
            }
        }
        else
        {
            mDailyTask.Remove(LastClickTask.task);
            mDuideTask.Remove(LastClickTask.task);
        }
    }

    /// <summary>
    /// Returns on the first task found at or above its objective. An empty list gives false.
    /// </summary>
    private bool GetIsShowNewTips(List<WelbeDex.Classes.DataDesc.Serialize.Task> taskList)
    {
        for (int i = 0; i < taskList.Count; i++)
        {
            if (taskList[i].FinishAmount >= taskList[i].Objective1)
                return true;
        }
        return false;
    }
}
