using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class GuildFlag
    {
        /// <summary>Reads the GuildFlag table.</summary>
        public static class GuildFlagFetcher
        {
            public static GuildFlag GetGuildFlagCopy(int idx)
            {
                GuildFlag row = ConfigDatabase.Instance.Get<GuildFlag>(idx);
                return row == null ? null : (GuildFlag)row.MemberwiseClone();
            }

            public static List<GuildFlag> GetAllFlag()
            {
                return new List<GuildFlag>(ConfigDatabase.Instance.GetList<GuildFlag>());
            }
        }

        public int ChangeFlagCost;
        public int Idx;
        public string ResName;
    }
}
