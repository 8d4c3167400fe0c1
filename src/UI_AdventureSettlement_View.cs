/*
 * Gathers the settlement window's widgets: two points, a container, titles, a reward table with a
 * template object, and hero sections. It has no logic.
 */
using UnityEngine;

public class UI_AdventureSettlement_View : MonoBehaviour
{
	public Transform FirstPoint;
	public Transform LastPoint;
	
	public UIWidget Container;

	public GameObject Nothing;
	public GameObject QuitBtn;
	
	public UILabel CostTime;
	
	// Reward
	public GameObject Window;
	public GameObject UnCompletTitle;
	public GameObject CompletTitle;
	
	public GameObject RewardsList;
	/// <summary>
	/// A UITable lays out its children only when it is repositioned, so rows added to ListParent
	/// need a reposition call to line up.
	/// </summary>
	public UITable ListParent;
	public GameObject TypeTemple;
	
	public GameObject Drag;
	
	public TweenScale CompletAnimation;
	public UILabel UnComplet;
	
	public UILabel LotteryEnd;
	public GameObject LotteryHeros;
	public GameObject NewHero;
	public GameObject GarageKit;
	
	public GameObject NewHeroParent;
	public GameObject GarageKitParent;
	
	public UISprite topXianAnchors;
    public Transform newXianBg;
    public Transform garageKitXianBg;
	
	public UISprite Stemp;
}
