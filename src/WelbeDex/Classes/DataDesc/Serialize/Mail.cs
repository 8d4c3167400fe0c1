using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Mail
    {
        public string Content;
        public int Diamond;
        public int Fragment;
        public string From;
        public int Gold;
        public int HeroId;
        public int Idx;
        public long LifeTime;
        public string ResName;
        public int[,] Rewards;
        public long Time;
        public string Title;
    }
}
