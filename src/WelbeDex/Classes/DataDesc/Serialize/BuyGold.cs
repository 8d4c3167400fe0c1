using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class BuyGold
    {
        /// <summary>Reads the BuyGold table.</summary>
        public static class BuyGoldFetcher
        {
            public static BuyGold GetBuyGoldCopy(int idx)
            {
                BuyGold row = ConfigDatabase.Instance.Get<BuyGold>(idx);
                return row == null ? null : (BuyGold)row.MemberwiseClone();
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
