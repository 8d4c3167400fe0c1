/*
 * Holds the item button, icon, currency, name, price and description references for the chest
 * contents page, as one set of arrays for the three-item layout and one for the two-item layout.
 */
using UnityEngine;

/// <summary>
/// 弹窗宝箱的第二页，显示宝箱的内容
/// </summary>
public class UI_ChestShop_Second_View : MonoBehaviour
{

	/// <summary>
	///  三列
	/// </summary>
	public GameObject[] ThreeItemBtn;

	public UISprite[] ThreeItemIcon;

	public UISprite[] ThreeItemCurrent;
	
	public UILabel[] ThreeItemName;

	public UILabel[] ThreeItemPrice;

	public UILabel[] ThreeItemDsc;

	public UISprite[] ThreeItemDscIcon;

	/// <summary>
	/// 两列
	/// </summary>
	public GameObject[] TwoItemBtn;

    public UISprite[] TwoItemIcon;

	public UISprite[] TwoItemCurrent;
	
	public UILabel[] TwoItemName;
	
	public UILabel[] TwoItemPrice;

	public UILabel[] TwoItemDsc;

	public UISprite[] TwoItemDscIcon;

}
