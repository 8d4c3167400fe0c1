/*
 * Holds a reward row's parent, its mushroom views and the received tip.
 */
using UnityEngine;

public class UI_Snatch7Days_RewardsInfo_View : MonoBehaviour {

    public Transform RewardsParent;
    public UI_Snatch7Days_Collection_View[] Mushroom;
    public GameObject ReceivedTips;
}
