/*
 * Holds one lobby icon's references: its IconType, two main sprites, a new-message sprite, a lock
 * icon and two labels.
 */
using UnityEngine;


public class UI_Main_LobbyIcon_View : MonoBehaviour {

    /// <summary>
    /// Unity stores Type as the enum's integer, numbered from zero in declaration order (DailyTask
    /// is 0, PVP is 16, StrategyActivity is 28). Inserting or reordering members therefore changes
    /// which icon a saved prefab refers to.
    /// </summary>
    public IconType Type;

    public UISprite MainIcon;

    public UISprite NewMsgTips;

    public GameObject LockIcon;

    public UILabel Label;

    public UILabel TipsLabel;

    public UISprite MainIcon2;

    public enum IconType {
        DailyTask,
        AchievementTask,
        Activs,
        Activity,
        SevenDaySnatch,
        OnHookManager,
        BossFight,
        QQCrowd,
        Guild,
        BranchActivity,
        Champions,
        DrawCard,
        Smithy,
        Storege,
        Kitchen,
        LuckHero,
        PVP,//竞技场
        EndlessTowar,//无尽试炼
        Adventrue,//大冒险
        Building,
        MutiAdventure,//联盟大冒险
        Heirloom,//聚魂
        Warrior,//战士
        Mail,//邮件
        Questionnaire,//问卷调查
        ActivityList,
        TimeChest,//健康游戏系统
        DiamondShop,//钻石商店(新礼包)
        StrategyActivity,
    }
}
