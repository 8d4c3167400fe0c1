namespace WelbeDex.Classes.Net.Const
{
    /// <summary>
    /// Codes of the sign-in table (ProtocolCategory.Web): token check, platform sign-in, the
    /// legal-treaty check of a platform account and the platform sign-out.
    /// </summary>
    public enum EventWeb : short
    {
        VERIFY_TOKEN = 1,
        LOGIN = 2,
        VERIFY_ACCOUNT = 3,
        LOGOUT = 4,
    }

    /// <summary>
    /// Codes of the server-wide chat table (ProtocolCategory.Chat).
    /// </summary>
    public enum EventChat : short
    {
        /// <summary>A system notice for the roll ticker.</summary>
        SYSTEM_MSG = 1,
    }
}
