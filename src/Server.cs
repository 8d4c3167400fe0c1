/// <summary>
/// The game server as the launcher sees it in the shipped settings.
/// </summary>
public class Server
{
    /// <summary>
    /// ServerSetting.ServStatus: Run lets the sign-in start; any other value is the localization
    /// id of the message shown instead (maintenance, closed, ...).
    /// </summary>
    public enum ServerState
    {
        Run = 0
    }
}
