/*
 * Holds a quit button, win and failure roots, a scale tween and a waiting label; no logic.
 */
using UnityEngine;

public class UI_AfterFight_View : MonoBehaviour
{
	public GameObject QuitBtnListener;
	
	
	public GameObject WinUI;
	public GameObject FailedUI;
	
	public TweenScale BattleTween;
	
	public UILabel WaitTips;
}
