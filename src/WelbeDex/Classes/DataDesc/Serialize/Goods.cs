using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Goods : DescObject
    {
        public static class GoodsFetcher
        {
            public static object GetAllHeirloom()
            {
            }
            public static object GetAllItemByQuality()
            {
            }
            public static object GetGoodsCopy()
            {
            }
        }
        public enum GoodsType
        {
            Chest,
            Equipment,
            FOOD,
            Food,
            Fragment,
            GemEquipment,
            GiftBox,
            HEIRLOOM,
            Heirloom,
            Hero,
            ITEM,
            Item,
            UEquipment,
        }

        public int CompoundGold;
        public long CompoundTime;
        public int Count;
        public string Description;
        public int Exp;
        public GoodsType GType;
        public DescObject.Quality GoodsQuality;
        public Item.Type IType;
        public string Icon;
    }
}
