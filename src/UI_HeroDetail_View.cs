/*
 * Holds the serialized panels, buttons and parent transforms of the hero detail screen, including
 * a direct reference to its equipment view.
 */
using UnityEngine;

public class UI_HeroDetail_View : MonoBehaviour 
{
  
    #region Binding
    public GameObject NotRecruitePanel;
    public GameObject RecruitePanel;

    public GameObject BasicPanel;
    public GameObject DetailPanel;
    public GameObject QuitBtn;
    public GameObject ChatBtn;

    public Transform HeroParent;
    public GameObject LeftBtn;
    public GameObject RightBtn;
    public GameObject DragBg;
    public Transform LeftTexParent;
    public Transform RightTexParent;
    public Transform LeftHeroParent;
    public Transform RightHeroParent;

    public GameObject DownNode;

    /// <summary>
    /// HeroEquip is the UI_HeroDetail_Equip_View whose SetValue builds the three slots and the suit
    /// display.
    /// </summary>
    public UI_HeroDetail_Equip_View HeroEquip;

    //下面华丽的边边
    public GameObject heroStateBtn;
    public GameObject heroStateBg;
    public GameObject closeStateBtn;
    public UILabel heroBackground;
    public GameObject jiantou;


    #endregion
}
