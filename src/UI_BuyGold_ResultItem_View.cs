/*
 * Holds one result row's backgrounds, icons, requirement and value labels, selection and
 * double-reward sprites, and a replay object; no logic.
 */
using UnityEngine;

public class UI_BuyGold_ResultItem_View : MonoBehaviour {
	public UISprite BottomBG;
	public UISprite RewardBG;
	public UISprite TypeIcon;
	public UISprite RewardsIcon;
	public UILabel TypeRequest;
	public UILabel RewardValue;
	public UISprite SelectedState;
	public UISprite DoubleRewardsState;
	public UISprite UnSelectTips;
	public GameObject PlayAgain;
}
