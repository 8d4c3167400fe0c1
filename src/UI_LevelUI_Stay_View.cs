using UnityEngine;

/// <summary>
/// Inspector references for the stay (botting) progress bar of a level marker: the hero, the
/// progress, the time left and the tips around it.
/// </summary>
public class UI_LevelUI_Stay_View : MonoBehaviour
{
    public UILabel StayLevel;
    public UILabel StayName;
    public UISlider StaySlider;
    public UITexture HeroIcon;
    public GameObject NpcIcon;
    public UILabel TimeLable;
    public UILabel StayTimeLabel;
    public UISprite GetTips;
    public GameObject NoHeroTips;
    public GameObject WaitingTips;
}
