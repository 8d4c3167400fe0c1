/// <summary>
/// Fixed numbers of the game's own that several scripts share.
/// </summary>
public static class GameConstants
{
    /// <summary>
    /// Base of the card mini-game's localization block (92815xxxx, see LocalizeUtils CardEvent);
    /// the card event screens add the row number to it.
    /// </summary>
    public const int MultiCardEventLanID = 928150000;

    /// <summary>
    /// Base of the common localization block (92000xxxx, see LocalizeUtils Common_*).
    /// </summary>
    public const int StaticLanID = 920000000;
}
