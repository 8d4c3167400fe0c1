using UnityEngine;
using ElvaZoEngine.Utils;
using WelbeDex.Classes;
using WelbeDex.Classes.GUI;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc.Loader;
using Engine.Utility;

/// <summary>
/// Main battle-map view. The arrays are indexed per side, and the two tooltips are child views
/// driven from here.
/// </summary>
public class UI_GuildGVGCombat_View : MonoBehaviour
{
    /// <summary>
    /// 退出按钮
    /// </summary>
    public GameObject Quit;

    /// <summary>
    /// 聊天按钮
    /// </summary>
    public GameObject ChatBtn;

    /// <summary>
    /// 聊天文本
    /// </summary>
    public UILabel ChatLabel;
    /// <summary>
    /// 显示地图按钮
    /// </summary>
    public GameObject GVGMapBtn;

    /// <summary>
    /// 公会UITexture
    /// </summary>
    public UITexture[] GuildIcon;

    /// <summary>
    /// 公会名称
    /// </summary>
    public UILabel[] GuildName;

    /// <summary>
    /// 公会分数
    /// </summary>
    public UILabel[] GuildScore;

    /// <summary>
    /// 蓝方据点
    /// </summary>
    public UILabel[] BlueGuildFort;

    /// <summary>
    /// 红方据点
    /// </summary>
    public UILabel[] RedGuildFort;

    /// <summary>
    /// 蓝方据点等级
    /// </summary>
    public UILabel[] BlueGuildLevel;

    /// <summary>
    /// 红方据点等级
    /// </summary>
    public UILabel[] RedGuildLevel;

    /// <summary>
    /// 增益图标
    /// </summary>
    public UIGrid GuildEffParent;   //增益图标

    /// <summary>
    /// 增益图标模板
    /// </summary>
    public UISprite GuildEffTemp;

    /// <summary>
    /// 占领按钮
    /// </summary>
    public GameObject FortBtn;

    /// <summary>
    /// 取消占领按钮
    /// </summary>
    public GameObject FortCancleBtn;
    /// <summary>
    /// 占领按钮文字
    /// </summary>
    public UILabel FortBtnName;
    /// <summary>
    /// 攻城界面
    /// </summary>
    public UI_GuildGVGCombat_AttackTips_View AttackTips;
    /// <summary>
    /// 占领取消界面
    /// </summary>
    public UI_GuildGVGCombat_BottomTips_View BottomTips;

}
