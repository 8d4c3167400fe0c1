using WelbeDex.Classes.Utils;

/// <summary>
/// Localization ids shared by several screens: the botting (rake) level panel and the account
/// token popup of the settings.
/// </summary>
public static class LocalizationGeneralType
{
    /// <summary>
    /// Difficulty names, easy to hell; the same rows as the main level panel shows.
    /// </summary>
    public const int BottingChapterType0 = LocalizeUtils.Guild_Easy;
    public const int BottingChapterType1 = LocalizeUtils.Guild_Difficult;
    public const int BottingChapterType2 = LocalizeUtils.Guild_Hell;
    /// <summary>
    /// Argument: the botting duration as text.
    /// </summary>
    public const int BottingNeedTime = 928320001;
    /// <summary>
    /// Argument: the time left as text.
    /// </summary>
    public const int BottingTime = 928320002;

    public const int TokenTip_Get_Title = LocalizeUtils.GameSetting_TokenTipsTitle;
    public const int TokenTip_Get_Explain0 = LocalizeUtils.GameSetting_YinJiShuoMing1;
    public const int TokenTip_Get_Explain1 = LocalizeUtils.GameSetting_YinJiShuoMing2;
    public const int TokenTip_Get_Explain2 = LocalizeUtils.GameSetting_YinJiShuoMing3;
    public const int TokenTip_Get_Explain3 = LocalizeUtils.GameSetting_YinJiShuoMing4;
    public const int TokenTip_Set_Title = LocalizeUtils.GameSetting_ShuJuJiCheng;
    public const int TokenTip_Set_Explain0 = LocalizeUtils.GameSetting_YinJiShuoMing5;
    public const int TokenTip_Set_Explain1 = LocalizeUtils.GameSetting_YinJiShuoMing6;
    public const int TokenTip_Copy = LocalizeUtils.GameSetting_FuZhiWanCheng;
}
