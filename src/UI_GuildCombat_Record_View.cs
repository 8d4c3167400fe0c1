using UnityEngine;

/// <summary>
/// One battle record row. NotCombat is shown for a match that has not been fought yet.
/// </summary>
public class UI_GuildCombat_Record_View : MonoBehaviour
{
    /// <summary>
    /// 未进行时显示
    /// </summary>
    public GameObject NotCombat;
    /// <summary>
    /// 加减分数
    /// </summary>
    public UILabel CombatAddNum;
    /// <summary>
    /// 加减分背景
    /// </summary>
    public UISprite AddNumBg;
    /// <summary>
    /// 参战结果
    /// </summary>
    public UILabel CombatEndLabel;
    /// <summary>
    /// 时间
    /// </summary>
    public UILabel CombatTime;
}
