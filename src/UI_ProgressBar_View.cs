/*
 * Holds the loading bar's slider and progress text, a loading texture, three barrage labels of
 * different sizes, four edge anchors and the parent for text items.
 */
using UnityEngine;

public class UI_ProgressBar_View : MonoBehaviour {

    public UISlider Slider;
    public UILabel ProgressInfo;
    public UITexture LoadingTexture;
    public UILabel SmallBarrage;
    public UILabel MiddleBarrage;
    public UILabel BigBarrage;
    public GameObject TopAnchor;
    public GameObject BottomAnchor;
    public GameObject LeftAnchor;
    public GameObject RightAnchor;
    public Transform TextParent;
}
