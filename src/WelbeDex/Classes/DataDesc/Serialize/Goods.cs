using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Goods : DescObject
    {
        /// <summary>Reads the goods tables (Item, Equipment, Heirloom, Figure, Chest).</summary>
        public static class GoodsFetcher
        {
            /// <summary>A copy of the goods idx, looked up in the item, equipment, heirloom, figure and chest tables; null if none holds it.</summary>
            public static Goods GetGoodsCopy(int idx)
            {
                Goods row = (Goods)ConfigDatabase.Instance.Get<Item>(idx)
                    ?? (Goods)ConfigDatabase.Instance.Get<Equipment>(idx)
                    ?? (Goods)ConfigDatabase.Instance.Get<Heirloom>(idx)
                    ?? (Goods)ConfigDatabase.Instance.Get<Figure>(idx)
                    ?? ConfigDatabase.Instance.Get<Chest>(idx);
                return row == null ? null : (Goods)row.MemberwiseClone();
            }

            /// <summary>Copies of the items of the given goods type and quality.</summary>
            public static List<Item> GetAllItemByQuality(GoodsType type, DescObject.Quality quality)
            {
                List<Item> list = new List<Item>();
                foreach (Item item in ConfigDatabase.Instance.GetList<Item>())
                {
                    if (item.GType == type && item.GoodsQuality == quality) list.Add((Item)item.MemberwiseClone());
                }
                return list;
            }

            /// <summary>Copies of every heirloom.</summary>
            public static List<Heirloom> GetAllHeirloom()
            {
                List<Heirloom> list = new List<Heirloom>();
                foreach (Heirloom heirloom in ConfigDatabase.Instance.GetList<Heirloom>()) list.Add((Heirloom)heirloom.MemberwiseClone());
                return list;
            }
        }
        public enum GoodsType
        {
            Chest,
            Equipment,
            Food,
            Fragment,
            GemEquipment,
            GiftBox,
            Heirloom,
            Hero,
            Item,
            UEquipment,
            // Other names of the same kinds.
            FOOD = Food,
            HEIRLOOM = Heirloom,
            ITEM = Item,
            GiftPack = GiftBox,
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
