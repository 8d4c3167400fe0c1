using System;

/// <summary>
/// Text ids of the localization table (LTLocalization.Get) for the botting rank panel and the
/// account token tips. They take the 95001xxxx block, which LocalizeUtils leaves free.
/// </summary>
public static class LocalizationGeneralType
{
    public const Int32 BottingNeedTime = 950010001;           // {0}: the botting time needed
    public const Int32 BottingTime = 950010002;               // {0}: the botting time left
    public const Int32 BottingChapterType0 = 950010003;       // difficulty names of the chapter
    public const Int32 BottingChapterType1 = 950010004;
    public const Int32 BottingChapterType2 = 950010005;
    public const Int32 TokenTip_Get_Title = 950010011;
    public const Int32 TokenTip_Get_Explain0 = 950010012;
    public const Int32 TokenTip_Get_Explain1 = 950010013;
    public const Int32 TokenTip_Get_Explain2 = 950010014;
    public const Int32 TokenTip_Get_Explain3 = 950010015;
    public const Int32 TokenTip_Set_Title = 950010016;
    public const Int32 TokenTip_Set_Explain0 = 950010017;
    public const Int32 TokenTip_Set_Explain1 = 950010018;
    public const Int32 TokenTip_Copy = 950010019;             // the token was copied
}
