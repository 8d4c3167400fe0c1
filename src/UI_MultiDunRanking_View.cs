/*
 * Holds the ranking window's references: two tags of the nested type
 * UI_MultiDunRanking_Logic.TagInfo, and a parent, a UIGrid list and a row template for each of the
 * score and campsite rankings.
 */
using UnityEngine;


public class UI_MultiDunRanking_View : MonoBehaviour {


    public UI_MultiDunRanking_Logic.TagInfo ScroeRankTag;

    public UI_MultiDunRanking_Logic.TagInfo CampsiteRankTag;

    public GameObject QuitBtnListener;

    public GameObject ScoreRankParent;

    public UIGrid ScoreRankListParent;

    public UI_MultiDunRank_ScoreTemplate ScoreTemplate;

    public GameObject CampsiteRankParent;

    public UIGrid CampsiteRankListParent;

    public UI_MultiDunRank_CampsiteTemplate CampsiteTemplate;
}
