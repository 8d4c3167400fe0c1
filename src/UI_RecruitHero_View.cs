/*
 * Holds the recruit result screen's references: the hero's name, type, level, stars, model parent
 * and fight point; the tips for a new hero, for fragments and for a quality rise; and the sticker,
 * kit and skill-card containers. The two element fields have no Inspector slot. Every other field
 * is wired in the scene and read by other code, which toggles these objects between the stages of
 * a recruit.
 */
using UnityEngine;

public class UI_RecruitHero_View : MonoBehaviour {

    public GameObject HeroInfoParent;

    public GameObject HeroNameTagContainer;
    /// <summary>
    /// HideInInspector keeps this field out of the Inspector, so it cannot be wired there the way
    /// its container is. Code has to assign it before it is read. The fight-point element below
    /// follows the same rule.
    /// </summary>
    [HideInInspector]
    public UI_HeroNameTag_Element HeroNameTagElement;

    public GameObject HeroFightPointContainer;
    [HideInInspector]
    public UI_HeroFightPoint_Element HeroFightPointElement;

    public GameObject HeroQualityParent;
    public UILabel HeroName;
    public UISprite HeroType;
    public UILabel HeroLv;
    public GameObject HeroModelParent;
    public UILabel FightPoint;
    public UILabel HeroLines;
    /// <summary>
    /// QualityStar is an array, so the number of stars available is the length set in the
    /// Inspector.
    /// </summary>
    public UISprite[] QualityStar;

    public GameObject RecruitSuccessTips;
    public GameObject GetNewHeroTips;//获得新英雄窗口

    public GameObject HeroStickerContainer;//贴纸容器
    public GameObject HeroStickerTemplate;//贴纸模板
    public GameObject GarageKitTips;//车库零件提示
    public GameObject GarageKitPanel;//车库零件面板
    public GameObject IntoFragmentParent;//碎片掉落父节点
    public GameObject IntoFragmentTips;//碎片产生提示框
    public UITexture FragmentIcon;//碎片产生Icon
    public UILabel FragmentNum;//碎片产生数量

    /// <summary>
    /// The Ori and New labels come in pairs, one pair per attribute from HP through fight point,
    /// for the quality-rise panel that AttribuUpInfo groups.
    /// </summary>
    public GameObject QualityUpTips;
    public GameObject AttribuUpInfo;
    public UILabel OriHp;
    public UILabel NewHp;
    public UILabel OriPhyAtk;
    public UILabel NewPhyAtk;
    public UILabel OriMagAtk;
    public UILabel NewMagAtk;
    public UILabel OriPhyDef;
    public UILabel NewPhyDef;
    public UILabel OriMagDef;
    public UILabel NewMagDef;
    public UILabel OriFightPoint;
    public UILabel NewFightPoint;

    public GameObject QuitBtn;

    public GameObject SkillCardInfoContainer;

    /// <summary>
    /// Must-kill counts and rank sit beside the super must-kill count. The rank uses both a sprite
    /// and a label.
    /// </summary>
    public UILabel BishaLabel;//可获得必杀次数
    public UISprite BishaRankSprite;
    public UILabel BishaRankLabel;
    public UILabel ChaobishaLabel;//可获得超必杀次数
    public GameObject LotteryEnd;//抽卡开始或结束标
    public GameObject tableParent;//tabel挂点
    public UILabel ClickTips;//"点击屏幕查看结果"提示
}
