/*
 * Holds the serialized buttons, labels and sliders of a hero detail basic panel, plus a group of
 * idle buttons with their counts and material texture. It has no methods.
 */
using UnityEngine;

public class UI_HeroDetail_Basic_View : MonoBehaviour 
{

    #region Binding
    //橙卡以下
    public GameObject QualityUpBtn;
    public GameObject LvUpBtn;
    public GameObject RecruitBtn;
    public GameObject AddFragmentBtn;
    public GameObject CheckDetailBtn;

    public GameObject AllpcateCardBtn;
    public UILabel HeroLvInfo;
    public UILabel HeroExpInfo;
    /// <summary>
    /// HeroExpSlider and HeroFragmentSlider take values from 0 to 1. Each is paired with a text
    /// label that is set separately.
    /// </summary>
    public UISlider HeroExpSlider;
    public UILabel HeroFragmentInfo;
    public UISlider HeroFragmentSlider;
  
    //英雄种族属性
    public GameObject[] HeroEthnicity;
  
    public GameObject HeroPassiveParent;

    public UILabel PhysicsAtk;
    public UILabel PhysicsDef;
    public UILabel HP;

    public UILabel MagicAtk;
    public UILabel MagicDef;

    public GameObject SkillGrounp;
    public GameObject AllBtn;
    public GameObject AllocateCardExplain;

    public GameObject CardExplainBtn;

    //空闲按钮，
    public GameObject  IdleBtns;
    /// <summary>
    /// I_ChangeToFragNum and I_ChangeToMatNum are labels beside their buttons, and I_MatBtnTex is
    /// the texture on the material button.
    /// </summary>
    public GameObject I_ChangeToHeroBtn;
    public GameObject I_ChangeToFragBtn;
    public UILabel I_ChangeToFragNum;
    public GameObject I_ChangeToMatBtn;
    public UITexture I_MatBtnTex;
    public UILabel I_ChangeToMatNum;

    #endregion
}
