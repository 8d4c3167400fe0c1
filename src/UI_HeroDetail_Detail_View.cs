/*
 * Holds serialized references for a hero detail panel: its back button, ethnicity objects and five
 * stat labels.
 */
using UnityEngine;

public class UI_HeroDetail_Detail_View : MonoBehaviour 
{

    #region Binding
    public GameObject BackBtn;
   
    //英雄种族属性
    public GameObject[] HeroEthnicity;

    public UILabel PhysicsAtk;
    public UILabel PhysicsDef;

    public UILabel MagicAtk;
    public UILabel MagicDef;
    public UILabel HP;
    #endregion
}
