/*
 * Holds serialized references for a heirloom event panel: its icon, labels, slider and
 * sub-objects. The class has no methods.
 */
using UnityEngine;

public class UI_HeirloomEvent_View : MonoBehaviour 
{

    public GameObject CloseBtnListener;

    public UITexture HeirloomIcon;

    public UILabel HeirloomName;
    public UILabel HeirloomDsc;

    public GameObject Tips;
    public GameObject HeirloomInfo;
    public GameObject ModelShow;

    public UISlider Slider;

    public UILabel Lv;
    public UILabel AddExp;
    
  
}
