/*
 * References for the enemy detail panel: name and power labels, and hero and heirloom grids.
 */
using UnityEngine;

public class UI_GuildCombat_Enemy_View : MonoBehaviour
{
    /// <summary>
    /// 退出按钮
    /// </summary>
    public GameObject Quit;

    public UILabel EnemyName;

    public UILabel EnemyFight;

    public UIGrid heroParent;

    public UIGrid HeirloomParent;
}
