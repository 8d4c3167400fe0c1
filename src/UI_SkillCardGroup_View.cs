/*
 * Holds a card group's empty and lock sprites, type label, card grid and group parent.
 */
using UnityEngine;

public class UI_SkillCardGroup_View : MonoBehaviour {

    public UISprite EmpyTips;
    public UISprite LockTips;
    public UILabel SkillType;
    public UIGrid SkillCardParent;
    public Transform CardGroupParent;
}
