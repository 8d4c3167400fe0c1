/*
 * Holds the recharge shop's references: quit and VIP buttons, a VIP progress block, a paged goods
 * list built from page, goods and dot templates, and a goods tip panel with left and right
 * variants. The class has no logic. Other code fills these widgets in and shows or hides them.
 */
using UnityEngine;

public class UI_RechargeShop_View : MonoBehaviour
{
    public GameObject QuitBtn;

    //--------充值商店页面
    public GameObject GotoVipBtn;

    //充值商店界面动画
    public GameObject AnimPart;

    //--------vip显示
    public UISprite[] CurVipLevel;
    public UILabel Beyondlabel;
    public UILabel VIPLvUpPrecent;
    public UISlider VipSlider;

    public UILabel NextVipPrice;
    public UISprite[] NextVipLevel;

    public UILabel MonthLeft;//月卡免广告功能剩余的天数

    public GameObject GoodsTemple;
    //--------可翻页的商品列表
    public GameObject PageTemple;
    public UIGrid PageParent;
    public UISprite PageDotTemplate;
    public UIGrid DotParent;
    public UIScrollView PageScrollView;

    //商品简介tips
    public GameObject TipsPanel;
    /// <summary>
    /// The tip labels are arrays but TipsIcon is a single texture, so the panel has several title,
    /// diamond and VIP-exp labels and only one icon.
    /// </summary>
    public UILabel[] TipsTitle;
    public UILabel[] TipsDiamondNum;
    public UILabel[] TipsVIPexp;
    public UITexture TipsIcon;

    public GameObject LeftTips;
    public GameObject RightTips;
    public Transform Blur;
}
