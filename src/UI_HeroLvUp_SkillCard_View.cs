/*
 * Holds one skill card slot's empty and lock sprites, its lock progress label and its card parent
 * transform.
 */
using UnityEngine;

public class UI_HeroLvUp_SkillCard_View : MonoBehaviour 
{

    public   UISprite        EmptyTips;
    public UISprite LockTips;
    public  UILabel       LockProgress;
    public    Transform        SkillCardParent;
}
