/*
 * Holds the serialized widgets of a hero destiny screen. These include page switching, three-slot
 * and two-slot hero layouts, stat labels, element arrays for pages and tips, and a tips area split
 * into left and right parts. It defines no methods.
 */
using UnityEngine;

public class UI_HeroDestiny_View : MonoBehaviour 
{
    #region Binding
    public GameObject AnimPart;
    public GameObject       QuitBtn;
    public GameObject       InStarBtn;
    public GameObject[]     ChangePage;
    public UIWidget          ChangePageBg;
    public UISprite[]       AllStarPanel;
    public GameObject       HeroPanel;
    public GameObject       DestinyPanel;
    public GameObject       TipsPanel;
    /// <summary>
    /// HeroParent3 and HeroParent2 are declared apart from the Hero3 and Hero2 element arrays, so
    /// their lengths are not tied together.
    /// </summary>
    public Transform[]      HeroParent3;
    public Transform[]      HeroParent2;
    public GameObject CollectTips;
    public GameObject ActivetTips;
    public GameObject AlreadyActiveTips;
    public GameObject UnactiveTips;
    public UILabel DestinyName;
    public UILabel DestinyDsc;
    public    Transform       AllDestiny;
    public UISprite AttributeIcon;
    public UILabel AttributeName;
    public UILabel AttributeAdd;
    
    public UI_Hero_Element[]     Hero3;
    public UI_Hero_Element[]     Hero2;
    /// <summary>
    /// The five stat labels hold text only, and each one must be set on its own.
    /// </summary>
    public     UILabel        Hpnum;
    public      UILabel       Atknum;
    public      UILabel       Magicnum;
    public   UILabel           wDefnum;
    public   UILabel           mDefnum;
    public   UI_HeroDestiny_Element[]    PageElement;
    public    UI_HeroDestiny_Element[]    CurseElement;
    public  UI_HeroDestiny_Element[]     TopPanelItems;
    public GameObject ChangePage_left;
    public GameObject ChangePage_right;
    public GameObject PagePanelNode;
    public UI_Curse TipsCurse;
    public GameObject TipsLeft;
    public UITexture TipsLeftBG;
    public GameObject   TipsRight;
    /// <summary>
    /// The six tips arrays are independent fields. Any index shared across them needs all of them
    /// filled to the same length in the Inspector.
    /// </summary>
    public   UILabel[]    TipsTitle;
    public    UILabel[]    CanActive;
    public      UISprite[]    TipsIcon;
    public      UILabel[]    TipsName;
    public      UILabel[]    TipsNum;
    public      UILabel[]    TipsDsc;
    public GameObject BufTip;
    /// <summary>
    /// MyColor is a serialized Color array, so its count and entries come from the Inspector.
    /// </summary>
    public Color[] MyColor;
    public GameObject BgBtn;
      public UI_Curse      MyCurse;
    public  GameObject     Blur;
    #endregion
}
