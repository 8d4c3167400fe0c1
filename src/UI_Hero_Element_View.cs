/*
 * Widget references for one item cell, set in the inspector, with no logic. They cover frame and
 * corner sprites, an icon texture with black and grey mask sprites, an array of star GameObjects,
 * labels, progress widgets, and containers that can be switched on or off.
 */
using UnityEngine;

public class UI_Hero_Element_View : MonoBehaviour
{
    public UISprite frameSprite;
    public GameObject qualityCornersContainer;
    public UISprite rightUpSprite;
    public UISprite leftDownSprite;
    public UITexture heroIconTexture;
    public GameObject starsContainer;
    public GameObject[] stars;
    public UILabel heroNameLabel;
    public UILabel levelLabel;
    public UISprite lockSprite;
    public GameObject recruitProgressContainer;
    public UISprite heroTypeIconSprite;
    public GameObject conversineContainer;
    public UISprite heroIconMaskBlackSprite;
    public UISprite heroIconMaskGreySprite;
    public UISprite heroCheckedSprite;
    public UISprite unkownSprite;
    public UIProgressBar progressBarBackground;
    public UILabel recruitProgressLabel;
    public UILabel recruitableLabel;

    public GameObject downLevelContainer;
    public GameObject downStarContainer;
    public UILabel centerHintLabel;
	/// <summary>
	/// heroHp is a UIScrollBar, whose value runs from 0 to 1.
	/// </summary>
	public UIScrollBar heroHp;
	public UILabel heroHpLable;
	public GameObject showCenter;
	public GameObject showBottom;
	public GameObject lableBg;
    public GameObject addHpBtn;
}
