using System;

/// <summary>
/// Text ids of the localization table (LTLocalization.Get) for the top bar's vigor dialogs.
/// They take the 95000xxxx block, which LocalizeUtils leaves free.
/// </summary>
public static class LocalizationIndex
{
    public const Int32 VigorIsLimited = 950000001;            // no more vigor purchases today
    public const Int32 AddVigorConfirmTitle = 950000002;
    public const Int32 AddVigorConfirmMsg = 950000003;        // {0} vigor for {1} diamonds
    public const Int32 MoreVigorVipTips = 950000004;
    public const Int32 BuyButtonTitle = 950000005;
    public const Int32 CloseButtonTitle = 950000006;
    public const Int32 UsedVigorBagTitle = 950000007;
    public const Int32 UsedVigor = 950000008;                 // the bag restores {0} vigor
    public const Int32 UsedVigorNotEnoughTips = 950000009;
    public const Int32 GetVigorBagTips = 950000010;           // no vigor bag held
}
