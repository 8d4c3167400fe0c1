using UnityEngine;

/// <summary>
/// Title block for one player. Exactly one of LoseSprit and WinSprit is meant to show the outcome.
/// </summary>
public class UI_GuildCombat_Title_View : MonoBehaviour
{
    /// <summary>
    /// 玩家名字
    /// </summary>
    public UILabel PlayerName;
    /// <summary>
    /// 输赢的表示
    /// </summary>
    public UISprite LoseSprit;
    public UISprite WinSprit;
    /// <summary>
    /// 获胜数
    /// </summary>
    public UILabel WinNum;

    public GameObject Texture;
    
}
