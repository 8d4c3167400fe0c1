using WelbeDex.Classes.DataDesc.Loader;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.GUI;
using ElvaZoEngine.Utils;

using WelbeDex.Classes;
using UnityEngine;

/// <summary>
/// 公会战主界面脚本
/// </summary>
public class UI_GuildCombat_View : MonoBehaviour
{
    /// <summary>
    /// 退出按钮
    /// </summary>
    public GameObject QuitBtn;

    /// <summary>
    /// 挑战按钮
    /// </summary>
    public GameObject FightBtn;

    /// <summary>
    /// 商店按钮
    /// </summary>
    public GameObject ShopBtn;

    /// <summary>
    /// 商店文字
    /// </summary>
    public UILabel ShopBtnTips;

    /// <summary>
    /// 最近战况按钮
    /// </summary>
    public GameObject LastRecord;

    /// <summary>
    /// 对战面板
    /// </summary>
    public GameObject CombatLobby;
    /// <summary>
    /// 准备界面
    /// </summary>
    public GameObject CombatPrepare;
    /// <summary>
    /// 结果面板
    /// </summary>
    public GameObject CombatResult;
    /// <summary>
    /// 无报名界面
    /// </summary>
    public GameObject CombatApply;
    /// <summary>
    /// 记录面板
    /// </summary>
    public GameObject CombatRecord;

    /// <summary>
    /// 敌人展示面板
    /// </summary>
    public GameObject CombatEnemy;

    /// <summary>
    /// 报名界面退出按钮
    /// </summary>
    public GameObject ApplyQuit;
    /// <summary>
    /// 报名按钮
    /// </summary>
    public GameObject ApplyBtn;
    /// <summary>
    /// 报名按钮文字
    /// </summary>
    public UILabel ApplyBtnLabel;
    /// <summary>
    /// 提示文字
    /// </summary>
    public UILabel ApplyTips;
    /// <summary>
    /// 报名按钮时间文字
    /// </summary>
    public UILabel ApplyTime;

    /// <summary>
    /// 左上角界面信息
    /// </summary>
    public GameObject TopLeftInfo;
    /// <summary>
    /// 右上角界面信息
    /// </summary>
    public GameObject TopRightInfo;


    /// <summary>
    /// 左上角时间
    /// </summary>
    public UILabel TopLeftTime;

    /// <summary>
    /// 增加公会资金按钮
    /// </summary>
    public GameObject AddGuildGoldBtn;

    /// <summary>
    /// 公会资金
    /// </summary>
    public UILabel GuildGold;
    /// <summary>
    /// 获取公会资金
    /// </summary>
    public UILabel AddGuildGoldNum;
}
