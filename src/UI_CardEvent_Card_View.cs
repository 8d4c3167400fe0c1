/*
 * Holds one card's icon, frame, text, tips, double-tips object, parent widget and rotation tween;
 * no logic.
 */
using UnityEngine;

public class UI_CardEvent_Card_View : MonoBehaviour
{	
	public UITexture CardIcon;
	public UITexture CardFrame;
	public UILabel CardContent;
	public TweenRotation RotationController;
	public UIWidget Parent;
	public UILabel Tips;
	public GameObject DoubleTips;
}
