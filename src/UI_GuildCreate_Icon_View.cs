using UnityEngine;
using WelbeDex.Classes.GUI;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc.Loader;
using ElvaZoEngine.Utils;
using WelbeDex.Classes;


/// <summary>
/// One banner cell. BanerData keeps the flag this cell stands for, so a click handler can read it
/// back.
/// </summary>
public class UI_GuildCreate_Icon_View : MonoBehaviour
{
    /// <summary>
    /// 公会旗帜背景
    /// </summary>
    public UITexture Icon;

    /// <summary>
    /// 公会旗帜特效
    /// </summary>
    public GameObject IconEffect;
    /// <summary>
    /// 公会旗帜信息
    /// </summary>
    public GuildFlag BanerData;
}
