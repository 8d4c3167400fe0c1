/*
 * Holds an icon sprite template and the UIGrid that lays out slot entries; no logic.
 */
using UnityEngine;

public class UI_CardEvent_Solt_View : MonoBehaviour
{
	public UISprite CardIconTemplate;
	public UIGrid Sorter;
}
