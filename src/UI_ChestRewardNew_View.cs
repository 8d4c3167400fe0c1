/*
 * Holds chest reward widgets: chest and box containers, a background, a bag icon, hero experience
 * sliders and hero views, and objects for camera shake and centring. It has no logic.
 */
using UnityEngine;

public class UI_ChestRewardNew_View : MonoBehaviour
{
	public GameObject[] chestContainers;
	public GameObject[] boxContainers;
	public GameObject background;
	public UISprite bagIconSprite;
	
	public GameObject addHeroLvContainer;
	public UI_ExpSliderAnimation[] heroExpSlider;
	public UI_Hero_Element[] AddExpHeros;
	
	public GameObject chestContainersContainer;
	
	public GameObject cameraToShake;
	
	public GameObject centerChestPosition;
	
	public GameObject rootContainer;
}
