/*
 * Holds inspector-assigned sprites, labels, textures, nodes, a slider and an experience animation
 * for other scripts to drive; it has no logic.
 */
using UnityEngine;

public class SceneUI_View : MonoBehaviour
{
    public UISprite Texture;
    public UILabel ContentLabel;
    public UITexture enemy;
    public UILabel BossLevel;
    public GameObject ProgressNode;
    public UISlider ProgressSlider;
    public UITexture ProgressTitleTex;
    public GameObject ProgressTimeNode;
    public UILabel ProgressTimeMin;
    public UILabel ProgressTimeSec;
    public UI_ExpSliderAnimation AddExpAnim;
}
