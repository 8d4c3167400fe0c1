/*
 * Holds widgets for the vigor increase display. These are a slider with progress and time labels,
 * gather tips, vigor icons, a mask collider and a spring icon.
 */
using UnityEngine;

public class UI_VigorIncrease_View : MonoBehaviour
{
    public UISlider		IncreaseSlider;
    public UILabel		IncreaseProgress;
    public UILabel		IncreaseTime;
    public UILabel      CanotGatherTips;
    public UITexture    GatherTips;
    public UISprite[]   VigorIcons;
    public GameObject   MaskCollider;
    public GameObject	ParentNode;
    public UISprite     SpringIcon;
}
