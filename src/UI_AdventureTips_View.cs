/*
 * Holds the widgets for many popups of one screen: vigor top-up, event and trap tips, boss
 * rewards, battle results, guide buttons and reward popups. No logic runs here.
 */
using UnityEngine;

public class UI_AdventureTips_View : MonoBehaviour
{	
	/// <summary>
	/// The sizes in these initializers apply only when the component is first added or reset.
	/// Arrays already saved in a scene or prefab replace them, so the real lengths come from the
	/// Inspector.
	/// </summary>
	public UIAnchor[] UIPart = new UIAnchor[9];
	public UITexture[] PreEventTips = new UITexture[5];
	public UILabel[] AvoidTrapTipsTitle = new UILabel[2]; 
	public UILabel[] AvoidTrapTipsContent = new UILabel[3]; 
	
	public GameObject AddVigorWnd;
	public GameObject CostDiamondAddVigorBtn;
	public GameObject CostGoodsAddVigorBtn;
	public GameObject ReceiveLobbyVigorBtn;
	public GameObject CancleAddVigorBtn;
	public UILabel CurrentVigorCount;
	public UILabel AddVigorCostDiamondCount;
	public UILabel CurLobbyVigorCount;
	public UILabel AddVigorCountByCostDiamond;
	public UILabel AddVigorGoodsCount;
	public UILabel AddVigorCountByCostGoods;
	public UILabel RemainsBuyVigorTims;
	
	public GameObject PreEventSituationTipsWnd;
	
	public GameObject AvoidTrapTipsWnd;
	
	public GameObject BossTips;
	public GameObject[] BossReward;
	
	public GameObject BattleFailed;
	
	public UISprite LevelUpBtnListener;
	public UISprite QualityUpBtnListener;
	public UISprite UpgradeBtnListener;
	public UISprite RecruitHeroBtnListener;
	public GameObject CancelGuideBtnListener;
	
	public UISprite LevelUpBg;
	public UISprite QualityUpBg;
	public UISprite UpgradeBg;
	public UISprite RecruitHeroTipsBg;
	
	// battle win window
	public GameObject BattleWin;
	public GameObject WinBag;
	public Transform WinRewardParent;
	/// <summary>
	/// RewaradsPoints and PopupRewaradsPoints are separate arrays, and nothing here sets a shared
	/// length for them.
	/// </summary>
	public GameObject[] RewaradsPoints;
	
	public GameObject PopupRewardsUI;
	public GameObject[] PopupRewaradsPoints;
	public GameObject PopupRewardsBG;
	public GameObject BagIcon;
	public Transform RewardsParent;
	
	public GameObject CutSceneWnd;
}
