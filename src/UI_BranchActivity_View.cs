/*
 * Collects every widget for a series of windows: mode selection, game selection, preparation,
 * loading, and several confirmation and tips popups. It has no logic. Other code toggles these
 * GameObjects and fills the labels, so each window's fields must be assigned in the Inspector
 * before use.
 */
using UnityEngine;

public class UI_BranchActivity_View : MonoBehaviour
{
	public UILabel CurTicket;
	public GameObject QuitBtn;
	
	public GameObject SelectModeWnd;
	/// <summary>
	/// These three fields are typed UI_BranchActivity_GameMode, not the
	/// UI_BranchActivity_GameMode_View class.
	/// </summary>
	public UI_BranchActivity_GameMode SinglePlayerMode;
	public UI_BranchActivity_GameMode NormalMultiPlayerMode;
	public UI_BranchActivity_GameMode AdvancedMultiPlayerMode;
	
	public UILabel LuckValue;
	public GameObject LuckShopBtn;
	
	public UILabel BuildingLvInfo;
	public UISprite BuildingIcon;
	
	public GameObject SelectGameWnd;
	public UILabel CurModeType;
	public UILabel CurIncome;
	public GameObject BeginChallengeBtn;
	public UILabel BeginChallengeCost;
	public UI_BranchActivity_GameItem[] GameList;
	
	public GameObject PrepareGameWnd;
	public UITexture CurGameIcon;
	public UILabel CurGameName;
	public UILabel CurParterNum;
	public UI_BranchActivity_ActorSkill[] ActorSkillArray;
	public GameObject ChangeSkinBtn;
	public GameObject AutoConfigBtn;
	public GameObject GiveUpPlayBtn;
	public GameObject StartGameBtn;
	
	public GameObject LoadingWnd;
	/// <summary>
	/// Unity saves this array and shows it in the Inspector only if LoadingActor is marked
	/// serializable.
	/// </summary>
	public UI_BranchActivity_Logic.LoadingActor[] LoadingActors;
	
	public GameObject SelectModeTips;
	public GameObject SM_ConfirmBtn;
	public GameObject SM_CanclemBtn;
	public UILabel SM_Title;
	public UILabel SM_Cost;
	
	public GameObject LockTicketTips;
	public GameObject LT_VIPBtn;
	public GameObject LT_DailyTaskBtn;
	public GameObject LT_SweepLevelBtn;
	public GameObject LT_CloseBtn;
	public UILabel LT_VIPBtnContent;
	public UILabel LT_DailyTaksBtnContent;
	public UILabel LT_SweepLevelBtnContent;
	
	public GameObject BeginGameTips;
	public GameObject BGTips_ConfirmBtn;
	public GameObject BGTips_CanclemBtn;
	public UILabel BGTips_Title;
	public UILabel BGTips_TipsInfo;
	
	public GameObject GiveUpTips;
	public GameObject GUTips_ConfirmBtn;
	public GameObject GUTips_CanclemBtn;
	public UILabel GUTips_Title;
	public UILabel GUTips_ScoreCount;
	
	public GameObject MatchParterTips;
	/// <summary>
	/// MatchParterIcon has no fixed size here; its length comes from the Inspector.
	/// </summary>
	public UISprite[] MatchParterIcon;
	public GameObject CancleMatchBtn;
	public UILabel PredictMatchTime;
	public UILabel CurMatchTime;
	
	public GameObject TicketIntroTips;
}
