/*
 * Holds the patch screen's progress slider, text labels, logo and contact button.
 */
using UnityEngine;

public class UI_Patch_View : MonoBehaviour {

    public UISlider Slider;
    public UILabel Label;
    public UILabel LoadingTips;
    public UILabel VersionLabel;
	public UITexture Logo;
    public GameObject ContactGMBtn;
}
