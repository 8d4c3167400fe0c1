/*
 * Serialized references for two panels: a button list made of a grid and a label template, and a
 * content panel with its own template entry and scroll view. The class holds no logic.
 */
using UnityEngine;

public class UI_LegalTreaty_View : MonoBehaviour
{ 
    public GameObject quitBtn;
    public GameObject LegalBtns;
    public UIGrid LegalBtnParent;
    public UILabel LegalBtnTemp;
    public UISprite LegalBtnsBg;

    public GameObject LegalContentParent;
    public GameObject ContentQuitBtn;
    public UILabel LegalName;
    public GameObject LegalTempParent;
    public UI_LegalTreaty_Temp_View LegalTemp;
    public UIScrollView ContentScroll;

    public GameObject SureBtn;
    public GameObject CloseBtn;
}
