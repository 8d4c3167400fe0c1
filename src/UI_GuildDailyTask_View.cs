using UnityEngine;

/// <summary>
/// 公会任务界面
/// </summary>
public class UI_GuildDailyTask_View : MonoBehaviour
{
    /// <summary>
    /// 退出按钮
    /// </summary>
    public GameObject QuitBtn;
    /// <summary>
    /// 界面标题
    /// </summary>
    public UILabel Title;
    /// <summary>
    /// 常规任务
    /// </summary>
    public UI_GuildDailyTask_NormalTask_View NormalTaskView;
    /// <summary>
    /// 公会战任务界面
    /// </summary>
    public UI_GuildDailyTask_GuildFightTask_View GuildFightView;
    /// <summary>
    /// 捐献页面
    /// </summary>
    public UI_GuildDailyTask_EnterDonate_View EnterDonateView;
    /// <summary>
    /// 公会战页面
    /// </summary>
    public UI_GuildDailyTask_EnterGuildFight_View EnterGuildFightView;
    /// <summary>
    /// 挑战页面
    /// </summary>
    public UI_GuildDailyTask_EnterMonsterFight_View EnterMonsterFightView;
    /// <summary>
    /// 任务完成奖励界面
    /// </summary>
    public GameObject RewardPanel;
    /// <summary>
    /// 领取按钮
    /// </summary>
    public GameObject ReciveBtn;
    /// <summary>
    /// 动画缩放
    /// </summary>
    public TweenScale TsAnimation;
    /// <summary>
    /// 物品
    /// </summary>
    public UIGrid RewardGrid;
}
