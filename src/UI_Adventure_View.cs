/*
 * Holds the main screen's widgets: camera, leave, mail and team buttons, a hero bubble, task and
 * quest tips, treasure map progress and pieces, and a font. It has no logic of its own.
 */
using UnityEngine;

public class UI_Adventure_View : MonoBehaviour
{
	public GameObject ScreenProtect;
	/// <summary>
	/// new GameObject[9] only sets the length for a newly added component. Saved Inspector data
	/// replaces the array, so code should read UIPart.Length rather than assume nine.
	/// </summary>
	public GameObject[] UIPart = new GameObject[9];
	public GameObject SwitchCameraTypeBtnListener;
	public GameObject LeaveDungeonsWndBtnListener;
	public GameObject MailBtnListener;
	public GameObject NewMailHint;
	public UILabel NewMailNumberLabel;
	public GameObject ForcusPlayerBtnListener;
	public GameObject ChangeTeamBtnListener;
	
	public Transform Bag;
	
	public UITexture HeroBubble;
	public UILabel BubbleTips;
	
	public UI_AdventureView_HeroDirectionTips HeroDirectionTipsView;
	
	public UI_AdventureView_ExploreInfo ExploreInfo;
	public UI_DungeonsExploreProgress ExploreProgress;
	
	public GameObject TaskTips;
	public GameObject TaskArrow;
	public GameObject TaskBossIcon;
	public GameObject TaskState;

	public GameObject CompleteTaskTips;

	//show taskTips
	public UILabel TaskIndex;
	public UILabel TaskContent;
	public GameObject ShowTask;
	public GameObject QuestGuideTemplate;

	// TreasureIcon
	public UISprite TreasureMap;
	public UISprite TreasureMapBg;
	public UILabel TreasurePercent;
	public GameObject TreasurePieces;

	// get piece 
	public GameObject TreasurePiecePic;
	public UILabel TreasurePieceContent;
	public GameObject ClickTreasurePieceTips;

	// total map
	public GameObject TotalMap;
	
	
	// get total finished treasure
	public GameObject TotalTreasureTex;
	public GameObject TreasurePosTip;
	public GameObject TreasureOkTip;
	public UI_AdventureView_HeroDirectionTips TreasureDirection;
	public GameObject GotoTreasureBtn;
	public GameObject TreasureTopTip;
	/// <summary>
	/// TreasureTopTipList has no fixed length here; its size comes from the Inspector.
	/// </summary>
	public GameObject[] TreasureTopTipList;
	
	public Font BaseFont;
}
