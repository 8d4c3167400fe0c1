/*
 * Holds the reward tip's quit button, goods parent, bag and gold label.
 */
using UnityEngine;

public class UI_RewardTips_View : MonoBehaviour
{
    public GameObject QuitBtn;

    //礼包奖励
    public Transform GoodsParent;
    public GameObject Bag; //碎片袋子
    public UILabel GoldWard; //金币奖励
}
