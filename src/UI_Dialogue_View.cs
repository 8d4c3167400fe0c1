/*
 * Holds a dialogue box: an advance button, a typewriter effect, left and right speaker names and
 * portraits, next-page tips and a skip button; no logic.
 */
using UnityEngine;

public class UI_Dialogue_View : MonoBehaviour
{
	public GameObject Btn;
	public TypewriterEffect Typewriter;
	
	public GameObject LeftParent;
	public UILabel LeftName;
	public UITexture LeftTexture;

	public GameObject RightParent;
	public UILabel RightName;
	public UITexture RightTexture;
	
	public GameObject NextPageTips;
	public GameObject SkipBtn;
}
