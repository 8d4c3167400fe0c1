/*
 * Holds one chest item's box, goods and type-info containers and its type label; no logic.
 */
using UnityEngine;

public class UI_ChestItemNew_View : MonoBehaviour
{
	public GameObject boxContainer;
	public GameObject goodsElementContainer;
	public GameObject typeInfoContainer;
	public UILabel typeInfoLabel;
}
