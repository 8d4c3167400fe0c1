/*
 * Groups inspector-assigned slider, sprite and parallel label and icon array references for other
 * scripts.
 */
using UnityEngine;

public class HPSlider_View : MonoBehaviour
{
    public UISlider HPSliders;
    public UISprite DebuffTips;
    public UISprite LackHpTips;
    public UISprite AnimationSprite;
    public UISprite Dial;
    public UILabel[] BuffRound;
    public UISprite[] BuffIcon;
}
