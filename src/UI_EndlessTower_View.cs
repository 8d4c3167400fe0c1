/*
 * Holds the endless tower main screen's references: quit and fight buttons, loading bar, tab
 * views, section state labels, the challenge scroll view, the fight list and the season panel. It
 * has no methods, so other scripts drive all of them.
 */
using UnityEngine;
using WelbeDex;

public class UI_EndlessTower_View:MonoBehaviour
{
    public GameObject QuitBtnListener;
    public GameObject EnterFightBtn;

    public UI_BuildingLvInfo_Element endlessBuilding;
    public GameObject StartEndless;

    public GameObject GoToBtn;

    public GameObject NoAward;
    public GameObject HaveAward;

    public GameObject Loading;
    public UISprite LoadingFore;
    public UILabel LoadingNum;

    public GameObject AnimPart;

    public UI_QuestionStateElement FightQuestion;
    public UI_TitleTab_View[] Tags;

    /// <summary>
    /// The challenge, ranking and heirloom sections each get their own label array, and nothing
    /// here keeps their lengths in step with Tags.
    /// </summary>
    public UILabel[] ChallengeState;
    public UILabel[] RankingState;
    public UILabel[] HeirloomState;

    public UIScrollView ChallengePanel;             //试炼滑动面板
    public UIScrollBar ChallengeScorollBar;         //试炼滚动条
    #region 战斗面板容器
    /// <summary>
    /// 战斗面板容器
    /// </summary>
    public UIGrid FightTempleParent;
    #endregion
    #region 战斗列表单项控件
    /// <summary>
    /// 战斗列表单项控件
    /// </summary>
    public UI_EndlessTower_FightPanel FightTemple;
    #endregion

    /// <summary>
    ///  试炼冒险团层控件
    /// </summary>
    public UI_EndlessTower_FightPanel Teampanel;

    #region 赛季模块
    /// <summary>
    /// 赛季显示面板
    /// </summary>
    public UI_EndlessTower_Season_View EndlessTowerSeason;
    #endregion
}
