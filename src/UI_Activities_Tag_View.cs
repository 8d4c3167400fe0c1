/*
 * Holds one tab's title label, a tips object and two alternative state sprites; it has no logic.
 */
using UnityEngine;

public class UI_Activities_Tag_View : MonoBehaviour {

	public UILabel Title;
	
	public GameObject RedTips;
	
	public UISprite ChooseState;
	public UISprite NotChooseState;
}
