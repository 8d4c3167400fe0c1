/*
 * Holds the references for the map-selection screen: the level and activity sections, stamina
 * display, title and lock, chapter list, award states, the level-select popup with its difficulty
 * entries, and a hero card with name, icon, type and stars. The class declares no methods, so the
 * code that fills these fields lives outside it.
 */
using UnityEngine;
using Device;


public class UI_ChooseMap_New_View : MonoBehaviour
{
    public GameObject LevelPart;

    public GameObject LevelDown;

    public GameObject ActivityPart;

    /// <summary>
    /// 退出
    /// </summary>
    public GameObject QuitBtn;

    /// <summary>
    /// 建筑模组父物体
    /// </summary>
    public Transform BuildingInfoParnt;

    /// <summary>
    /// 体力文本
    /// </summary>
    public UILabel VigorNum;

    /// <summary>
    /// 添加体力按钮
    /// </summary>
    public GameObject AddVigorBtn;

    public UISprite[] TitleBg;

    public GameObject TitleLock;

    public UILabel MapLV;

    public UILabel MapName;

    public UILabel MapChangeName;

    public Transform ActivityParent;

    public GameObject ActivityTemp;

    public GameObject MapChapterBg;

    public GameObject MapChapterParent;

    /// <summary>
    /// Template for chapter entries; each entry is styled through its SetVelue.
    /// </summary>
    public UI_ChooseMap_Chapter_View MapChapterTemp;

    public GameObject MapChapterBlur;

    public GameObject LeftButton;

    public GameObject RigthButton;

    public GameObject MapGuideBtn;  // 地图引导

    public UISprite LvAwardBg;
    public UILabel LvAwardText;
    public GameObject TextBg;

    public GameObject HintButton;
    public GameObject HintSprite;
    public UILabel HintLabel;

    public GameObject AwardParent;


    public GameObject LeftAwardState;

    public GameObject RightAwardState;

    public UILabel[] AwardStateName;

    public UILabel[] AwardState;

    public UILabel[] AwardStateType;

    public GameObject[] Goodsparent;

    /// <summary>
    /// 关卡选择界面
    /// </summary>
    public GameObject SelectLevel;

    public GameObject SelectLevelQuit;

    public UISprite Difficulty;

    public UILabel DifficultyTitle;

    /// <summary>
    /// Grid for the difficulty entries.
    /// </summary>
    public UIGrid DifficultyParent;

    /// <summary>
    /// Template difficulty entry; its SetValue sets the label, the lock and the background.
    /// </summary>
    public UI_ChooseMap_Difficulty_View DifficultyTemp;

    public GameObject[] SelectLVBtn;

    public GameObject TreasureTitle;

    public UILabel Expect;

    public UILabel Timelimit;

    public UILabel TimeLabel;

    public UISprite[] TreasureTitleBg;

    public UILabel ActivityTitle;

    public UILabel HeroName;

    public UITexture HeroIcon;

    public UISprite HeroType;

    public Transform StarParent;
}
