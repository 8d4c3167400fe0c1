using UnityEngine;

/// <summary>
/// Bindings for a single social friend entry.
/// </summary>
public class UI_FBFriend_FriendInfo_View : MonoBehaviour
{
    /// <summary>
    /// 获取体力按钮
    /// </summary>
    public GameObject GetBtn;
    /// <summary>
    /// 赠送体力按钮
    /// </summary>
    public GameObject SendBtn;
    /// <summary>
    /// 赠送体力按钮标题
    /// </summary>
    public UILabel SendBtnLabel;
    /// <summary>
    /// 玩家名字
    /// </summary>
    public UILabel PlayerName;
    /// <summary>
    /// 玩家等级
    /// </summary>
    public UILabel PlayerLv;
    /// <summary>
    /// 玩家头像
    /// </summary>
    public UITexture PlayerIcon;
    /// <summary>
    /// 上一次登录时间
    /// </summary>
    public UILabel LastLoginTime;
    /// <summary>
    /// 主线通关层级
    /// </summary>
    public UILabel ChapterLv;
    /// <summary>
    /// 无限试炼通关层级
    /// </summary>
    public UILabel EndlessLv;
    /// <summary>
    /// 试炼段位
    /// </summary>
    public UISprite PVPLv;
    /// <summary>
    /// 好友界面，最高的Y轴坐标
    /// </summary>
    public Transform MaxTran;
    /// <summary>
    /// 好友界面，最低的Y轴坐标
    /// </summary>
    public Transform MinTran;

}
