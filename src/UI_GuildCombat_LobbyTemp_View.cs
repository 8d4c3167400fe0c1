using UnityEngine;

/// <summary>
/// One player row in the lobby list. The details and prepare buttons stay as GameObjects so click
/// listeners can be attached to them.
/// </summary>
public class UI_GuildCombat_LobbyTemp_View : MonoBehaviour
{
    /// <summary>
    /// 玩家名字
    /// </summary>
    public UILabel playerName;

    /// <summary>
    /// 玩家战斗力
    /// </summary>
    public UILabel PlayerFight;

    /// <summary>
    /// 详细按钮
    /// </summary>
    public GameObject DetailsBtn;

    /// <summary>
    /// 准备按钮
    /// </summary>
    public GameObject PrepareBtn;

    /// <summary>
    /// 公会战出结果
    /// </summary>
    public UILabel EndLabel;

    /// <summary>
    /// 敌方旗帜
    /// </summary>
    public GameObject EnemyLabel;
}
