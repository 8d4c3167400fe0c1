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
        public static class VipFetcher
        {
            public static object GetVipCopy()
            {
            }
        }

        public int BuyCompoundQueueAmount; // GUESS
        public int BuyGoldAmount;
        public int BuyHeroChatAmount; // GUESS
        public int BuyMaxCompoundAmount; // GUESS
        public int BuyPvpAmount; // GUESS
        public int BuyVigorAmount;
        public DescribeType[] DescribeTypes;
        public string[] Describes;
        public int DiceAmount; // GUESS
        public int[] GoodsAmount; // GUESS
        public int[] GoodsIdx;
        public int IncVigorMaxLimit; // GUESS
        public int Level;
    }
}
