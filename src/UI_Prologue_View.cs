/*
 * Holds the prologue screen's next button and click prompt, with arrays of story images and story
 * text labels.
 */
using UnityEngine;

public class UI_Prologue_View : MonoBehaviour {

    public GameObject NextBtnListener;
    public UILabel ClickTips;

    public GameObject[] StoryTex;
    public UILabel[] StoryContent;
    public GameObject StoryContentBG;
}
