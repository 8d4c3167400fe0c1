/*
 * Holds the serialized widgets of a hero detail view before recruitment: the recruit panel and
 * tips, a star template and parent, hero name, icon and talk labels, and labels for the fragment
 * and gold needed.
 */
using UnityEngine;

public class UI_HeroDetail_NotRecruit_View : MonoBehaviour 
{

    #region Binding
    public GameObject RecuitPanel;
    public GameObject RecuitNeeds;
    public GameObject QuitRecuitBtn;
    public GameObject RecruitsuccessTips;

    public GameObject HeroAttibutePanel;
    public     Transform StartParent;
    public GameObject StartTemple;
    public UILabel HeroName;
    public UILabel Ruicuit_HeroTalk;
    public UISprite HeroType;
    public UILabel FightPoint;
    public GameObject QuitTips;
    public UITexture HeroIcon;
    public UILabel HeroTalk;
    public GameObject CanRecuitTips;
    public GameObject CanotRecuitTips;
    public UILabel NeedFragmentNum;
   public GameObject AddFragmentBtn;

    public UILabel NeedGoldNum;
    public GameObject other;
    public GameObject HeroIconBg;
    #endregion
}
