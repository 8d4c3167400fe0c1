/*
 * Holds Unity-serialized references for a comparison screen and defines no behaviour. Array fields
 * such as HeroNameTagParent and HeroStarParent hold one transform per index, in the order set in
 * the inspector.
 */
using UnityEngine;

/// <summary>
/// 英雄升级前页面View
/// </summary>
public class UI_HeroQualityUp_InfoPage_View : MonoBehaviour
{
    public GameObject QuitBtn;
    public UnityEngine.Transform[] HeroNameTagParent;
    public UnityEngine.Transform[] HeroFightPointParent;
    public UnityEngine.Transform HeroModelParent;
    public UnityEngine.Transform[] HeroStarParent;
    public UIGrid HeroPassiveParent;

    /// <summary>
    /// Each stat has two labels, one with the Ori prefix and one with the New prefix, so two values
    /// can be shown side by side.
    /// </summary>
    public UILabel OriPhysicsAtk;
    public UILabel NewPhysicsAtk;
    public UILabel OriPhysicsDef;
    public UILabel NewPhysicsDef;
    public UILabel OriMagicAtk;
    public UILabel NewMagicAtk;
    public UILabel OriMagicDef;
    public UILabel NewMagicDef;
    public UILabel OriHp;
    public UILabel NewHp;

    public GameObject RequirePanel;
    public GameObject DoTaskBtn;
    public GameObject AddFragBtn;
    public UILabel GoldValue;
    public UILabel FragValue;
    public UISlider FragSlider;

    public GameObject TaskPanel;
    public UILabel TaskTips;
}
