using WelbeDex.Classes.Utils;

/// <summary>
/// Localization ids of texts that scene UI animations show.
/// </summary>
public enum UI_Language
{
    LID_Level_Up = LocalizeUtils.CompleteBuildingTips_LvUpTips
}
