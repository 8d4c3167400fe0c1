/*
 * Holds widgets for the warrior queue screen: tab buttons, building level info and icon, and hero
 * count. The hero list is paged and built from page and dot templates, with a scroll view, spring
 * panel and left and right arrows.
 */
using UnityEngine;


public class UI_WarriorQueue_View : MonoBehaviour
{
	public GameObject		AnimPart;
    public UISprite         PageDotTemplate;
    public UIGrid           PageDotParent;
    public UIScrollView     PageScrollView;
    public GameObject		QuitBtnListener;
	public UI_TitleTab_View[] TagsBtn;
    public UILabel          BuildingLvInfo;
    public UIWidget         BuildingIcon;
	public UILabel          HeroNum;
    public UIGrid           HeroPageParent;
    public GameObject		HeroPageTemplate;
	public Transform		Blur;
    public SpringPanel      PageParentSpringPanel;
    public GameObject       LeftArrow;
    public GameObject       RightArrow;
	public GameObject		SorterUI;
}
