/*
 * Holds the references for the ranking page: the buttons, the season countdown, the scrolling list
 * with its row template, and two empty-state tips.
 */
using UnityEngine;

public class UI_PVP_KingRankingList_View : MonoBehaviour
{
    public GameObject KingRaningListPage;
    public GameObject KingRaningListPage_QuiBtn;
    public GameObject KingRaningListPage_CheckTopPlayerInfoBtn;
    public GameObject KingRaningListPage_CheckMyselfInfoBtn;
    public UILabel KingRaningListPage_SeasonCountDown;
    /// <summary>
    /// UIWrapContent reuses its child items as the list scrolls. Code that fills rows must
    /// therefore refresh each row when it is reused, and must not assume one child per entry.
    /// </summary>
    public UIWrapContent KingRaningListPage_RankingItemParent;
    public UI_PVPRankingItem KingRaningListPage_RankingItemTemplate;
    public Transform KingRaningListPage_RankingListParent;
    public GameObject KingRaningListPage_NoRankingInfoTips;
    public GameObject KingRaningListPage_NoYourRankingInfoTips;

}
