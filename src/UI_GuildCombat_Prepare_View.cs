using UnityEngine;

/// <summary>
/// Preparation screen. The enemy lineup and your own lineup use separate grids, and each side has
/// its own power label.
/// </summary>
public class UI_GuildCombat_Prepare_View : MonoBehaviour
{
    /// <summary>
    /// 玩家姓名
    /// </summary>
    public UILabel EnemyName;
    /// <summary>
    /// 玩家战斗力
    /// </summary>
    public UILabel EnemyFight;

    /// <summary>
    /// 敌人英雄UIGrid
    /// </summary>
    public UIGrid EnemyParent;

    /// <summary>
    /// 己方英雄UIGrid
    /// </summary>
    public UIGrid HeroParent;

    /// <summary>
    /// 己方战斗力
    /// </summary>
    public UILabel HeroFight;
 
    /// <summary>
    /// 选择英雄按钮
    /// </summary>
    public GameObject ChooseHeroBtn;

    /// <summary>
    /// 敌方传家宝
    /// </summary>
    public UIGrid HeirloomParent;

    /// <summary>
    /// 选择传家宝按钮
    /// </summary>
    public GameObject ChooseHeirloomBtn;
}
