/*
 * Fills one shop entry from goods data: price, icon, name or description, an optional
 * first-recharge bonus and, when an end time is given, the days left on a timed card. The diamond
 * count decides which text block shows and whether the bonus can appear.
 */
using UnityEngine;

public class UI_Shop_Element : MonoBehaviour
{

	public UILabel DiamondReward;

	public UILabel CurrencySymbol;

	public UILabel CurrencyValue;

	public UILabel AddVIPvalue;

	public UITexture Icon;

	public UILabel ElementName;

	public UILabel ElementDesc;

	public GameObject BuyBtn;

    public UILabel FirstRechargeReward;//首充赠送

    public UILabel TimeMemberCardRemainTime;//时限月卡剩余时间

    public UILabel TimeMemberCardTheme;//时限月卡标题

    public void SetValue(bool firstRechage,int goodsID,int diamondCount, double rmb, int vipValue, string iconRes, string itemName, string itemDesc, long timeMemberEndTime, int firstRechargeReward, string currencySymbol, 
        UIEventListener.VoidDelegate buyDelegate)
    {
        CurrencyValue.text = string.Empty + rmb;
        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, iconRes, delegate(Texture tex)
        {
            if (tex != null)
            {
                Icon.mainTexture = tex;
            }
        });
        Icon.MakePixelPerfect();
        gameObject.name = goodsID.ToString();
        CurrencySymbol.text = currencySymbol;
        bool isTimeMember = diamondCount == 0;
        ElementName.text = itemName;
        // Positive counts show the reward block and hide the name; zero or negative counts hide
        // the block and write itemDesc, and ElementDesc is not touched on the positive path.
        if (diamondCount >0)
        {
            DiamondReward.transform.parent.gameObject.SetActive(true);
            DiamondReward.text = string.Empty + diamondCount;
            ElementName.gameObject.SetActive(false);
        }
        else
        {
            DiamondReward.transform.parent.gameObject.SetActive(false);
            ElementDesc.text = itemDesc;
        }

        // The bonus needs both the first-recharge flag and a diamondCount other than zero.
        if (firstRechage && !isTimeMember)
        {
            FirstRechargeReward.text = "+" + firstRechargeReward;
            FirstRechargeReward.transform.parent.gameObject.SetActive(true);
        }
        if (timeMemberEndTime > 0)
        {
            // Remaining time is the whole-day part of the span, so 2 days 23 hours shows as 2; the
            // buy button is hidden, while its click handler is still assigned below.
            var span = TUtils.DiffTime(timeMemberEndTime, GameClient.ServerTime);
            var day = span.Days;
            TimeMemberCardRemainTime.text = LTLocalization.Get(920110003,day.ToString());
            BuyBtn.SetActive(false);
            TimeMemberCardRemainTime.transform.parent.gameObject.SetActive(true);
            TimeMemberCardTheme.gameObject.SetActive(true);
        }
        UIEventListener.Get(BuyBtn).onClick = buyDelegate;
    }

    public bool IsDiamondGift
    {
        // True only while the reward label is active in the hierarchy, which needs its parent
        // enabled by a positive diamondCount in SetValue.
        get { return DiamondReward.gameObject.activeInHierarchy; }
    }
}
