using UnityEngine;

/// <summary>
/// Bindings for the social friend screen with its invite and friend tabs.
/// </summary>
public class UI_FBFriend_View : MonoBehaviour
{
    /// <summary>
    /// 退出按钮
    /// </summary>
    public GameObject QuitBtn;
    /// <summary>
    /// 标签按钮组
    /// </summary>
    public GameObject[] TagBtn;
    /// <summary>
    /// 邀请任务界面标签
    /// </summary>
    public GameObject[] InviteTag;
    /// <summary>
    /// 好友面板标签
    /// </summary>
    public GameObject[] FriendTag;
    /// <summary>
    /// 邀请界面
    /// </summary>
    public GameObject InvitePanel;
    /// <summary>
    /// 好友界面
    /// </summary>
    public GameObject FriendPanel;
    /// <summary>
    /// 提示界面
    /// </summary>
    public GameObject TipsPanel;
    /// <summary>
    /// 邀请任务父节点
    /// </summary>
    public UIGrid TaskParent;
    /// <summary>
    /// 邀请任务模板
    /// </summary>
    public GameObject InviteTaskTemple;
    /// <summary>
    /// 邀请任务登录状态
    /// </summary>
    public GameObject Invite_LoginBtn;
    /// <summary>
    /// 邀请任务邀请状态
    /// </summary>
    public GameObject Invite_InviteBtn;
    /// <summary>
    /// 好友列表父节点
    /// </summary>
    public UIWrapContent FriendParent;
    /// <summary>
    /// 好友元素模板
    /// </summary>
    public GameObject FriendTemple;
    /// <summary>
    /// 好友界面提示可登录好友有新好友食堂
    /// </summary>
    public GameObject Friend_LoginBtn;
    /// <summary>
    /// 好友界面好友已经登录提示
    /// </summary>
    public GameObject Friend_Alreadylogin;
    /// <summary>
    /// 可领取好友体力数量描述
    /// </summary>
    public UILabel Friend_GetRewardNum;
    /// <summary>
    /// Tips界面碰撞体
    /// </summary>
    public GameObject TipsCollider;
    /// <summary>
    /// Tips显示的文字内容
    /// </summary>
    public UILabel TipsLabel;
    /// <summary>
    /// 滑动条
    /// </summary>
    public UIProgressBar Slider;
}
