using System;

namespace WelbeDex.Classes.DataDesc
{
    /// <summary>
    /// A player of the arena ranking as the server describes it; Rank is 0-based (the list shows
    /// Rank + 1), Icon is the portrait's hero idx (0 or below for none).
    /// </summary>
    public class PVPRankDesc
    {
        public int Idx;
        public string Name;
        public int Icon;
        public string GuildName;
        public int Rank;
    }
}
