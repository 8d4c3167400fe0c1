/*
 * Extends the world map view for a boss level. It adds a hero display, star and rule parents,
 * vigor and probability labels, and a drop list parent.
 */
using UnityEngine;

public class UI_BossLevel_View : UI_WorldMap_View
{
    public Transform IdleParent;
    public UITexture HeroIcon;
    public UILabel HeroName;
    public UISprite HeroType;

    public Transform StarParent;

    public GameObject ClickTipsBtn;
    public Transform RuleParent;

    public UILabel Vigor;
    public UILabel Probability;
    public GameObject Tips;

    public UILabel ExploreFoundTitle;
    public Transform DropParent;


   
}
