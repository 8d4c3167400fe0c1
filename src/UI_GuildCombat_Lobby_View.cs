using UnityEngine;

/// <summary>
/// Lobby panel. EnemyTemp holds one prefab per match slot, so its length sets how many matches can
/// be shown.
/// </summary>
public class UI_GuildCombat_Lobby_View : MonoBehaviour
{
    /// <summary>
    /// 轮次
    /// </summary>
    public GameObject Roundtemp;
    /// <summary>
    /// 胜场数量
    /// </summary>
    public UILabel WinCount;

    /// <summary>
    /// 对方旗帜背景
    /// </summary>
    public GameObject BackParent;
    /// <summary>
    /// 每场比赛的pre
    /// </summary>
    public GameObject[] EnemyTemp;
    /// <summary>
    /// 战斗页标题提示
    /// </summary>
    public UILabel FinishTips;
}
