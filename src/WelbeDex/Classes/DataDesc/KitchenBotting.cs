using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc
{
    public class KitchenBotting : BottingDesc
    {
        public int Capacity;
        public int GoodsAmount;
        public int GoodsIdx;

        public KitchenBotting()
        {
        }

        /// <summary>A copy of other, field by field.</summary>
        public KitchenBotting(KitchenBotting other)
        {
            ConfigDatabase.CopyFields(other, this);
        }
    }
}
