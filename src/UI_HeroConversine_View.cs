/*
 * Holds the Inspector-set widgets of the UI_HeroConversine screen: its buttons, hero name tag
 * template, NPC and hero images, progress sliders, fragment gain and loss tips, and a sub-dialogue
 * list. It declares only public fields and has no behaviour of its own.
 */
using UnityEngine;

public class UI_HeroConversine_View : MonoBehaviour 
{
    #region Binding
    public GameObject AnimPart;
    public GameObject HeroNameTagContainer;
    public UI_HeroNameTag_Element HeroNameTagElement;

    public GameObject Bg;
    public   GameObject         QuitBtn;  
    public       GameObject        BegineBtn;
    /// <summary>
    /// ChooseBtn and ChoosePanel are separate arrays, so nothing here keeps their lengths or order
    /// matched.
    /// </summary>
    public          GameObject[]    ChooseBtn;
    public  GameObject       StopLabelBtn;
    public  UITexture        NpcTexture;
    public  Transform        HeroParent;
    public UILabel HeroName;
    public UISprite HeroType;
    public   UITexture        HeroIcon;
    /// <summary>
    /// RecruitProgress and ConversineProgress are NGUI sliders, whose values run from 0 to 1.
    /// </summary>
    public   UISlider        RecruitProgress;
    public   UILabel        CurFrogmentInfo;
    public GameObject BegineConversine;
    public GameObject       ConversationBtn;
    public       Transform       NeedGoodsParent;
    public  GameObject         ConversinePanel;
    public  GameObject[]      ChoosePanel;
    public      UISlider        ConversineProgress;

    public GameObject       AddTips;
    public       GameObject      ReduceTips;
    public      UILabel        AddFragmentTips;
    public      UILabel        ReduceFragmentTips;
    public UITexture        ConversationBG;
    public   UILabel        ClickQuitTips;

    /// <summary>
    /// SubDialogueParent is a UIGrid, which lays out its children only when it is asked to
    /// reposition.
    /// </summary>
    public UI_HeroConversation_SubDialogue SubDialogueTemple;
    public UIGrid SubDialogueParent;
    public GameObject AssistQuitBtn;
    public UIDragScrollView ConversationDragBtn;

    #endregion
}
