/*
 * Shows one reward from a chest. OpenUI builds a hidden element (an equipment element for
 * equipment and gem equipment, a goods element otherwise) and sets a coloured type label. Update
 * then counts up the given animation time and, once it has passed, reveals the element and the
 * type label container together. SetLucky marks a goods element as lucky with a green count.
 */
using System;
using UnityEngine;

using WelbeDex.Classes.DataDesc.Serialize;

public class UI_ChestItemNew_Logic : MonoBehaviour
{
	private UI_ChestItemNew_View chestItemNewView;
	/// <summary>
	/// Set by OpenUI. While it is true, Update accumulates time; it turns false when the reveal
	/// happens.
	/// </summary>
	public bool shouldWaitBrokeAnimationEnd;
	private float brokeAnimationTotalTime;
	private float brokeAnimationTimer;
	UI_Goods_Element goodsElementToSet;
	UI_Equip_Element equipElementToSet;
	WelbeDex.Classes.DataDesc.Serialize.Goods good;

	/// <summary>
	/// animationTime is how long the element stays hidden. A value of 0 reveals it on the first
	/// Update, since the check 0 &lt; 0 fails.
	/// </summary>
	public void OpenUI(WelbeDex.Classes.DataDesc.Serialize.Goods goodsInfo, float animationTime)
	{
		chestItemNewView = GetComponent<UI_ChestItemNew_View>();

		good = goodsInfo;
		// Everything other than Equipment and GemEquipment uses the plain goods element.
		if (goodsInfo.GType != Goods.GoodsType.Equipment && goodsInfo.GType != Goods.GoodsType.GemEquipment)
		{
			goodsElementToSet = GUIBridge.Instance.CreateGoodsElement(chestItemNewView.goodsElementContainer.transform, 1f);
			goodsElementToSet.SetValue(good, false);
			goodsElementToSet.gameObject.SetActive(false);

			//set position
			goodsElementToSet.transform.localPosition = Vector3.zero;
			goodsElementToSet.Name.color = Color.white;

		}
		else
		{
			GameObject equipElementObj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_EquipElement, chestItemNewView.goodsElementContainer.transform);
			// If the equipment element can't be opened, no element is shown, but the type label
			// still appears at reveal.
			if (equipElementObj != null)
			{
				equipElementToSet = equipElementObj.GetComponent<UI_Equip_Element>();

				if (goodsInfo.GType == Goods.GoodsType.Equipment)
				{
					// Equipment goods are cast to Equipment and gem equipment goods to Chest, and
					// each uses its own setter.
					equipElementToSet.SetValue((WelbeDex.Classes.DataDesc.Serialize.Equipment)goodsInfo, UI_Equip_Element.EquipPlace.House);
				}
				else if (goodsInfo.GType == Goods.GoodsType.GemEquipment)
				{
					equipElementToSet.SetGemGoodsValue((WelbeDex.Classes.DataDesc.Serialize.Chest)goodsInfo);
				}

				equipElementToSet.gameObject.SetActive(false);
				//set color
				equipElementToSet.Name.color = Color.white;
			}
		}

		shouldWaitBrokeAnimationEnd = true;
		brokeAnimationTotalTime = animationTime;

