/*
 * Holds the campsite task window's references: a quit button, task count and refresh time labels,
 * a UIGrid task list, a create button with its diamond cost, tip labels, and a current-task area
 * with its own info panel.
 */
using UnityEngine;


public class UI_MultiDungeonsCampsiteTask_View : MonoBehaviour
{
    public GameObject QuitBtn ;

    public GameObject MainInfoParent ;

    public UILabel TaskNumInfo ;

    public UILabel RefreshTime ;

    public UIGrid TaskListParent ;

    public GameObject CreateTaskBtn ;

    public UILabel CreateTaskCostDiamond ;

    public UILabel TaskNumIsMax ;

    public UILabel CurNoTaskTips ;

    public Transform CurTaskParent ;

    public GameObject CurTaskInfoParent ;

    public GameObject CurTaskInfo_QuitBtn ;

    public Transform CurTaskInfo_TaskParent ;

}
