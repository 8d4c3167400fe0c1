/*
 * Holds one campsite task row's references, split into unlock, lock and wait-for-refresh info
 * parents, each with its own button or cost label. No method here chooses which parent is shown.
 */
using UnityEngine;


public class UI_MultiDunCampsiteTask_Task_View : MonoBehaviour {

    public GameObject UnlockInfoParent;

    public UILabel TaskDesc;

    public UILabel ActiveTaskCostGold;

    public GameObject ActiveTaskCostGoldParent;

    public UITexture TaskRewardIcon;

    public GameObject ActiveTaskBtn;

    public GameObject ActivedBg;

    public GameObject LockInfoParent;

    public GameObject LockTaskBtn;

    public UILabel UnlockTaskCostDiamond;

    public GameObject WaitForRefreshInfoParent;
}
