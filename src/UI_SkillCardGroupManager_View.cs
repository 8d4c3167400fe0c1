/*
 * Holds the references for the skill-card group editor: three pools, normal, unique and super,
 * each with a parent and a label, plus the arrows between pools and a collider per pool for drops.
 */
using UnityEngine;

public class UI_SkillCardGroupManager_View : MonoBehaviour
{
    //---------Title
    public GameObject CancelAllocBtn;
    public GameObject Blur;

    //---------SkillCardGroup
    public Transform NormalSkillParent;
    public UILabel NormalSkillLabel;

    public Transform UniqueSkillParent;
    public UILabel UniqueSkillLabel;

    public Transform SuperSkillParent;
    public UILabel SuperSkillLabel;

    public GameObject[] NomalToUniqueArrowGroup;
    public GameObject[] UniqueToSuperArrowGroup;

    /// <summary>
    /// 卡池拖拽触发背景框
    /// </summary>
    public BoxCollider NormalSkillDropBg;
    /// <summary>
    /// The other two pools use the same kind of collider. Drops are found by raycast, so a disabled
    /// collider cannot receive one.
    /// </summary>
    public BoxCollider UniqueSkillDropBg;
    public BoxCollider SuperSkillDropBg;
}
