/*
 * Holds the guild donation window's two panels, donate buttons, guild level and experience
 * display, donation log and gift-claim section. It has no logic.
 */
using UnityEngine;

public class UI_GuildDonation_View : MonoBehaviour
{
    public GameObject DonationPanel;
    public GameObject GetRewardPanel;
    public GameObject QuiteBtn;
    public GameObject[] DonateBtn;
    public UILabel GuildName;
    public UILabel GuildLv;
    public UILabel GuildPerecnt;
    public UISlider ExpSlider;
    public UITexture GuildFlag;
    public UILabel GloryNum;
    public UITextList TextList;
    public UILabel DonateTips;

    /// <summary>
    /// Cost, gain and description labels come in separate arrays, and nothing here ties their
    /// lengths to DonateBtn.
    /// </summary>
    public UILabel[] CostLabel;
    public UILabel[] GetLabel;
    public UILabel[] DscLabel;

    public UILabel SenderName;
    public UILabel LeftTime;
    public GameObject GetGiftPanel;
    public GameObject NoGetGiftPanel;
    public UILabel GetGold;
    public Transform GetGoodsParent;
    public UILabel GiftPercent;
    public UIGrid GetInfoGrid;
    public GameObject GetInfoTemple;

}
