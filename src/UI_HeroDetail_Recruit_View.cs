/*
 * Holds serialized references for recruited-hero detail widgets: full-screen and destiny buttons,
 * star objects, name tag parent, fight point and busy tips.
 */
using UnityEngine;

public class UI_HeroDetail_Recruit_View : MonoBehaviour 
{

    #region Binding
    public GameObject FullScreenBtn;
    public   GameObject        DestinyBtn;
    public  GameObject[]        Stars;
    public    Transform        HeroNameTagParent;
    public   UILabel         FightPoint;
    public  GameObject      BusyTips;
    public UILabel BusyTipsLabel;
    public    UISprite        BusyTipsIcon;
    public    UILabel        IdleName;

    #endregion
}
