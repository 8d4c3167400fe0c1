using UnityEngine;
using Device;

/// <summary>
/// 弹窗宝箱商店首页
/// </summary>
public class UI_ChestShop_First_View : MonoBehaviour
{
	/// <summary>
	///  英雄宝箱
	/// </summary>
	public GameObject HeroChest;

	public UILabel HeroChestLabel;

	/// <summary>
	///  聊天表情宝箱
	/// </summary>
	public GameObject ChatChest;
	
	public UILabel ChatChestLabel;

	/// <summary>
	/// 食物宝箱
	/// </summary>
	public GameObject FoodChest;
    public UILabel FoodChestLabel;

	/// <summary>
	/// 材料宝箱
	/// </summary>
	public GameObject MaterialChest;

    public UILabel MaterialChestLabel;

	/// <summary>
	/// Keeps one chest page centred, so the left and right arrows and the dots follow the centred
	/// child.
	/// </summary>
	public UICenterOnChild CenterOnChild;

	public GameObject LeftArray;
	
	public GameObject RightArray;
	
	/// <summary>
	/// Page indicator sprites, one per chest page that the centered scroll view can land on.
	/// </summary>
	public UISprite[] Dots;
}
