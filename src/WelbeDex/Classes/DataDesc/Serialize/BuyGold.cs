using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class BuyGold
    {
        public static class BuyGoldFetcher
        {
            public static object GetBuyGoldCopy()
            {
            }
        }

        public int FreeAmount;
        public int Idx;
        public string Name;
        public int[] NeedGoods;
        public int RewardDiamond;
        public int RewardGold;
        public int RewardVigor;
    }
}
