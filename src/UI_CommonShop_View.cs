/*
 * Holds the shop screen's caption, refresh controls, page template, currency display, quit button,
 * page progress bar and dot controller; no logic.
 */
using UnityEngine;

public class UI_CommonShop_View : MonoBehaviour
{
	public UILabel Caption;
	public GameObject RefreshBtnListenser;
	public UILabel RefreshCost;
	public GameObject ShopPageTemplate;
	public UILabel RefreshTime;
	public GameObject QuitShopListener;
	public Transform NpcLady;
	public GameObject CurrencyNode;
	public UISprite CurrencyIcon;
	public UILabel CurrencyValue;
	
	
	public UIProgressBar PageBar;
	
	public UI_DotController DotController;
}
