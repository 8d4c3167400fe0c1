using UnityEngine;

/// <summary>
/// 工会单项控件
/// </summary>
public class UI_Guild_Element_View : MonoBehaviour
{
    /// <summary>
    /// 排名前三UI显示
    /// </summary>
    public UISprite[] RankingIcon;

    /// <summary>
    /// 排行
    /// </summary>
    public UILabel Ranking;

    /// <summary>
    /// 工会图标
    /// </summary>
    public UITexture UnionIcon;

    /// <summary>
    /// 工会名称
    /// </summary>
    public UILabel UnionName;

    /// <summary>
    /// 工会等级
    /// </summary>
    public UILabel UnionLv;

    /// <summary>
    /// 工会人数
    /// </summary>
    public UILabel MemberInfo;

    /// <summary>
    /// 工会会长
    /// </summary>
    public UILabel ChairmanName;

    /// <summary>
    /// 工会荣耀值
    /// </summary>
    public UILabel HonourValue;

    /// <summary>
    /// 申请入会按钮
    /// </summary>
    public GameObject ApplyBtn;
    /// <summary>
    /// 取消申请按钮
    /// </summary>
    public GameObject CancleApplyBtn;
}
