using UnityEngine;

/// <summary>
/// Inspector references for one diamond pack of the recharge shop: icon, price, diamonds, first
/// recharge award, sold-out mark and the buy button.
/// </summary>
public class UI_RechargeShop_Goods_View : MonoBehaviour
{
    public UITexture GoodsIcon;
    public UILabel DiamondReward;
    public UILabel CurrencySymbol;
    public UILabel CurrencyValue;
    public UILabel AwardDiamondNum;
    public GameObject FirstAward;
    public UISprite SoldOutIcon;
    public GameObject BuyBtn;
}
