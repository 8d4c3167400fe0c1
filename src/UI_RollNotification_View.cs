using UnityEngine;

/// <summary>
/// 模拟他人建造的建筑滚屏
/// </summary>
public class UI_RollNotification_View : MonoBehaviour {

    /// <summary>
    /// 显示消息内容的根节点
    /// </summary>
    public GameObject DisplayNode;

    /// <summary>
    /// Template that each scrolling message is copied from.
    /// </summary>
    public UILabel NotificationTemple;

    /// <summary>
    /// 滚动消息的边界
    /// </summary>
    public UIWidget InfoTail;

    /// <summary>
    /// 消息创建的位置
    /// </summary>
    public Vector3 CreatePos;

    /// <summary>
    /// 两条消息之间的距离
    /// </summary>
    public float Distance;

    /// <summary>
    /// 消息滚动的速度
    /// </summary>
    public float MoveSpeed = 3;
}
