/*
 * Holds one map point's references: its reward state, circle, chest and explored sprites, reward
 * tip and icon, and the final mushroom and info.
 */
using UnityEngine;

public class UI_Snatch7Days_Point_View : MonoBehaviour
{
    /// <summary>
    /// The state uses an enum nested in UI_Snatch7Days_Point_Logic, so the logic class defines
    /// which values a point can hold.
    /// </summary>
    public UI_Snatch7Days_Point_Logic.RewardsState PointRewardsState;
    public UISprite CircleBG;
    public UISprite ChestIcon;
    public UISprite ExploredIcon;
    public GameObject GetRewardTips;
    public UITexture GetRewardIcon;
    public UILabel RewardsName;
    public UI_Snatch7Days_Collection_View FinalMushroom;
    public GameObject FinalPointInfo;
}
