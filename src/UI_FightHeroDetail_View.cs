/*
 * Holds the references for the in-battle hero detail tips: stats, level and text, the name and
 * power containers, skill cards, the locked and unlocked forms of the unique and super skills with
 * their lock tips, passive skill icons, and the model parent with a rotate button.
 */
using UnityEngine;
using Device;
/// <summary>
/// 战斗内英雄tips界面的显示.
/// </summary>
public class UI_FightHeroDetail_View : MonoBehaviour
{

    public GameObject quit;

    public GameObject Star;

    public UILabel[] heroValue;

    public UILabel[] heroValueState;

    public UILabel Lv;

    public UILabel HeroDesc;

    public UILabel HeroTalk;

    public GameObject HeroNameTagElementContainer;

    public GameObject HeroFightPointElementContainer;

    public Transform[] SkillCard;

    public GameObject SkillUnlock;
    //终极技没解锁时带锁
    public GameObject UniqueSkillLock;
    //终极技没解锁时的描述
    public UILabel UniqueSkillLockTips;
    //终极技解锁后
    public GameObject UniqueSkillUnlock;
    //超级技没解锁时带锁
    public GameObject SuperSkillLock;
    //超级技没解锁时的描述
    public UILabel SuperSkillLockTips;
    //超技没解锁后
    public GameObject SuperSkillUnlock;

    public GameObject BG;

    public UITexture[] passiveSkills;

    public GameObject ModParent;

    public GameObject HeroParent;

    public GameObject RotateHeroBtn;

}
