using UnityEngine;

/// <summary>
/// Inspector references for one skill card: icons, names, cost, type marks and the lock and empty
/// overlays.
/// </summary>
public class UI_SkillCard_View : MonoBehaviour
{
    public UITexture HeroIcon;
    public UITexture SkillIcon;
    public UILabel SkillName;
    public UILabel SkillTalk;
    public UILabel SkillType;
    public UILabel Description;
    public UILabel Ap;
    public GameObject NormalSkill;
    public GameObject UniqueSkill;
    public GameObject SuperSkill;
    public UISprite LockIcon;
    public UISprite GeneralEmptyTips;
    public UISprite SuperEmptyTips;
}
