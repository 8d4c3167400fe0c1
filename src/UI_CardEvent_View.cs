/*
 * Holds the card event screen's widgets: the draw UI, win and fail results with continue and
 * cancel buttons, the experience display, card groups and slot views, and reward windows. It has
 * no logic.
 */
using UnityEngine;

public class UI_CardEvent_View : MonoBehaviour
{
	/// <summary>
	/// The length of 12 applies only to a newly added component; serialized Inspector data replaces
	/// the array.
	/// </summary>
	public Transform[] CurrentRewardPos = new Transform[12];
	
	public GameObject DrawCardUI;
	public GameObject FrontGroundCollider;
	public GameObject SettlementWnd;
	public GameObject WChallengeResult;
	public GameObject FChallengeResult;
	
	public GameObject NextRewardWnd;
	public UIGrid CurrentRewardSorter;
	
	public GameObject CurrentRewardWnd;
	
	public UILabel WChallengeTips;
	public UILabel FChallengeTips;

	public GameObject TryAgainCostDiamondTips;
	public UILabel TryAgainCostDiamond;
	public GameObject WCancleChallengeBtn;
	public GameObject WContinueChallengeBtn;
	public GameObject FCancleChallengeBtn;
	public GameObject FContinueChallengeBtn;
	
	public GameObject AddExpWnd;
	public UILabel PlayCardLv;
	public UISprite LvUpIcon;
	public UISlider PlayCardExpSlider;
	public GameObject PlayCardLvUpTips;
	public GameObject PlayCardLvUpResultTips;
	public UILabel PlayCardAddExpTips;
	
	public GameObject GameLevelTips;
	public UILabel GameLevelNum;
	
	public UISprite BagIcon;
	public GameObject AddExpAnimationObj;
	
	public GameObject SelectCardTips;
	public UI_CardEvent_Card_View[] CardGroup;
	
	/// <summary>
	/// CrownCardSolts and CrowCardSolts are two distinct slot views whose names differ by one
	/// letter, so check which one a caller uses.
	/// </summary>
	public UI_CardEvent_Solt_View CrownCardSolts;
	public UI_CardEvent_Solt_View CrowCardSolts;
	
	public UI_EventSettlement_View EventSettlement;
	public UIGrid AccumulativeChestParent;
	
	public UITexture ShowSelectedCardBG;
	public GameObject CardGroupParent;
	public GameObject CardSoltParent;
	
	public GameObject RewardSettlementWnd;
	public UILabel FunctionCardEffect;

	public GameObject BlackGround;
}
