using UnityEngine;

/// <summary>
/// 游戏内提示信息界面(技能卡详情提示,主城自动回复提示,主城建筑提示)
/// </summary>
public class UI_GameTips_View:MonoBehaviour
{
    /// <summary>
    /// 技能卡图标挂点
    /// </summary>
    public GameObject CardIconNode;
    /// <summary>
    /// 技能卡图标控件
    /// </summary>
    public UI_SkillCard_View SkillElement;
    /// <summary>
    /// 卡片提示板
    /// </summary>
    public UITexture TipsBoard;
    /// <summary>
    /// 关闭卡片提示按钮
    /// </summary>
    public GameObject CloseSkillCardTipsBtn;
    /// <summary>
    /// 卡片操作提示
    /// </summary>
    public GameObject CardClickTips;
    /// <summary>
    /// 自动恢复提示节点
    /// </summary>
    public GameObject RecoverTipsNode;
    /// <summary>
    /// 恢复提示
    /// </summary>
    public UILabel RecoverDesc;
    /// <summary>
    /// 恢复描述
    /// </summary>
    public UILabel RecoverInfo;
    /// <summary>
    /// 背景图
    /// </summary>
    public UITexture RecoverBG;
    /// <summary>
    /// 建筑等级提示节点
    /// </summary>
    public GameObject BuildingLvTipsNode;
    /// <summary>
    /// 建筑等级提示信息
    /// </summary>
    public UILabel BuildingLvInfo;
    /// <summary>
    /// 背景图
    /// </summary>
    public UITexture BuildingLvBG;
}
