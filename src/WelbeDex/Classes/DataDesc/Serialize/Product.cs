using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Product
    {
        /// <summary>Reads the Product table.</summary>
        public static class ProductFetcher
        {
            public static Product GetProductByIdx(int idx)
            {
                Product row = ConfigDatabase.Instance.Get<Product>(idx);
                return row == null ? null : (Product)row.MemberwiseClone();
            }
        }
        public enum ProductType
        {
            AHero,
            Fixed,
            LimitedCurrency,
            Luck,
            Mine,
            SHero,
            // The callers' names of the shops are the shop screen's three kinds (UI_CommonShop_Logic
            // knows LimitedCurrency, Mine and Luck by caption, currency and cost): the guild's
            // glory shop, the gold shop and the luck (clover) shop.
            Guild = LimitedCurrency,
            Normal = Mine,
            Tower = Luck,
        }

        public int Count;
        public int Glory;
        public int Gold;
        public int GoodsIdx;
        public int Idx;
        public int Level;
        public int Luck;
        public ProductType Type;
    }
}
