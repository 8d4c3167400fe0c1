using UnityEngine;
using WelbeDex;

/// <summary>
/// One participant slot in a guild task, with its role icon and selection effect.
/// </summary>
public class UI_GuildTask_MemberView : MonoBehaviour
{
    /// <summary>
    /// 头像底图
    /// </summary>
    public UI_Hero_Element HeroInfo;
    /// <summary>
    /// 类型图标
    /// </summary>
    public UISprite TeammateType;
    /// <summary>
    /// 选择特效
    /// </summary>
    public GameObject SelectableEffect;
}
