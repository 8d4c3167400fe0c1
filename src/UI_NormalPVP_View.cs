/*
 * Collects every Inspector-set reference for the normal PVP screen in one component with no
 * methods. It covers the team title, the search state with two UI_Wheels, the rule, reward and
 * record pages, stage and medal info, page dots, key count and recovery countdown, and battle team
 * slots. It also holds the season rewards page with its hero model and detail pages, and the king
 * ranking list. The prefixes DanGradingRewards_ and KingRaningListPage_ mark which page a
 * reference belongs to. Unity serializes each public field by name, so renaming one loses the
 * object assigned to it in saved scenes and prefabs.
 */
using UnityEngine;


public class UI_NormalPVP_View : MonoBehaviour {

    public UILabel TeamTitle;

    public GameObject Search;

    public GameObject CancleSearchBtn;

    /// <summary>
    /// CancleSearchBtn, SearchCancleBtnListener and SearchCancelBtnListener are three distinct
    /// fields with near-identical names. Each keeps its own Inspector assignment, so code must use
    /// the exact one wired to the intended object.
    /// </summary>
    public GameObject SearchCancleBtnListener;

    public GameObject PVPRule;

    public GameObject PVPMain;

    public GameObject BackBtnListener;

    /// <summary>
    /// The search and searched states each have their own UI_Wheels instance rather than sharing
    /// one.
    /// </summary>
    public UI_Wheels SearchWheels;

    public UI_Wheels SearchedWheels;

    public GameObject PreViewTeamsObj;

    public UILabel DateLine;

    public UILabel NextStageInfo;

    public UILabel NextStageRewardsParent;

    public GameObject ReceivedNextStageRewardTips;

    public UILabel CurStageInfo;

    public UISprite CurStageIcon;

    public UILabel PromotionTips;

    public Transform StoneParent;

    public GameObject TitleRight;

    public GameObject TitleMid;

    public GameObject RewardList;

    public UISprite MedalTemplate;

    public UIGrid MedalsParent;

    /// <summary>
    /// RecordPageTemplate is a UITable, which NGUI lays out as a table, while RecordPageParent is a
    /// UIGrid that holds the record pages.
    /// </summary>
    public UITable RecordPageTemplate;

    public UIGrid RecordPageParent;

    public UI_PageDot PageDotController;

    public UILabel SessionRemainderTime;

    public Transform TagGrid;

    public GameObject BattleListArrow;

    public GameObject BattleListTopArrow;

    public GameObject BattleListBottomArrow;

    public GameObject BattleRecordList;

    public Transform RecordPage;

    public GameObject KeyInfoParent;

    public GameObject CheckKingRankingListBtn;

    public GameObject TeamParent;

    public GameObject NextStageInfoParent;

    public GameObject LeftArrow;

    public GameObject RightArrow;

    /// <summary>
    /// Each page's open listener here (Rule, RewardList, Record) has a matching cancel listener
    /// below, assigned separately.
    /// </summary>
    public GameObject RuleBtnListener;

    public GameObject RewardListBtnListener;

    public GameObject RecordBtnListener;

    public GameObject ChooseHeroBtnListener;

    public GameObject StartSearchBtnListener;

    public GameObject SearchCancelBtnListener;

    public GameObject RuleCancelBtnListener;

    public GameObject RewardListCancelBtnListener;

    public GameObject RecordCancelBtnListener;

    public GameObject PVPPreviewBar;

    public UILabel PredictMatchTime;

    public UILabel CurMatchTime;

    /// <summary>
    /// PvpKeys is an array of key sprites whose length is fixed in the Inspector, independent of
    /// the text shown in RemainsKeyNum.
    /// </summary>
    public UISprite[] PvpKeys;

    public UILabel RemainsKeyNum;

    public UILabel RecoverCountDown;

    public GameObject LeaderIcon;

    public Transform[] BattleTeam;

    public GameObject SeasonRewardsPage;

    public GameObject QuitSeasonRewardsPageBtn;

    public UI_PVP_DanGradingReward[] DanGradingRewards;

    public UILabel DanGradingRewards_HeroName;

    public UILabel DanGradingRewards_HeroNickName;

    public UILabel DanGradingRewards_SeasonCountDownTime;

    public GameObject DanGradingRewards_HeroModelPage;

    public UISprite DanGradingRewards_HeroType;

    public GameObject DanGradingRewards_CheckHeroDetailBtn;

    public Transform DanGradingRewards_HeroModelParent;

    public GameObject DanGradingRewards_RotateHeroBtn;

    public GameObject DanGradingRewards_HeroDetailPage;

    public GameObject DanGradingRewards_QuitHeroDetailBtn;

    /// <summary>
    /// There are six growth labels, one per stat (HP, power, IQ, technique, luck and agility), each
    /// its own field rather than an array entry.
    /// </summary>
    public UILabel DanGradingRewards_HPGrowthValue;

    public UILabel DanGradingRewards_PowerGrowthValue;

    public UILabel DanGradingRewards_IQGrowthValue;

    public UILabel DanGradingRewards_TechniqueGrowthValue;

    public UILabel DanGradingRewards_LuckGrowthValue;

    public UILabel DanGradingRewards_AgilityGrowthValue;

    public Transform DanGradingRewards_HeroSmallModelParent;

    /// <summary>
    /// The normal, unique and ultimate skill cards each get a Transform parent paired with an info
    /// label.
    /// </summary>
    public Transform DanGradingRewards_NormalSkillCardParent;

    public UILabel DanGradingRewards_NormalSkillCardInfo;

    public Transform DanGradingRewards_UniqueSkillCardParent;

    public UILabel DanGradingRewards_UniqueSkillCardInfo;

    public Transform DanGradingRewards_UltimateSkillCardParent;

    public UILabel DanGradingRewards_UltimateSkillCardInfo;

    public GameObject KingRaningListPage;

    public GameObject KingRaningListPage_QuiBtn;

    public GameObject KingRaningListPage_CheckTopPlayerInfoBtn;

    public GameObject KingRaningListPage_CheckMyselfInfoBtn;

    public UILabel KingRaningListPage_SeasonCountDown;

    /// <summary>
    /// NGUI's UIWrapContent keeps a small fixed set of child items and repositions them as the list
    /// scrolls, so ranking rows are reused. RankingItemTemplate is the UI_PVPRankingItem row.
    /// </summary>
    public UIWrapContent KingRaningListPage_RankingItemParent;

    public UI_PVPRankingItem KingRaningListPage_RankingItemTemplate;

    public Transform KingRaningListPage_RankingListParent;

    public GameObject KingRaningListPage_NoRankingInfoTips;

    public GameObject KingRaningListPage_NoYourRankingInfoTips;

    public UIScrollBar KingRaningListPage_ScrollBar;

    public GameObject KingRankingInfoParent;

    public UILabel KingRankingInfo;
}
