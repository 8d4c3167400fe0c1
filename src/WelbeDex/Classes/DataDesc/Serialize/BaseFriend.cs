using System;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    /// <summary>A friend (or a player found by search) as the server sends it.</summary>
    public class BaseFriend
    {
        public int Idx;
        public string Name;
        public int Level;
        /// <summary>Hero idx shown as the friend's portrait.</summary>
        public int Icon;
        /// <summary>Last login, server time.</summary>
        public long LoginTime;
        public string GuildName;
        /// <summary>The friend's self-introduction.</summary>
        public string Info;
    }
}
