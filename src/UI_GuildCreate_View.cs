using WelbeDex.Classes.DataDesc.Loader;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.GUI;
using ElvaZoEngine.Utils;

using WelbeDex.Classes;
using UnityEngine;

/// <summary>
/// 公会创建逻辑界面
/// </summary>
public class UI_GuildCreate_View : MonoBehaviour
{
    /// <summary>
    /// 退出按钮
    /// </summary>
    public GameObject Quit;

    /// <summary>
    /// 创建公会按钮
    /// </summary>
    public GameObject CreateUnionBtn;

    /// <summary>
    /// 公会旗帜更换按钮
    /// </summary>
    public GameObject ChangeIconBtn;

    /// <summary>
    /// 创建动画组件
    /// </summary>
    public TweenPosition CreateAnim;

    /// <summary>
    /// 企会名称输入框
    /// </summary>
    public UIInput UnionName;

    /// <summary>
    /// 选定的公会旗帜texture
    /// </summary>
    public UITexture UnionIcon;

    /// <summary>
    /// 需要的金币数组
    /// </summary>
    public UILabel RequestMoney;

    /// <summary>
    /// 旗帜表格父节点
    /// </summary>
    public Transform GoodsParent;

    /// <summary>
    /// 创建界面失败提示
    /// </summary>
    public UILabel CreateFail;
}
