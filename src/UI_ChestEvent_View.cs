/*
 * Holds the chest event widgets: a click-count texture, the reward parent, reward points and bag
 * target, a level-up window with slider and tips, and a foreground collider. It has no logic.
 */
using UnityEngine;

public class UI_ChestEvent_View : MonoBehaviour
{
	public GameObject ClickChestUI;
	
	public UITexture ClickCountNum;
	
	public Transform RewardsParent;
	public Transform[] RewardsPoints;
	public Transform BagIcon;
	
	// treasureHunt Level Up
	public GameObject TreasureHuntLvUpWnd;
	public UISlider TreasureHuntExpSlider;
	public UILabel TreasureHuntLv;
	public UISprite LvUpIcon;
	public UILabel AddTreasureHuntExpTips;
	public GameObject TreasureHuntLvUpTips;
	public GameObject AddExpAnimationWnd;
	
	public GameObject LvUpRelatedTips;
	
	public GameObject FrontGroundCollider;
}
