/*
 * Holds the screen button and tips object for collecting all treasures.
 */
using UnityEngine;

public class UI_TreasureCollectAll_View : MonoBehaviour
{

    public GameObject mScreenButton;
    public GameObject mTips;
}
