/*
 * Fills one task slot of a campsite task list. From the state, description, progress, costs,
 * reward icon and click handlers passed in, it shows the matching layout, progress text and reward
 * texture. The public SetTaskInfo is the entry point. It caches the view, then runs the state
 * layout, the icon and text setup, and the gold check in turn.
 */
using UnityEngine;

public class UI_MultiDunCampsiteTask_Task_Logic : MonoBehaviour
{
    private UI_MultiDunCampsiteTask_Task_View mView;
    public enum TaskState
    {
        LockState,
        ActivedState,
        UnactivedState,
        WaitForRefreshState,
        CompletedState,
    }

    /// <summary>
    /// taskCompleteInfo must hold at least two entries: index 0 is the completed count and index 1
    /// is the target.
    /// </summary>
    public void SetTaskInfo(int taskPos, 
        TaskState taskState, 
        string tastDesc, 
        string tastRewardIcon,
        int [] taskCompleteInfo, 
        int needGold, int curPlayerGold, 
        int needDiamond,
        UIEventListener.VoidDelegate activeTaskDelegate,
        UIEventListener.VoidDelegate unlockTaskDelegate)
    {
        if (mView==null)
        {
            mView = gameObject.GetComponent<UI_MultiDunCampsiteTask_Task_View>();
        }
        UIEventListener.Get(mView.ActiveTaskBtn).onClick = activeTaskDelegate;
        UIEventListener.Get(mView.LockTaskBtn).onClick = unlockTaskDelegate;
        // The activate button carries the slot position as its name.
        mView.ActiveTaskBtn.name = taskPos.ToString();
        SetTaskState(taskState);
        SetTaskInfo(tastRewardIcon, tastDesc, taskCompleteInfo[1], taskCompleteInfo[0], needDiamond);
        SetTaskCanActiveState(needGold, curPlayerGold);
       
    }

    /// <summary>
    /// CompletedState and ActivedState share one layout. LockState switches only the three parent
    /// groups and leaves the inner buttons and backgrounds as they were.
    /// </summary>
    void SetTaskState(TaskState taskState)
    {
        switch (taskState)
        {
            case TaskState.LockState:
            {
                mView.LockInfoParent.SetActive(true);
                mView.UnlockInfoParent.SetActive(false);
                mView.WaitForRefreshInfoParent.SetActive(false);
            }break;
            case TaskState.UnactivedState:
            {
                mView.LockInfoParent.SetActive(false);
                mView.UnlockInfoParent.SetActive(true);
                mView.WaitForRefreshInfoParent.SetActive(false);
                mView.ActivedBg.SetActive(false);
                mView.ActiveTaskCostGoldParent.SetActive(true);
                mView.ActiveTaskBtn.SetActive(true);
            }break;
            case TaskState.CompletedState:
            case TaskState.ActivedState:
            {
                mView.LockInfoParent.SetActive(false);
                mView.UnlockInfoParent.SetActive(true);
                mView.WaitForRefreshInfoParent.SetActive(false);
                mView.ActivedBg.SetActive(true);
                mView.ActiveTaskCostGoldParent.SetActive(false);
                mView.ActiveTaskBtn.SetActive(false);
            }break;
            case TaskState.WaitForRefreshState:
            {
                mView.LockInfoParent.SetActive(false);
                mView.UnlockInfoParent.SetActive(false);
                mView.WaitForRefreshInfoParent.SetActive(true);
                mView.ActivedBg.SetActive(false);
                mView.ActiveTaskCostGoldParent.SetActive(false);
                mView.ActiveTaskBtn.SetActive(false);
            }break;
        }
    }

    void SetTaskInfo(string taskIcon, string taskDesc, int totleNum, int completedNum, int unlockCast)
    {
        // The previous reward texture is destroyed and cleared before the asynchronous load, so a
        // failed load leaves the icon empty.
        if (mView.TaskRewardIcon.mainTexture != null)
        {
            GameObject.Destroy(mView.TaskRewardIcon.mainTexture);
            mView.TaskRewardIcon.mainTexture = null;
        }
        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, taskIcon,
            (tex) =>
            {
                if (tex != null)
                {
                    mView.TaskRewardIcon.mainTexture = tex;
                }
                return;
            });

        taskDesc = "[000000]"+taskDesc+"[-]";

        string taskDescStr = string.Empty;
        // A met target shows the target in green for both numbers, so 7 of 5 reads as 5 of 5.
        // Otherwise the completed count is shown in red.
        if (completedNum >= totleNum)
        {
            taskDescStr = LTLocalization.Get(920910025, new object[] { taskDesc, "[00ff00]" + totleNum + "[-]", "[000000]" + totleNum + "[-]" });
        }
        else if (completedNum < totleNum)
        {
            taskDescStr = LTLocalization.Get(920910025, new object[] { taskDesc, "[ff0000]" + completedNum + "[-]", "[000000]"+ totleNum + "[-]" });
        }
        mView.TaskDesc.text = taskDescStr;
        mView.UnlockTaskCostDiamond.text = unlockCast.ToString();
    }

    /// <summary>
    /// Gold equal to the cost is enough: with 100 needed and 100 held, the cost shows green and the
    /// button is enabled. When the cost is higher than the gold held, the button and its collider
    /// are disabled and the cost shows in red.
    /// </summary>
    void SetTaskCanActiveState(int needGold, int curGold)
    {
        string currGold = string.Empty;
        if (needGold > curGold)
        {
            currGold = "[ff0000]-" + needGold + "[-]";
            GUIBridge.DeactiveBtn(mView.ActiveTaskBtn, true, Color.white);
            GUIBridge.DeactiveCollider(mView.ActiveTaskBtn);
        }
        else
        {
            currGold = "[0A9E00]-" + needGold + "[-]";
            GUIBridge.ActiveBtn(mView.ActiveTaskBtn, true, Color.white);
            GUIBridge.ActiveCollider(mView.ActiveTaskBtn);
        }
        mView.ActiveTaskCostGold.text = currGold;
    }
}
