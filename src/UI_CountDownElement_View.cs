/*
 * Holds one sprite for each digit and colon of an hh:mm:ss display, plus a text label; no logic.
 */
using UnityEngine;

public class UI_CountDownElement_View : MonoBehaviour
{
	public UISprite Hour_Ten;
	public UISprite Hour_One;
	public UISprite HourToMinuteColon;
	public UISprite Minute_Ten;
	public UISprite Minute_One;
	public UISprite MinuteToSecondColon;
	public UISprite Second_Ten;
	public UISprite Second_One;
	public UILabel TimeLabel;
}
