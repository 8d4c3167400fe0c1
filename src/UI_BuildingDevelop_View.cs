/*
 * Holds the building screen's widgets: a main menu with one info view per building, a detail
 * window with attributes, requirements and level-up controls, and a full-queue popup. It has no
 * logic.
 */
using UnityEngine;
using System;

public class UI_BuildingDevelop_View : MonoBehaviour
{
	public GameObject QuitBtn;
	public UITexture MenuBG;
	
	// main menu window
	public GameObject MainMenuWnd;
	public UI_BuildingDevelop_BuildingInfo WorldTree;
	public UI_BuildingDevelop_BuildingInfo Kitchen;
	public UI_BuildingDevelop_BuildingInfo EndlessTower;
	public UI_BuildingDevelop_BuildingInfo WarroirTower;
	public UI_BuildingDevelop_BuildingInfo VigorSpring;
	public UI_BuildingDevelop_BuildingInfo Adventure;
	public UI_BuildingDevelop_BuildingInfo MushroomArena;
	public UI_BuildingDevelop_BuildingInfo Smithy;
	public UI_BuildingDevelop_BuildingInfo BuyGold;
	
	public UILabel CurBuildQueue;
	
	// buiding detail window
	public GameObject BuildingDetailWnd;
	public UISprite Icon;
	public UILabel Name;
	public UITexture ThemeFigure;
	public UILabel LevelInfo;
	public UILabel LvUpTime;
	public UISlider LvUpProgress;
	public UILabel MainFunction;
	
	/// <summary>
	/// [System.Serializable] lets Unity show and save AttributeDetail entries, so each row of
	/// Attributes is edited in the Inspector with its four widgets.
	/// </summary>
	[System.Serializable]
	public struct AttributeDetail
	{
		public UILabel 	    CurFunction;
		public UILabel 	    FuncUpInfo;
		public UISprite 	Arrow;
		public UISprite 	UpTips;
	}
	public AttributeDetail[] Attributes;
	
	public GameObject RequestWnd;
	/// <summary>
	/// RequestIcon and RequestDesc are sized separately; nothing here keeps them the same length.
	/// </summary>
	public UISprite[] RequestIcon;
	public UILabel[] RequestDesc;
	public Transform RequestGoodsParent;
	public GameObject LvUpBtn;
	
	public GameObject LvUpWnd;
	public GameObject AccelerateLvUpBtn;
	public UILabel DiamondCost;
	public UILabel CurLv;
	public UILabel NextLv;
	
	public GameObject MaxLvWnd;

    public GameObject BuildQueueFullTips;
    public UI_BuildingQueue_View[] BuildQueueFullTips_BuildQueueView;
    public UILabel BuildQueueFullTips_CurBuildQueue;
    public GameObject BuildQueueFullTips_QuitBtn;
    public UITexture BuildQueueTips_Bg;
    public Transform BuildQueueFullTips_QueueListParent;
}
