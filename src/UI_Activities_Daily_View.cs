/*
 * Groups the Inspector-assigned button, reward elements, labels, material, NPC transform, grids
 * and marker that other code fills for this panel; it has no logic of its own.
 */
using UnityEngine;

public class UI_Activities_Daily_View : MonoBehaviour {
    public GameObject DailyBtn;
    public UI_Goods_Element[] DailyReward;
	
	public UILabel DailySignDayNum;
	public UILabel SignTips;
	
	public Material SuipianMater;
	
	public Transform NPC;
	
	public UIGrid[] RewardParent;
	
	public GameObject ChoosedIcon;
}
