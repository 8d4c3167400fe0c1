using UnityEngine;

/// <summary>
/// Parallel arrays, one entry per guide line; the same index addresses the line, tip, goto label,
/// lock and destination.
/// </summary>
public class UI_GetTips_GuideBtn_View : MonoBehaviour
{
    /// <summary>
    /// 引路线集合
    /// </summary>
    public UISprite[] Parent;
    /// <summary>
    /// 引路线背后的提示
    /// </summary>
    public UILabel[] Tips;
    /// <summary>
    /// 前往提示
    /// </summary>
    public UILabel[] Goto;
    /// <summary>
    /// 锁标识
    /// </summary>
    public UISprite[] GotoLock;
    /// <summary>
    /// 背景目标图标
    /// </summary>
    public UILabel[] Destination;
}
