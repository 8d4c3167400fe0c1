using UnityEngine;

/// <summary>
/// UI获得碎片Tips View.
/// </summary>
public class UI_GetTips_View:MonoBehaviour
{
    /// <summary>
    /// 可获得英雄名称
    /// </summary>
    public UILabel[] TipsName;
    /// <summary>
    /// 可获得描述
    /// </summary>
    public UILabel[] TipsDsc;
    /// <summary>
    /// The tips.
    /// </summary>
    public Transform Tips;
    /// <summary>
    /// The tips object.
    /// </summary>
    public Transform TipsObj;
    /// <summary>
    /// 引路线条
    /// </summary>
    public GameObject SearchGuide;
    /// <summary>
    /// 引路线按钮
    /// </summary>
    public UI_GetTips_GuideBtn_View[] GuideBtnList;
    /// <summary>
    /// 当前碎片ICON
    /// </summary>
    public UITexture SuipianIcon;
    /// <summary>
    /// 当前碎片名称
    /// </summary>
    public UILabel SuipianName;
    /// <summary>
    /// 左边星星
    /// </summary>
    public UISprite LeftStar;
    /// <summary>
    /// 右边星星
    /// </summary>
    public UISprite RightStar;
    /// <summary>
    /// 当前数量
    /// </summary>
    public UILabel CurrentNum;
    /// <summary>
    /// 碎片描述
    /// </summary>
    public UILabel SuipianDesc;
    /// <summary>
    /// 引路线结束父节点
    /// </summary>
    public GameObject GuideQuit;
    /// <summary>
    /// 背景模糊控制
    /// </summary>
    public Transform Blur;
    /// <summary>
    /// 提示背景图
    /// </summary>
    public UITexture TipsBgTex;
    /// <summary>
    /// 右边提示背景
    /// </summary>
    public GameObject RightTips;
    /// <summary>
    /// 左边提示背景
    /// </summary>
    public GameObject LeftTips;

    /// <summary>
    /// 碎片图标底图
    /// </summary>
    public UITexture FragmentIconBg;
}
