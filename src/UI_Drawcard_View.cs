/*
 * Holds a quit object, card grid, card template, award view, diamond label, the DontConfirm object
 * and bag; no logic.
 */
using UnityEngine;

public class UI_Drawcard_View : MonoBehaviour
{
	public GameObject Quit;
	
	public UIGrid CardParent;
	public UI_Drawcards_Card_View CardTemp;
	public UI_ChestShopJapan_ProductShow_View AwardParent;
	public UILabel DiamondNum;
	public GameObject DontConfirm;
	public GameObject Bag;
}
