using UnityEngine;

/// <summary>
/// Botting (rake) level panel built on the shared world-map view: difficulty, drops, costs, the
/// botting progress and its buttons.
/// </summary>
public class UI_RakeLevel_View : UI_WorldMap_View
{
    public UILabel Describtion;
    public UILabel DiffculityName;
    public UISprite DiffculitySprite;
    public GameObject[] Diffculity_Mogu;
    public Transform DropParent;
    public UILabel CostVigor;
    public UILabel NeedBotTime;
    public UILabel RankLeftTime;
    public UISlider Slider;
    public UILabel QueueCount;
    public UILabel AddNeedDiamond;
    public GameObject AddSpeedBtn;
    public GameObject ChangeTeamBtn;
    public GameObject GiveUpBtn;
    public GameObject HasHeroTips;
    public GameObject[] NoHeroTips;
    public UISprite[] DoubleType;
    public GameObject DuobleTips;
}
