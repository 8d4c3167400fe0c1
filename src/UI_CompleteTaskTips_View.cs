/*
 * Holds a tips popup's title, info and description labels, an achievement object, blur and
 * background; no logic.
 */
using UnityEngine;

public class UI_CompleteTaskTips_View : MonoBehaviour
{
	
	public UILabel Title;
	public UILabel TipsInfo;
	public UILabel Desc;

	// achievementtips
	public GameObject GetAchievementTips;
	
	public GameObject Blur;
	public GameObject TipsBg;
}
