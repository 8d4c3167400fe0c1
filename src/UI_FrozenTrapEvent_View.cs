using UnityEngine;

/// <summary>
/// 冰封陷阱栏位事件UI映射脚本
/// </summary>
public class UI_FrozenTrapEvent_View:MonoBehaviour
{
    /// <summary>
    /// 可操作性根节点
    /// </summary>
    public GameObject FrozenTrap;
    /// <summary>
    /// 快速点击按钮
    /// </summary>
    public UITexture QuickTapHand;
    /// <summary>
    /// 快速点击Tips描述
    /// </summary>
    public UILabel ClickTips;
    /// <summary>
    /// 快速点击背景光圈
    /// </summary>
    public UISprite QuickTapClick;
    /// <summary>
    /// 成功Tips
    /// </summary>
    public UITexture FrozenTrapQTESucessTips;
    /// <summary>
    /// 失败Tips
    /// </summary>
    public UITexture FrozenTrapQTEFailTips;
    /// <summary>
    /// 倒计时显示
    /// </summary>
    public UILabel CountDown;
    /// <summary>
    /// 连点次数显示
    /// </summary>
    public UILabel DoubleHitTimes;
    /// <summary>
    /// 激活动效背景
    /// </summary>
    public UISprite DoubleHitBG;
    /// <summary>
    /// 激活动效背景的Scale动效
    /// </summary>
    public TweenScale DoubleHitBgScale;
    /// <summary>
    /// 游戏进度表示
    /// </summary>
    public UILabel GamePercent;
    /// <summary>
    /// 游戏进度条
    /// </summary>
    public UISlider GameProgressSlider;
    /// <summary>
    /// 进度条动效覆盖图标 
    /// </summary>
    public UITexture ProgressSecondAnimIcon;
    /// <summary>
    /// 雪花飘落位置
    /// </summary>
    public Transform[] SnowflakePos;
    /// <summary>
    /// 飘落雪花的实例化父节点
    /// </summary>
    public Transform SnowflakeParent;
    /// <summary>
    /// 碰撞体
    /// </summary>
    public GameObject BottomCollider;
    /// <summary>
    /// 玩法说明节点
    /// </summary>
    public GameObject TitleNode;
    /// <summary>
    /// 游戏装B背景
    /// </summary>
    public GameObject GameBG;
    /// <summary>
    /// 游戏背景颜色闪烁控制
    /// </summary>
    public TweenColor BGFlickerController;
    /// <summary>
    /// 游戏失败图标
    /// </summary>
    public GameObject FailIcon;
}
