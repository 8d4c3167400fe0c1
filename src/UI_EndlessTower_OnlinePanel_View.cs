using UnityEngine;

/// <summary>
/// UI endless tower online panel view.
/// </summary>
public class UI_EndlessTower_OnlinePanel_View:MonoBehaviour
{
    //当前层
    public UILabel CurLevel;
    //botting进度条
    public UISlider BottingSlider;
    //botting剩余时间
    public UILabel RemianderTime;
    //botting总时间
    public UILabel TotalRequestTime;
    //请求层显示根节点
    public GameObject HeroQuestParent;
    //请求层的属性类型
    public UISprite HeroQuestAttriType;
    //请求层的属性需求
    public UILabel HeroQuestAttriValue;
    //当前放在布阵位置(最后一个英雄)的头像
    public UITexture HeroIcon;
    //领取收益按钮
    public GameObject ReceiveBtn;
    //加速botting按钮
    public GameObject AddSpeedBtn;
    //布阵按钮
    public GameObject SetHeroBtn;
    //收益物品
    public UI_Goods_Element[] Rewards;
    //领取botting消耗
    public UILabel CostVigor;

    /// <summary>
    /// 布阵状态切换按钮动效
    /// </summary>
    public UIPlayTween SwitchLayoutController;
    /// <summary>
    /// 布阵动效White面板
    /// </summary>
    public UIWidget ParentWidget;
    /// <summary>
    /// 布阵满员提示
    /// </summary>
    public UILocalization TipsInfo;

    /// <summary>
    /// 收益切换动态Scale
    /// </summary>
    public TweenScale[] TweenScales;
    /// <summary>
    /// 收益切换动态Height
    /// </summary>
    public TweenHeight[] TweenHeights;
}
