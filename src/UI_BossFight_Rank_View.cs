/*
 * Holds widget references for the boss fight ranking panel. These are the player's own rank with
 * its reward grid or a no-rank object, a lucky player section and the rank list grid.
 */
using UnityEngine;

public class UI_BossFight_Rank_View : MonoBehaviour
{
    public GameObject NoRank;
    public GameObject Ranking;
    public UILabel RankLable;
    public UIGrid RankRewardParent;
    public UILabel DpsLable;
    public UILabel FloorName;

    public GameObject LuckObj;
    public GameObject NoLuck;
    public UILabel LuckPlayerName;
    public UILabel LuckPlayerGuild;
    public UIGrid LuckPlayerRewardParent;
    public UIGrid RankParent;
}
