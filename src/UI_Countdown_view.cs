/*
 * Holds ready-state objects, time labels, a scale button, and a slider with its foreground sprite;
 * no logic.
 */
using UnityEngine;

public class UI_Countdown_view : MonoBehaviour
{	
	public GameObject Already;
	public GameObject Readying;
	public UILabel ReadyTime;
	public UILabel mAllReady;
	public UIButtonScale ReadyBtnListener;
	public UISlider buttonSlider;
	public UISprite buttonSliderForeground;
}
