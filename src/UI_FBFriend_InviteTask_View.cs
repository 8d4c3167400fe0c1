using UnityEngine;

/// <summary>
/// Bindings for a single invite task entry.
/// </summary>
public class UI_FBFriend_InviteTask_View : MonoBehaviour
{
    /// <summary>
    /// 领取按钮
    /// </summary>
    public GameObject GetBtn;
    /// <summary>
    /// 任务次数描述
    /// </summary>
    public UILabel Count;
    /// <summary>
    /// 任务名称
    /// </summary>
    public UILabel TaskName;
    /// <summary>
    /// 任务要求
    /// </summary>
    public UILabel TaskDsc;
    /// <summary>
    /// 任务奖励
    /// </summary>
    public Transform GoodsParent;
    /// <summary>
    /// 完成百分比
    /// </summary>
    public UILabel Percent;
}
