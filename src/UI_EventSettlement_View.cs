using UnityEngine;
using WelbeDex;
using static WelbeDex.Classes.DataDesc.Serialize.Goods;

/// <summary>
/// 时间结算面板控件映射脚本
/// </summary>
public class UI_EventSettlement_View:MonoBehaviour
{
    /// <summary>
    /// 战斗结算面板(用于动效播放)
    /// </summary>
    public GameObject GameExpSettlementParent;
    /// <summary>
    /// 我方阵亡状态下,重置经验条
    /// </summary>
    public UILabel LvInfo;

    /// <summary>
    /// 战斗结算,检查是否存在LVUP,是否需要重置经验条,默认静帧状态下不激活标识.
    /// </summary>
    public GameObject LvUpIcon;

    /// <summary>
    /// LvUp提示语父节点
    /// </summary>
    public GameObject LvUpTips;
    /// <summary>
    /// LvUp描述
    /// </summary>
    public UILabel LvUpDsc;

    #region 星星评价控制
    /// <summary>
    /// 增加的经验
    /// </summary>
    public UILabel AddExp;
    /// <summary>
    /// 之前的经验值换算为进度条显示并赋值
    /// </summary>
    public UISlider LevelExp;
    #endregion

      #region 退出按钮
    /// <summary>
    /// 退出按钮
    /// </summary>
     public GameObject ExitBtn;
    #endregion

    #region 掉率表
    #region 奖励背包
    /// <summary>
    /// 战斗奖励掉落的背包按钮绑定广播
    /// </summary>
    public GameObject ReceiveRewardsBtn;
    /// <summary>
    /// 战斗的背包绑定广播
    /// </summary>
    public GameObject Bag;
    #endregion
    #endregion

    #region 掉落列表
        /// <summary>
        /// 奖励掉落的轨迹父节点
        /// </summary>
         public Transform[] RewardsPoint;
    #endregion
}
