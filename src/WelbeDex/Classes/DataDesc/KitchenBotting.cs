using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc
{
    public class KitchenBotting : BottingDesc
    {
        public int Capacity;
        public int GoodsAmount;
        public int GoodsIdx;
    }
}
