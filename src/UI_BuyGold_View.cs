/*
 * Holds a game screen's widgets: rotation tweens, a start button in free and paid forms, tips, and
 * a reward window built around a result-row template. It has no logic.
 */
using UnityEngine;

public class UI_BuyGold_View : MonoBehaviour
{
	public GameObject QuitBtn;

    public GameObject BuildingLvInfoContainer;
    public UI_BuildingLvInfo_Element buildingElement;
	public TweenRotation[] RotationController;
	
	public UILabel[] TitleWord;
	public Transform[] FlowerBud;
	
	public GameObject BeginGameBtn;
	public GameObject BeginGame_Free;
	public GameObject BeginGame_NotFree;
	public UILabel BeginGameBtnContent;
	public UILabel PlayGameCost;
	
	public GameObject TipsParent;
	public UILabel CreazyModeIntro;
	public GameObject[] EnterCreazyModeTips;
	public UITexture SpotLight;
	public UILabel PlayTimes;
	public UIPanel CenterPanel;
	public UISprite[] FloorResultIcon;
	
	//get reward window
	public GameObject ShowRewardsWnd;
	public UILabel GotGoldCount;
	
	public UILabel ExtraIncome;
	public GameObject ConfirmRewardsBtn;
	
	public GameObject ResultListParent;
	public UI_BuyGold_ResultItem_View ResultItemTemplate;
	
	public UITexture FirstFlowerIcon;
	public UITexture SecondFlowerIcon;
	public UITexture ThirdFlowerIcon;
	/// <summary>
	/// FlowerStateTex is a plain Texture2D array; nothing here ties its order or length to the
	/// three flower icons.
	/// </summary>
	public Texture2D[] FlowerStateTex;

	public Transform[] Blurs;
	public UITexture BlackMask;
	public UILabel ConfirmRewardBtnContent;
}
