using UnityEngine;

/// <summary>
/// Serialized references for a detail popup: transforms, background sprites, an icon, a UISlider
/// whose value runs from 0 to 1, and labels; the class adds no logic.
/// </summary>
public class UI_HeirloomTips_View : MonoBehaviour
{
    public Transform Curse;
    public UISprite LeftBg;
    public UISprite DownBg;
    public Transform HeirloomDetail;
    public UITexture Icon;
    public UILabel Name;
    public UISlider Silder;
    public UILabel Lv;
    public GameObject MaxLv;
    public UILabel Dsc;
    public UILabel CurProperty;
    public UILabel NextProperty;
    public UISprite Blur;
}
