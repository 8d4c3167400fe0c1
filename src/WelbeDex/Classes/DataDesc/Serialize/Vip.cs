using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Vip
    {
        public enum DescribeType
        {
            BuyCompoundQueueAmount,
            BuyGoldAmountBase,
            BuyHeroChatAmount,
            BuyMaxCompoundAmount,
            BuyPVPAmount,
            BuyVigorAmount,
            DiceAmountBase,
            IncVigorMaxLimit,
            QuickBuildCost,
            QuickResearchCost,
            QuickTraining,
        }
        /// <summary>Reads the Vip table.</summary>
        public static class VipFetcher
        {
            /// <summary>A copy of the row of the VIP level, or null.</summary>
            public static Vip GetVipCopy(int level)
            {
                Vip row = ConfigDatabase.Instance.GetList<Vip>().Find(v => v.Level == level);
                return row == null ? null : (Vip)row.MemberwiseClone();
            }
        }

        public int BuyCompoundQueueAmount;
        public int BuyGoldAmount;
        public int BuyHeroChatAmount;
        public int BuyMaxCompoundAmount;
        public int BuyPvpAmount;
        public int BuyVigorAmount;
        public DescribeType[] DescribeTypes;
        public string[] Describes;
        public int DiceAmount;
        public int[] GoodsAmount;
        public int[] GoodsIdx;
        public int IncVigorMaxLimit;
        public int Level;
    }
}
