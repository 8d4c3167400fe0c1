/*
 * Holds the donate-task screen's button, title, reward grid, and the needed and owned goods
 * widgets.
 */
using UnityEngine;

public class UI_GuildDailyTask_EnterDonate_View : MonoBehaviour
{
    public GameObject Btn;
    public UILabel Title;
    public UIGrid RewardGrid;
    public Transform NeedGoodsParent;
    public UILabel NeedName;
    public UILabel NeedCount;
    public Transform BagGoodsParent;
}
