/*
 * Holds inspector-assigned references for a screen with several list sections. Each section pairs
 * a UIGrid of entries with a UIScrollBar, and the screen also has a text input, a panel and a
 * texture. TagBtn holds the tab views. No logic lives here; layout and data are handled by the
 * code that reads these fields.
 */
using UnityEngine;

public class UI_GuildJoin_View : MonoBehaviour
{
    public GameObject Quit;
    public GameObject CreateUnionBtn;
    public UI_TitleTab_View[] TagBtn;
    public GameObject SearchBtn;
    public GameObject SearchParent;
    public UIInput UnionNameInput;

    public UILabel TreeLevel;

    public GameObject ApplyGuildParent;
    public UIGrid ApplyUnionParent;
    public UIScrollBar ApplyUnionForeground; 

    public GameObject RecommendGuildParent;
    public UIGrid RecommendUnionParent;
    public UITexture RecommendBg;
    public UIScrollBar RecommendForeground;
    public UIPanel RecommendList;

    public GameObject Rank;
    public UIGrid RankGridParent;
    public UIScrollBar RankScrollBar;

    public GameObject CanotApplyTips;
    public UILabel WaitTime;

    public GameObject BgBtn;
    public GameObject SearchUnionTips;
    public GameObject SearchQuitBtn;
    public UILabel SearchTitle;
    public UIGrid SearchGrid;
    public UIScrollBar SearchScrollBar;
}
