/*
 * Holds widget references for the boss fight screen. Quit, change and goto buttons and a time
 * label sit beside the tab views. The boss panel holds floor and person counts, reward tiers, the
 * special rule, the next boss timer, and hero and heirloom slots. The rank panel holds the ranking
 * and damage labels.
 */
using UnityEngine;
using Assets.Scripts.Common.Descriptor;
using Assets.Scripts.GUIScript.Controller;
using Assets.Scripts.Model;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Utils;


public class UI_BossFight_View : MonoBehaviour
{
    public GameObject QuitBtn;
    public GameObject ChangeHeroBtn;
    public GameObject ChangeHeirloomBtn;
    public GameObject GotoBtn;
    public GameObject[] GotoCount;
    public UIWidget[] GotoBtnBg;
    public UILabel Time;
    
    //Tags
    public UI_TitleTab_View[] Tags;

    //BossPanel
    public UILabel[] BossFloorNum;
    public UILabel[] PersonNum;
    public GameObject BossPanel;
    public UIGrid AwardGrid;
    /// <summary>
    /// One view per reward tier, each with its own ranking sprite, name label and goods parent.
    /// </summary>
    public UI_BossFight_AwardGoods_View[] AwardGoods;

    //特殊规则
    public UI_EndlessBattleRule EndlessSpecialRule;

    //构王刷新
    public GameObject NewBossTimeObj;             //下一个构王的时间
    public UILabel NewBossTime;

    public UILabel BossFight;
    public UILabel BossName;

    public GameObject BossParent;
    public GameObject HeroParent;

    public UILabel HeroFightNum;                //出战祝福总值

    public UIGrid Heirlooms;                    //秘物列表

    //RankPanel
    public GameObject RankingObj;              //排名
    public UILabel Ranking;
    public UILabel Harm;                        //伤害总值
    public GameObject NoRanking;
    public GameObject RankPanel;
}
