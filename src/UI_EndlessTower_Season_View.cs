/*
 * Groups the endless tower season panel's references: season icon and name, the clear-reward
 * parent, the player's ranking and title objects, the ranking list and the heirloom section. It
 * holds no logic.
 */
using UnityEngine;
using WelbeDex.Classes.GameSystem.GameBasic;

public class UI_EndlessTower_Season_View:MonoBehaviour
{

    public UISprite zoneIcon;                       //赛季Icon资源                   
    public UILabel zoneName;                        //赛季名称
    #region 赛季通关奖励
    public GameObject AwardParent;
    #endregion

    #region 玩家当前排名
    #region 排名显示
    public UILabel playerRanking;
    public UILabel BossFloor;
    #endregion

    #region 排名称号:未达层数/无称号/已获得称号
    public GameObject SeasonClear;
    public GameObject SeasonRanking;
    #endregion
    #endregion

    #region 赛季排名
    public GameObject RankingParent;
    public UI_QuestionStateElement RankingQuestion;
    #endregion
    #region 赛季秘宝
    public GameObject SeasonHeirloom;
    public UI_QuestionStateElement HeriloomQuestion;
    public GameObject HeirloomParent;
    /// <summary>
    /// An heirloom row view whose SetValue fills icon, name, skill text and description from a
    /// goods index.
    /// </summary>
    public UI_EndlessTower_Heirloom_View HeirloomTemp;
    //显示未获得秘宝界面
    public GameObject NoHeirloom;
    #endregion

}
