/*
 * Holds one reward-type group: its background, name, goods grid and a separate gold row; no logic.
 */
using UnityEngine;

public class UI_AdventureSettlement_GoodsType_View : MonoBehaviour {
	public UISprite TypeBg;
	public UILabel TypeName;
	public UIGrid GoodsParent;
	
	public UIGrid GoldParent;
	public GameObject Gold;
	public UILabel GoldNum;
}
