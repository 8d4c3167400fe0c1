/*
 * Holds the battle screen's scene references: the hero's action-point bar and card count, enemy
 * panels for player battles, ordinary battles and boss battles, the target slots, the card
 * templates, and the skill-cast banner. The class has no logic of its own. Other code reads these
 * fields. Unity saves each public field's Inspector value under its name, so renaming a field here
 * drops the reference that was wired to it.
 */
using UnityEngine;

public class UI_OnFight_View : MonoBehaviour
{

    public GameObject FleeBtnListener;

    public GameObject[] SkillTaget;
    public GameObject[] SwichSpeed;
    public GameObject AutoFight;

    public UISlider HeroApSlider;
    public UISprite[] HeroApDian;
    public UILabel HeroApNum;

    public UILabel HeroCardNum;
    //--------------PVP
    public GameObject PVPEnenmyInfoParent;
    public UISlider PVPEnenmyApSlider;
    public UILabel PVPEnenmyApNum;
    public UILabel PVPEnenmyCardNum;
    public UILabel PVPEnenmyName;
    //--------------PVE Other
    public GameObject PVEEnenmyInfoParent;
    public UISlider PVEEnenmyApSlider;
    public UILabel PVEEnenmyApNum;
	public UILabel PVEEnenmyCardNum;
    //--------------PVE Boss
    public UILabel BossApMax;
    public UILabel BossApCur;
    public UILabel BossName;
    public UILabel BossLevel;
    public UITexture BossIcon;
    public UISlider BossApSlider;
    public UISlider BossHpSlider;

    public GameObject BossSkillTemple;
    public UIGrid BossSkillParent;

    public UILabel FightRound;

    /// <summary>
    /// TargetIcon through TargetSlecet each describe the target slots as a separate array. Nothing
    /// here keeps their lengths equal, so code that indexes them in step depends on the Inspector
    /// giving every one of them the same size.
    /// </summary>
    public UITexture[] TargetIcon;
    public UISlider[] TargetHp;
    public UISprite[] SkilType; //0：物理APIcon；1：魔法APIcon
    public UILabel[] TargetState; // 锁定,死亡
    public GameObject[] LackHp;
    public GameObject[] TargetDead;
    public Transform[] TargetSlecet;

    public GameObject SelectedSkillCardTips; //技能卡牌提示面板
    public UILabel SelectedSkillCardDsc; //技能卡牌提示描述信息

    //--------------card template
    public GameObject MyNormalCardTemple;
    public GameObject MyUniqueCardTemple;
    public GameObject MySuperCardTemple;
    public GameObject MyHeirloomCardTemple;

    public GameObject EnemyCardTemple;

    //---------------
    public GameObject FlyCard;

    public GameObject HerobubblePrefab;
    //-------------SkillAnim
    public GameObject SkillAnimNode;
    public UITexture SkillAnimBoard;
    public UIWidget SkillAnimMask;
    public UILabel SkillAnimSkillName;
    public UITexture SkillAnimHeroIcon;

    public UILabel SkillType;

    /// <summary>
    /// Only the set of board textures is held here; SkillAnimBoard is the single texture widget
    /// that shows one of them.
    /// </summary>
    public Texture[] SkillAnimBoards;
    //-------------Speical
    public UIGrid SpecialParent;
    //-------------SkillTips
    public GameObject SkillTipsTemple;
    //传家宝
    public GameObject HeirloomParent;
    public GameObject[] Heirlooms;

}
