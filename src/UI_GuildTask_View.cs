using UnityEngine;

/// <summary>
/// 工会任务界面
/// </summary>
public class UI_GuildTask_View : MonoBehaviour
{
    #region 基础信息模块

    /// <summary>
    /// 控制基础信息界面显示的
    /// </summary>
    public UIWidget BaseInfo;
    /// <summary>
    /// 工会任务等级锁定提示
    /// </summary>
    public GameObject LockTips;
    /// <summary>
    /// 锁定提示的内容
    /// </summary>
    public UILabel LockTipsContent;
    /// <summary>
    /// 任务的名称
    /// </summary>
    public UILabel TaskName;
    /// <summary>
    /// 界面背景
    /// </summary>
    public UITexture TaskBg;
    /// <summary>
    /// 任务难度
    /// </summary>
    public UILabel Difficulty;
    /// <summary>
    /// 任务成功率
    /// </summary>
    public UILabel SuccessRate;
    /// <summary>
    /// 选择工会伙伴的父节点
    /// </summary>
    public GameObject ParterMatchParent;
    /// <summary>
    /// 玩家头像显示
    /// </summary>
    public UI_ClipTexture PlayerPortraitIcon;
    /// <summary>
    /// 未设置头像提示
    /// </summary>
    public UISprite NoSetPortraitTips;
    /// <summary>
    /// 任务奖励显示
    /// </summary>
    public GameObject TaskRewardsParent;
    /// <summary>
    /// 任务奖励显示
    /// </summary>
    public UIGrid TaskRewardsParentGrid;
    /// <summary>
    /// 任务进度显示
    /// </summary>
    public UISlider ProgressSlider;
    /// <summary>
    /// 匹配时间显示
    /// </summary>
    public GameObject MatchTimeParent;
    /// <summary>
    /// 匹配时间的数值
    /// </summary>
    public UILabel MatchTime;
    /// <summary>
    /// 任务成功提示
    /// </summary>
    public GameObject TaskSuccessTips;
    /// <summary>
    /// 任务失败提示
    /// </summary>
    public GameObject TaskFailTips;
    /// <summary>
    /// 距离下次任务开启的时间
    /// </summary>
    public UILabel TaskFailTips_NextOpenTime;
    /// <summary>
    /// 任务失败给会友的公会荣耀值
    /// </summary>
    public UILabel TaskFailTips_RewardHonorValue;
    /// <summary>
    /// 任务等待提示
    /// </summary>
    public GameObject TaskWaitingTips;
    /// <summary>
    /// 任务等待的时间
    /// </summary>
    public UILabel TaskWaitingTime;
    /// <summary>
    /// 特殊任务提示
    /// </summary>
    public GameObject SpecialTaskTips;
    /// <summary>
    /// 特殊等待时间提示
    /// </summary>
    public UILabel BotRemainsTime;
    /// <summary>
    /// 缺人任务提示
    /// </summary>
    public UILabel LackParterTips;

    #endregion

    #region 参与者模块

    /// <summary>
    /// 显示参与者的父节点
    /// </summary>
    public GameObject ParticipantInfo;
    /// <summary>
    /// 输出型参与者模板
    /// </summary>
    public UI_GuildTask_MemberView DpsParticipantTemplate;
    /// <summary>
    /// 仇恨型参与者模板
    /// </summary>
    public UI_GuildTask_MemberView DefParticipantTemplate;
    /// <summary>
    /// 辅助型参与者模板
    /// </summary>
    public UI_GuildTask_MemberView AssistParticipantTemplate;
    /// <summary>
    /// 输出型分割线
    /// </summary>
    public GameObject DpsSeparateLine;
    /// <summary>
    /// 仇恨型分割线
    /// </summary>
    public GameObject DefSeparateLine;
    /// <summary>
    /// 辅助型分割线
    /// </summary>
    public GameObject AssistSeparateLine;
    #endregion

    #region 操作面板部分
    /// <summary>
    /// 选择任务按钮
    /// </summary>
    public GameObject SelectTaskBtn;
    /// <summary>
    /// 邀请好友
    /// </summary>
    public UILabel ParterInfo;

    #endregion
}
