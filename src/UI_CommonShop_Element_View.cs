/*
 * Holds one shop item's icon, name, Cast label and icon, count, sold-out object and buy button; no
 * logic.
 */
using UnityEngine;

public class UI_CommonShop_Element_View : MonoBehaviour
{
	public UISprite FragmentBackground;
	public UITexture Icon;
	public UILabel Name;
	public UILabel Cast;
	public UISprite CastIcon;
	public GameObject SellOut;
	public GameObject BuyBtnListener;
	public UILabel Count;
}
