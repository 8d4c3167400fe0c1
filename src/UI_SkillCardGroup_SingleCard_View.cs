/*
 * Holds one slot's card view with its empty and locked sprites.
 */
using UnityEngine;

public class UI_SkillCardGroup_SingleCard_View : MonoBehaviour {

    public UI_SkillCard_View SkillCard;
    public UISprite EmptyTips;
    public UISprite LockTips;
}
