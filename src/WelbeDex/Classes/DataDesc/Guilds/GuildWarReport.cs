using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Guilds
{
    public class GuildWarReport
    {
        public string EnemyName;
        public bool IsWin;
        public string Name;
        public long Time;
        public int WarScore;
    }
}
