/*
 * Holds the buttons, ready tips, and per-hero labels and sprites for both sides; it has no logic.
 */
using UnityEngine;

public class UI_BeforeFight_View : MonoBehaviour
{
	public GameObject FleeBtnListener;
	public GameObject FightBtnListener;
	public GameObject[] DetailBtnListener;
	public GameObject[] ChangPosListener;
	
	public GameObject ReadyTips;
	public UISprite[] ReadyTipsSprite;
	
	public GameObject ChangeposTips;
	
	public GameObject HeroAttributes;
	/// <summary>
	/// The My and Enenmy label and sprite arrays are each sized on their own in the Inspector;
	/// nothing here keeps them equal.
	/// </summary>
	public UILabel[] MyPonits;
	public UILabel[] MyLvs;
	public UISprite[] MyHeroType;
	
	public UILabel[] EnenmyPonits;
	public UILabel[] EnenmyLvs;
	public UISprite[] EnenmyHeroType;

    public UIGrid SpecialParent;
}
