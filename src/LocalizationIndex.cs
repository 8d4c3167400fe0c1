using WelbeDex.Classes.Utils;

/// <summary>
/// Localization ids of the top bar's vigor dialogs (buying vigor, using a vigor bag); the texts are
/// the UITopController rows of LocalizeUtils.
/// </summary>
public static class LocalizationIndex
{
    public const int AddVigorConfirmTitle = LocalizeUtils.UITopController_QueDingGouMaiQuanShuiMe;
    /// <summary>
    /// Arguments: the vigor bought, the diamonds it costs.
    /// </summary>
    public const int AddVigorConfirmMsg = LocalizeUtils.UITopController_GouMaiQuanShuiXiaoHao;
    public const int MoreVigorVipTips = LocalizeUtils.UITopController_GouMaiDeQuanShuiWuShangXian;
    public const int UsedVigorBagTitle = LocalizeUtils.UITopController_QueDingShiYongQuanShuiDai;
    /// <summary>
    /// Argument: the vigor one bag gives.
    /// </summary>
    public const int UsedVigor = LocalizeUtils.UITopController_ShiYongChuShuiDai;
    public const int UsedVigorNotEnoughTips = LocalizeUtils.UITopController_ChuShuiDaiQuanShuiWuShangXian;
    public const int GetVigorBagTips = LocalizeUtils.UITopController_ChuShuiDaiBuGou;
    public const int VigorIsLimited = LocalizeUtils.UITopController_WuFaShiYong;
    public const int BuyButtonTitle = LocalizeUtils.HeroConversine_GouMai;
    public const int CloseButtonTitle = LocalizeUtils.GameSetting_Close;
}
