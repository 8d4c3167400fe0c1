/*
 * References for an in-battle item icon with its slider and dark mask.
 */
using UnityEngine;
using Device;

public class UI_FightHeirloom_View : MonoBehaviour
{

    public UITexture Icon;

    public UISlider Slider;

    public GameObject BlackMask;

}
