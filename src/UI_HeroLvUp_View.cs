/*
 * Holds the serialized widgets of a hero level-up screen. These include experience sliders,
 * before-and-after labels for level, fight point and five stats, food lists and tips, and skill
 * card slots. It has no methods.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_HeroLvUp_View : MonoBehaviour
{
    #region Binding
    public GameObject AnimPart;


    public GameObject QuitBtn;
    public GameObject EatBtn;
    public UI_Main_LobbyIcon_View KitchenBtn;
    public Transform HeroParent;
    public Transform HeroNamePaernt;
    public UILabel HeroLv;
    /// <summary>
    /// ExpSlider and ExpPreFill are separate NGUI sliders, each taking values from 0 to 1.
    /// </summary>
    public UISlider ExpSlider;
    public UILabel ExpLabel;
    public UISlider ExpPreFill;
    public UILabel LvUpTips;
    public UILabel OriLv;
    public UILabel NewLv;

    /// <summary>
    /// Each Ori label sits beside a New label for the same stat. They are plain fields, so each
    /// must be set on its own.
    /// </summary>
    public UILabel OriFightPoint;
    public UILabel NewFightPoint;

    public UILabel OriPhysicsAtk;
    public UILabel NewPhysicsAtk;
    public UILabel OriMagicAtk;
    public UILabel NewMagicAtk;
    public UILabel OriPhysicsDef;
    public UILabel NewPhysicsDef;
    public UILabel OriMagicDef;
    public UILabel NewMagicDef;
    public UILabel OriHp;
    public UILabel NewHp;

    public GameObject PageTemple;
    public Transform PageParent;

    public UIGrid TableFoodParent;
    public UIScrollView BagFoodScrollView;

    public GameObject NoFoodTips;
    public GameObject FoodTips;
    public GameObject FoodTipsLeftBg;
    public GameObject FoodTipsRightBg;
    public UILabel SelectedFoodDescript;
    public UILabel SelectedFoodExp;

    public GameObject SelectSprite;

    public GameObject UnlockSkillTips;
    public UILabel UnlockSkillTipsHeroLv;
    public GameObject QuitUnlockSkillTipsBtn;

    /// <summary>
    /// Each entry is a UI_HeroLvUp_SkillCard_View exposing one slot's empty and lock sprites, lock
    /// progress label and card parent.
    /// </summary>
    public UI_HeroLvUp_SkillCard_View[] SkillCardsInfo;
    public UILabel UnlockSkillCardProgress;

    public GameObject[] UnlockSkillCardBg;

    public UI_SkillCardGroupManager_View SkillCardGroupManager;

    public UISprite PageDot;
    public UIScrollView PageScrollView;

    #endregion
}
