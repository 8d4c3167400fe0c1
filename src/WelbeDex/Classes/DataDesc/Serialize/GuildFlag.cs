using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class GuildFlag
    {
        public static class GuildFlagFetcher
        {
            public static object GetAllFlag()
            {
            }
            public static object GetGuildFlagCopy()
            {
            }
        }

        public int ChangeFlagCost;
        public int Idx;
        public string ResName;
    }
}
