/*
 * Holds one queue row: parent object, index, icon, name, time label, progress slider and info
 * button; no logic.
 */
using UnityEngine;

public class UI_BuildingQueue_View : MonoBehaviour
{
	public GameObject Parent;
	public UILabel Index;
	public UISprite BuildingIcon;
	public UILabel BuildingName;
	public UILabel BuildTimeInfo;
	public UISlider ProcessSlider;
	public GameObject CheckInfoBtn;
}
