using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class BossActivity : MultiActivity
    {
        public int BossIdx;
        public int LuckyChestIdx;
        public int[] Rank;
        public int[] RankChestIdx;
    }
}
