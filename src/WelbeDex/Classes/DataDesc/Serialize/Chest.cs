using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Chest : Goods
    {
        public int[] AppearanceAmount;
        public int[] AppearanceIdx;
        public DescObject.Quality ColorQuality;
        public string Effect;
        public GoodsToDrop[] Loots;
    }
}
