using UnityEngine;

/// <summary>
/// Inspector references for the paged recharge shop: page, background and goods templates, the
/// page dots, the legal notice and the quit button.
/// </summary>
public class UI_RechargeShop_New_View : MonoBehaviour
{
    public GameObject QuitBtn;
    public UIScrollView PageScrollView;
    public Transform PageParent;
    public Transform PageTemple;
    public Transform BgParent;
    public Transform GoodsParent;
    public UI_RechargeShop_Goods_View GoodsTemple;
    public GameObject DiamondActive;
    public UIGrid DotParent;
    public UISprite PageDotTemplate;
    public GameObject LegalTreaty;
    public UILabel LegalLable;
}
