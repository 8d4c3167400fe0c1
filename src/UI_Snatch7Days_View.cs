/*
 * Holds the seven-day dice board's references: the buttons, the rule and reward pages, the point
 * and reward arrays, the progress marker, clouds and the tip windows for special throws, rewards,
 * repeat and new mushrooms, and diamonds. The class has no logic. Other code walks PointArray as
 * the board and toggles each tip window.
 */
using UnityEngine;

public class UI_Snatch7Days_View : MonoBehaviour {

    public GameObject QuitBtn;

    /// <summary>
    /// ScreenProtectMask is a separate object from the pages, so code can block input without
    /// showing any page.
    /// </summary>
    public GameObject ScreenProtectMask;

    public GameObject CheckRuleBtn;
    public GameObject CheckRewardBtn;
    public GameObject ThrowDiceBtn;

    public GameObject RuleParent;
    public GameObject QuitRulePageBtn;

    public GameObject RewardsPage;
    public GameObject QuitRewardsPageBtn;

    /// <summary>
    /// PointArray holds the board points in Inspector order, so the order there decides each
    /// point's index.
    /// </summary>
    public UI_Snatch7Days_Point_View[] PointArray;
    public UI_Snatch7Days_Collection_View[] MushroomCollection;
    public UILabel RemainThrowTimes;
    public GameObject ProgressMarker;
    public GameObject Origin;

    /// <summary>
    /// RewardsInfoArray and MushroomCollection are separate arrays, so nothing here ties their
    /// lengths to PointArray.
    /// </summary>
    public UI_Snatch7Days_RewardsInfo_View[] RewardsInfoArray;

    public Transform CloudParent;

    //---------投掷特殊次数提示框
    public GameObject ThrowSpecialNumTips;
    public UILabel[] SpecialNumTips;

    //---------点击借位站点提示框
    public GameObject GetRewardsTips;
    public GameObject QuitGetRewardsTipsBtn;
    public UIGrid GetRewardsTips_RewardsParent;
    public GameObject GetRewardsTips_Title;

    //---------点击已领取站点提示框
    public GameObject MushroomBecomeDiamondTips;
    public GameObject ClickReceiveRepeatMushroomTips;

    //---------领取新蘑菇提示框
    public GameObject GetNewMushroomTips;
    public Transform GetNewMushroomTips_ShineEffectPoint;
    public GameObject ClickReceiveNewMushroomTips;

    //---------投掷骰子不需要消耗（可得到多少红钻）
    public GameObject GetDiamondTips;
    public UILabel GetDiamondInfo;

    //---------投掷骰子需要消耗
    public GameObject BtnContentWithoutCostInfo;
    public GameObject BtnContentWithCostInfo;
    public UILabel CostDiamondInfo;

    public GameObject DiceIcon;

    //--------下一次奖励的提示Panel
    public GameObject NextLevelRewardsParent;
}
