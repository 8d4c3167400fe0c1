/*
 * Holds the bat-shooting mini-game's references in four groups: preparation and rules, live game
 * state, win or fail results, and reward settlement. The class has no logic. Other code shows or
 * hides each parent node as the game moves between these stages, and reads the widgets inside.
 */
using UnityEngine;

public class UI_ShootBatEvent_View : MonoBehaviour {

    public GameObject GamePrepareParent;
    public UILabel LevelInfo;
    public GameObject ReadyIcon;
    public GameObject GoIcon;
    public GameObject CheckRuleBtn;
    public GameObject ContinueGameBtn;
    public Transform RuleNode;
    public UIGrid RuleParent;
    /// <summary>
    /// RuleTemplate is typed as the rule view, so each copy exposes that view's fields without a
    /// GetComponent lookup.
    /// </summary>
    public UI_ShootBatEvent_Rule_View RuleTemplate;
    public GameObject ResumeGameNode;
    public UILabel CountDownNum;

    public GameObject GameStateParent;
    /// <summary>
    /// HP icons sit in their own grid, so removing or hiding icons needs a grid reposition to close
    /// the gaps.
    /// </summary>
    public UISprite[] HPIcon;
    public UIGrid HPIconParent;
    public UILabel KillBatEffect;
    public Transform BatAreaParent;
	/// <summary>
	/// The spawn points for each side are separate arrays, so the two sides can hold different
	/// numbers of points.
	/// </summary>
	public Transform[] LeftBatPoint;
    public Transform[] RightBatPoint;
    public GameObject BatAppearTipsTemplate;

    public UI_ShootBatEvent_Weapon_View Weapon;
    
    public GameObject GameResultParent;
    public GameObject GameWinNode;
    public GameObject GameFailNode;
    public UIGrid AccumulativeChestParent;
    public GameObject NextLvInfoParent;
    public UILabel RemainsBoltInfo;
    public UILabel NextLvBatCount;
    public GameObject WinContinueBtn;
    public GameObject WinGiveUpBtn;
    public GameObject FailContinueBtn;
    public GameObject FailGiveUpBtn;
    public UILabel TryAgainCost;
    public UILabel GameResultTips;

    public GameObject RewardSettlementParent;
    public GameObject OpenChestBtn;
    public GameObject ReceiveRewardsBtn;
    public GameObject Bag;
    /// <summary>
    /// RewardsPoint is an array of positions; how many rewards can have a point depends on its
    /// Inspector length.
    /// </summary>
    public Transform[] RewardsPoint;
    public UI_EventSettlement_View SettlementView;

	public GameObject GameExpSettlementParent;
}