		SetItemType(goodsInfo);
	}

	void Update()
	{
		if (shouldWaitBrokeAnimationEnd)
		{
			// With animationTime 1.5, the element appears on the first frame the timer has reached
			// at least 1.5. The timer is then reset to 0 for a later OpenUI.
			if (brokeAnimationTimer < brokeAnimationTotalTime)
			{
				brokeAnimationTimer += Time.deltaTime;
			}
			else
			{
				shouldWaitBrokeAnimationEnd = false;
				brokeAnimationTimer = 0;
				ShowRealItem();
			}
		}
	}

	public void SetLucky()
	{
		// Only the goods element has luck tips, so for equipment this call does nothing.
		if (goodsElementToSet != null)
		{
			goodsElementToSet.ActiveLuckTips();
			goodsElementToSet.CountLabel.color = numberGreenColor;
		}
	}

	void ShowRealItem()
	{
		if (goodsElementToSet != null)
		{
			goodsElementToSet.gameObject.SetActive(true);
		}

		if (equipElementToSet != null)
		{
			equipElementToSet.gameObject.SetActive(true);
		}
		// The type container is revealed together with the element.
		chestItemNewView.typeInfoContainer.SetActive(true);
	}

	Color numberGreenColor = new Color(123 / 255f, 251 / 255f, 70 / 255f);//123,251,70

	Color mFoodTitleColor = new Color(238f / 255f, 235f / 255f, 77f / 255f);
	Color mFragmentTitleColor = new Color(77 / 255f, 227 / 255f, 1f);
	Color mBuildingDevelopTitleColor = new Color(148f / 255f, 237f / 255f, 116f / 255f);
	Color mCurrencyTitleColor = new Color(1f, 169f / 255f, 105f / 255f);
	Color mFoodMaterialTitleColor = new Color(231f / 255f, 150f / 255f, 149f / 255f);
	Color mEquipmentTitleColor = new Color(212f / 255f, 133f / 255, 232f / 255f);

	void SetItemType(WelbeDex.Classes.DataDesc.Serialize.Goods goodsInfo)
	{
		// Equipment and gem equipment get their labels by goods type; other goods are labelled by
		// item type when they are Items. Several currency types share one label, and unlisted item
		// types and non-Item goods show "??".
		switch (goodsInfo.GType)
		{
			case Goods.GoodsType.Equipment:
				chestItemNewView.typeInfoLabel.text = LTLocalization.Get(920960006);
				chestItemNewView.typeInfoLabel.color = mEquipmentTitleColor;
				break;
			case Goods.GoodsType.GemEquipment:
				chestItemNewView.typeInfoLabel.text = LTLocalization.Get(920960009);
				chestItemNewView.typeInfoLabel.color = mEquipmentTitleColor;
				break;
			default:
				if (goodsInfo is Item)
				{
					Item tmp = (Item)goodsInfo;
					switch (tmp.IType)
					{
						case WelbeDex.Classes.DataDesc.Serialize.Item.Type.Gold:	//Gold
						case WelbeDex.Classes.DataDesc.Serialize.Item.Type.Money:	//Money
						case WelbeDex.Classes.DataDesc.Serialize.Item.Type.牛牛哞哞:	//牛牛哞哞
						case WelbeDex.Classes.DataDesc.Serialize.Item.Type.Toy:	//玩具
						case WelbeDex.Classes.DataDesc.Serialize.Item.Type.Commitment:	//誓約點數
							chestItemNewView.typeInfoLabel.text = LTLocalization.Get(920960004);
							chestItemNewView.typeInfoLabel.color = mCurrencyTitleColor;
							break;
						case WelbeDex.Classes.DataDesc.Serialize.Item.Type.Food:	//食物
							chestItemNewView.typeInfoLabel.text = LTLocalization.Get(920960001);
							chestItemNewView.typeInfoLabel.color = mFoodTitleColor;
							break;
						case WelbeDex.Classes.DataDesc.Serialize.Item.Type.Stuff:	//備料
							chestItemNewView.typeInfoLabel.text = LTLocalization.Get(920960005);
							chestItemNewView.typeInfoLabel.color = mFoodMaterialTitleColor;
							break;
						case WelbeDex.Classes.DataDesc.Serialize.Item.Type.MonsterPiece:	//Boss碎片
							chestItemNewView.typeInfoLabel.text = LTLocalization.Get(920960002);
							chestItemNewView.typeInfoLabel.color = mFragmentTitleColor;
							break;
						case WelbeDex.Classes.DataDesc.Serialize.Item.Type.Alchemy :   //  稱號
							chestItemNewView.typeInfoLabel.text = LTLocalization.Get(920960003);
							chestItemNewView.typeInfoLabel.color = mBuildingDevelopTitleColor;
							break ;
						case WelbeDex.Classes.DataDesc.Serialize.Item.Type.Building:
							chestItemNewView.typeInfoLabel.text = LTLocalization.Get(920810005);	//建築
							chestItemNewView.typeInfoLabel.color = mBuildingDevelopTitleColor;
							break;
						case WelbeDex.Classes.DataDesc.Serialize.Item.Type.EquipmentSignalFlag:	//裝備信號彈
						case WelbeDex.Classes.DataDesc.Serialize.Item.Type.EquipmentDrop:	//卷軸
							chestItemNewView.typeInfoLabel.text = LTLocalization.Get(920810004);	//碎片
							chestItemNewView.typeInfoLabel.color = mFragmentTitleColor;
							break;
						default:	//未知
							chestItemNewView.typeInfoLabel.text = "??";
							chestItemNewView.typeInfoLabel.color = mBuildingDevelopTitleColor;
							break;
					}
				}
				else
				{
					chestItemNewView.typeInfoLabel.text = "??";//未知
					chestItemNewView.typeInfoLabel.color = mBuildingDevelopTitleColor;
				}
				break;
		}
	}

	private string boxHuangResName = "fayin_box_huang";
	private string boxLanResName = "fayin_box_lan";
	private string boxTongResName = "fayin_box_tong";
	private string boxZiResName = "fayin_box_zi";
}
