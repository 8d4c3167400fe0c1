using UnityEngine;

/// <summary>
/// Holds the recruit animation popup with hero lines and drop display.
/// </summary>
public class UI_RecruitTips_View : MonoBehaviour {

    public GameObject CloseBtn;

    //抽英雄表现
    public GameObject AnimPart;
    public UITexture HeroIcon;//曝光Icon
    public UILabel Count;//曝光英雄数量
    public GameObject Tips;
    public UITexture HeroTexture;//曝光贴图
    //招募对白
    public UILabel HeroTalk;//英雄对白
    public UILabel Heroname;//英雄登场
    //获得掉落表现
    public GameObject GetTips;
    public Transform Blur;
}
