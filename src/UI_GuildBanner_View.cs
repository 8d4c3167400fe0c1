using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.GUI;

/// <summary>
/// 公会更换旗帜界面视图脚本
/// </summary>
public class UI_GuildBanner_View : MonoBehaviour
{
    /// <summary>
    /// 退出按钮
    /// </summary>
    public GameObject    Quit;

    /// <summary>
    /// 标题文字
    /// </summary>
    public UILabel TitleLabel;

    /// <summary>
    /// 更换文字
    /// </summary>
    public UILabel ChangeLabel;

    /// <summary>
    /// 公会旗帜表UIGrid
    /// </summary>
    public UIGrid IconGrid;

    /// <summary>
    /// 公会旗帜表模板
    /// </summary>
    public UI_GuildCreate_Icon_View IconTemp;

    /// <summary>
    /// 公会旗帜表滚动条
    /// </summary>
    public UIScrollBar IconScro;

    /// <summary>
    /// 选择图标按钮
    /// </summary>
    public GameObject   ChooseIconBtn;
    
    // 关闭图标按钮
    public GameObject   CloseIconBtn;

    /// <summary>
    /// 更换公会旗帜需要费用
    /// </summary>
    public UILabel ChangeMoney;
}
