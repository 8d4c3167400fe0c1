/*
 * Holds the small event's references: gold and vigor tips with their icon arrays, extra reward
 * nodes, a reward bag, tip and treasure-piece parents, and a blur. The class has no logic. Other
 * code toggles these objects and fills the reward parents.
 */
using UnityEngine;

public class UI_SmallEvent_View : MonoBehaviour {

    public UILabel GetGoldTips;
    public UILabel GetVigorTips;
    public GameObject[] GoldIcons;
    public GameObject[] VigorIcons;
    public GameObject ExtraRewardTip;
    public GameObject RewardContentTip;
    public GameObject ExtraReward;
    public GameObject ExtraRewardBg;
    public Transform ExtraRewardParent;
    public GameObject ExtraRewardGetTip;
    public GameObject RewardBag;
    //蘑菇果实
    public GameObject TipsParent;
    public Transform Blur;
	/// <summary>
	/// The treasure-piece parent and the piece are separate objects, so either one can be hidden
	/// without the other.
	/// </summary>
	public GameObject MapTreasurePiecesParent;
	public GameObject MapTreasurePieces;

    /// <summary>
    /// A second bag and goods parent, separate from RewardBag and ExtraRewardParent.
    /// </summary>
    public GameObject GetRewardBag;
    public Transform GetRewardGoodsParent;
}
